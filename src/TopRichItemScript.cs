/*
 * Fills one top-rich row: the avatar goes through ZhipaiAvatarScript, the name through
 * TextUtils.FormatName with a limit of 15, and the money in abbreviated form.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopRichItemScript : MonoBehaviour
{
    public ZhipaiAvatarScript avatarScript;
    public Text textName;
    public Text textMoney;

    public void SetAvatar(string avatar, int avatarType)
    {
        avatarScript.LoadAvatar(avatar, avatarType);
    }

    public void SetName(string name)
    {
        textName.text = TextUtils.FormatName(name, 15);
    }

    public void SetTextMoney(long money)
    {
        textMoney.text = TextUtils.FormatMoneyWithAbbreviateNumber(money);
    }
}
