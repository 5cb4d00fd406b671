/*
 * Groups a channel's id and names with the BomMauItemEntity entries added to it, exposed read-only
 * through BomMauItems.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BomMauChanelInfo
{
    public int ChanelId { get; set; }
    public string ChanelName { get; set; }
    public string DisplayName { get; set; }

    public List<BomMauItemEntity> _bommauItems;

    public List<BomMauItemEntity> BomMauItems
    {
        get
        {
            return _bommauItems;
        }
    }

    public BomMauChanelInfo(){
        _bommauItems = new List<BomMauItemEntity>();
    }

    public void AddBomMauItem(BomMauItemEntity item){
        // The public field can be set to null from outside, so the list is recreated before
        // adding.
        if (_bommauItems == null){
            _bommauItems = new List<BomMauItemEntity>();
        }
        _bommauItems.Add(item);
    }
}
