/*
 * Sets this object's Image to CommonData's avatar sprite numbered avatarType.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZhipaiAvatarScript : MonoBehaviour
{
    public void LoadAvatar(string avatar, int avatarType)
    {
        GetComponent<Image>().sprite = CommonData.Instance.avatarSprites[avatarType];
    }
}
