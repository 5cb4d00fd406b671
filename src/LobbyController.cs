/*
 * Runs the lobby screen. Start launches HandleKM, which downloads the KM image when the user
 * config has a URL and then shows the KM panel unless LocalDataManager.IsShowKM is already set.
 * SetTopRich rebuilds the top rich list from LocalDataManager.TopVipItems, and the play-now button
 * hands off to LobbyHandleEvent on the same GameObject. ShowPopupMoreChip hides the loading
 * overlay and offers free or bought chips depending on IsBM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities.Variables;
using Sfs2X.Core;
using AssemblyCSharp;
using Facebook.MiniJSON;
using drasaria.data;

public class LobbyController : MonoBehaviour
{
    public GameObject panelKM;
    public GameObject prefabTopRich;
    public GameObject panelTopRich;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(HandleKM());
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetListGame() {

    }

    public void SetProfile() {

    }

    public void SetTopRich() {
        Transform trans = panelTopRich.transform.FindDeepChild("ContentPanelTopRich");

        // Destroy takes effect at the end of the frame, so for the rest of this frame the old rows
        // are still children alongside the new ones.
        foreach (Transform child in trans)
        {
            Destroy(child.gameObject);
        }

        // One row per TopVipItems entry, in list order; an empty list leaves the content empty.
        for (int i = 0; i < LocalDataManager.Instance.TopVipItems.Count; i++)
        {
            TopVipEntity item = LocalDataManager.Instance.TopVipItems[i];
            var go = Instantiate(prefabTopRich);
            go.GetComponent<TopRichItemScript>().SetAvatar(item.avatar, item.avatarType);
            go.GetComponent<TopRichItemScript>().SetName(item.playerName);
            go.GetComponent<TopRichItemScript>().SetTextMoney(item.money);
            // Passing false keeps the prefab's local layout under the content transform.
            go.transform.SetParent(trans, false);
        }
        
    }


    public void OnPlayNowClicked()
    {
        GetComponent<LobbyHandleEvent>().OnRoomAutoJoin();
    }

    public void OnSelectTableClicked()
    {
        SceneLoader.LoadScene(LocalDataManager.SCENE_LIST_ROOM);
    }

    public void ShowLoading(bool isShow) {
        LoadingScript.Instance.ShowLoading(isShow);
    }

    /// <summary>
    /// Offers the same free-chip and buy-chip choice as the list-room join errors, with the caller
    /// supplying the message.
    /// </summary>
    public void ShowPopupMoreChip(string msg){
        ShowLoading (false);
        if (LocalDataManager.Instance.IsBM())
        {
            string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
            string btNegative = LanguageHelper.GetText(LanguageHelper.FREE_CHIP, "Free chip");
            string btPositive = LanguageHelper.GetText(LanguageHelper.BUY_CHIP, "Buy chip");
            PopupManager.Instance.ShowCommonPopup(titlePopup, msg, (evtType) =>
            {
                switch (evtType) {
                    case PopupCommonScript.EventType.NEGATIVE:
                        FreechipScript.Instance.ShowFreechipPanel();
                        break;
                    case PopupCommonScript.EventType.POSITIVE:
                        BMScript.Instance.ShowPopupWithAnim();
                        break;
                }
            }, btNegative, btPositive);
        }
        else
        {
            string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
            PopupManager.Instance.ShowNoticePopup(titlePopup, msg, () =>
            {
                FreechipScript.Instance.ShowFreechipPanel();
            });
        }
    }

    //DEBUG FUNCTION
    //Delete all in player prefs
    public void DeleteAll() {
        PlayerPrefs.DeleteAll();
    }

    IEnumerator DownloadImgKM(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The sprite covers the whole downloaded texture with its pivot at the bottom-left
            // corner. On a download error the image keeps its current sprite.
            image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        }
        www.Dispose();
    }

    IEnumerator HandleKM()
    {
        Image img = panelKM.transform.FindDeepChild("PanelContentKM").GetComponent<Image>();
        // The download is awaited before the panel is shown, so when a URL is set the panel
        // appears only after the image attempt has finished.
        if (LocalDataManager.Instance.UserConfig != null && !string.IsNullOrEmpty(LocalDataManager.Instance.UserConfig.km_img_url))
            yield return StartCoroutine(DownloadImgKM(LocalDataManager.Instance.UserConfig.km_img_url, img));

        if (ServerConnection.Instance.GetIsKMMau() && !LocalDataManager.Instance.IsShowKM)
        {
            // The flag is set before showing, so later runs of HandleKM skip the panel for as long
            // as the flag stays true.
            LocalDataManager.Instance.IsShowKM = true;
            panelKM.SetActive(true);
            panelKM.transform.SetAsLastSibling();
        }
    }

}
