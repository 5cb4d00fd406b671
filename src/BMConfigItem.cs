/*
 * Serializable record carrying only an item id, settable after construction.
 */
using UnityEngine;

[System.Serializable]
public class BMConfigItem
{
    public BMConfigItem()
    {

    }
    public int ItemId { get; set; }

}
