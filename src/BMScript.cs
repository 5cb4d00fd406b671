/*
 * Drives the shop popup. On show it rebuilds either the store-only package list or the channel
 * tabs, and after the show animation it selects the first tab so that tab's packages are listed.
 * Selecting a tab clears and refills the package list. Store packages start a coroutine that
 * fetches a transaction id from the server and hands the product and id to IAPManager. Other
 * channels build a top-up URL from the user config and open it in the web view panel. The
 * animation callbacks set the scroll views' Animator State parameter: 1 after showing, 2 when
 * hiding starts and 0 once hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;
using static CommonData;

public class BMScript : MonoBehaviour
{
    public static BMScript Instance;

    public GameObject panelWv;
    public GameObject panelBMNormal;
    public GameObject chanelItemPrefab;
    public GameObject bmItemPrefab;
    public CustomToggleGroup toggleGroupChanelItems;
    public GameObject panelOnlyIAP;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Content is rebuilt before the show animation starts, so the lists already exist when
    /// EndPopupAnim selects and animates them.
    /// </summary>
    public void ShowPopupWithAnim()
    {
        HandleBMPanel();
        GetComponent<PopopAnimController>().OnShow();
    }

    public void HidePopupWithAnim()
    {
        GetComponent<PopopAnimController>().OnHide();
    }

    public void EndPopupAnim(int animState, int popupState)
    {
        // Only the popup state affects what happens.
        PopupState state = (PopupState)popupState;
        if (state == PopupState.OnShow)
        {
            if (LocalDataManager.Instance.IsOnlyIAP())
            {
                panelOnlyIAP.transform.FindDeepChild("ScrollViewBMItems").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
                panelOnlyIAP.transform.FindDeepChild("ScrollViewBMItems").GetComponent<Animator>().SetInteger("State", 1);
            }
            else
            {
                // Logging only: dumps every channel and its items.
                foreach (var item in LocalDataManager.Instance.BomMauChanelInfos)
                {
                    Debug.Log(string.Format("{0}, {1}, {2}", item.Value.ChanelId, item.Value.ChanelName, item.Value.DisplayName));
                    foreach (var subItem in item.Value.BomMauItems)
                    {
                        Debug.Log(string.Format("id {0}, amount {1}", subItem.itemidAndroid, subItem.amount));
                    }
                }
                Transform content = panelBMNormal.transform.FindDeepChild("ChannelsContentPanel");
                // Selects the first tab. SetIsOn fires the tab callback only if the tab was off,
                // so SetBMNormalItems is also called directly to be sure the list gets filled.
                // When the tab was off, both paths run and the list is rebuilt twice.
                if (content.childCount > 0 && content.GetChild(0) != null)
                {
                    // The tab's int id is cast to BMChanel, so channel ids must match the enum
                    // values.
                    int chanelId = content.GetChild(0).GetComponent<BMChanelItem>().ChanelId;
                    content.GetChild(0).GetComponent<BMChanelItem>().SetIsOn(true);
                    SetBMNormalItems((LocalDataManager.BMChanel)chanelId);
                }
                // A verticalNormalizedPosition of 1 scrolls the view to the top.
                panelBMNormal.transform.FindDeepChild("ScrollViewBMItems").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
                panelBMNormal.transform.FindDeepChild("ScrollViewChannels").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
                panelBMNormal.transform.FindDeepChild("ScrollViewBMItems").GetComponent<Animator>().SetInteger("State", 1);
                panelBMNormal.transform.FindDeepChild("ScrollViewChannels").GetComponent<Animator>().SetInteger("State", 1);
            }
        }
        else if (state == PopupState.OnHide)
        {
            if (LocalDataManager.Instance.IsOnlyIAP())
            {
                panelOnlyIAP.transform.FindDeepChild("ScrollViewBMItems").GetComponent<Animator>().SetInteger("State", 0);
            }
            else
            {
                panelBMNormal.transform.FindDeepChild("ScrollViewBMItems").GetComponent<Animator>().SetInteger("State", 0);
                panelBMNormal.transform.FindDeepChild("ScrollViewChannels").GetComponent<Animator>().SetInteger("State", 0);
            }
        }
    }

    public void StartPopupAnim(int animState, int popupState)
    {
        PopupState state = (PopupState)popupState;

        if (state == PopupState.OnShow)
        {
        }
        else if (state == PopupState.OnHide)
        {
            if (LocalDataManager.Instance.IsOnlyIAP())
            {

                panelOnlyIAP.transform.FindDeepChild("ScrollViewBMItems").GetComponent<Animator>().SetInteger("State", 2);
            }
            else
            {
                panelBMNormal.transform.FindDeepChild("ScrollViewBMItems").GetComponent<Animator>().SetInteger("State", 2);
                panelBMNormal.transform.FindDeepChild("ScrollViewChannels").GetComponent<Animator>().SetInteger("State", 2);
            }
        }
    }

    /// <summary>
    /// Fills the init_bommau format string in this order: {0} category, {1} user id, {2} price, {3}
    /// chip, {4} app version, {5} the literal "android" and {6} the app identifier. Returns an
    /// empty string when no template is configured.
    /// </summary>
    string InitBM(string cate, int uid, double price, double chip)
    {
        if (!string.IsNullOrEmpty(LocalDataManager.Instance.UserConfig.init_bommau))
        {
            return string.Format(LocalDataManager.Instance.UserConfig.init_bommau,
               cate, uid, price, chip, Application.version, "android", Application.identifier);
        }

        return string.Empty;
    }

    public void ShowWV()
    {
        panelWv.SetActive(true);
        panelWv.GetComponent<BMWVController>().ShowWV("http://google.com");
    }

    /// <summary>
    /// Does nothing when get_trans_id is not configured or the request fails. Otherwise the whole
    /// response body is used as the transaction id. The format receives user id, platform, app
    /// version and price, in that order.
    /// </summary>
    IEnumerator RequestTransactionId(string itemId, double price)
    {
        if (!string.IsNullOrEmpty(LocalDataManager.Instance.UserConfig.get_trans_id))
        {
            string url = string.Format(LocalDataManager.Instance.UserConfig.get_trans_id, ServerConnection.Instance.GetUserID(), "android", Application.version, price);
            Debug.Log("RequestTransactionId url " + url);
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();
            if (!www.isNetworkError && !www.isHttpError)
            {
                string tranId = www.downloadHandler.text;
                IAPManager.Instance.PurchaseItem(itemId, tranId);
            }
            www.Dispose();
        }
    }

    private void HandleBMPanel()
    {
        // The IsOnlyIAP flag chooses between the two panels, and only the chosen panel is
        // activated here.
        if (LocalDataManager.Instance.IsOnlyIAP())
        {
            SetOnlyIAP();
        }
        else
        {
            SetChanels();
        }
    }
    private void SetChanels()
    {
        panelBMNormal.SetActive(true);
        Transform content = panelBMNormal.transform.FindDeepChild("ChannelsContentPanel");
        if (content != null)
        {
            // Destroy is deferred to the end of the frame, so the old children stay counted until
            // then. The new items are added after them.
            foreach (Transform item in content)
            {
                Destroy(item.gameObject);
            }
            foreach (var item in LocalDataManager.Instance.BomMauChanelInfos)
            {
                // Channels with no items get no tab.
                if (item.Value.BomMauItems.Count > 0)
                {
                    GameObject obj = Instantiate(chanelItemPrefab);
                    obj.GetComponent<BMChanelItem>().SetToggleGroup(toggleGroupChanelItems);
                    // The id is assigned here and again inside InitChanelItem from the same entry.
                    obj.GetComponent<BMChanelItem>().ChanelId = item.Value.ChanelId;
                    obj.GetComponent<BMChanelItem>().InitChanelItem(item.Value);
                    obj.GetComponent<BMChanelItem>().SetOnValueChangeCallback((id, chanelName, isOn) =>
                    {
                        // Only a tab turning on reloads the list; the off event from the tab being
                        // deselected is ignored.
                        if (isOn)
                        {
                            SetBMNormalItems((LocalDataManager.BMChanel)id);
                        }
                    });
                    obj.transform.SetParent(content, false);
                }
            }
        }
    }

    private void SetOnlyIAP()
    {
        panelOnlyIAP.SetActive(true);
        Transform content = panelOnlyIAP.transform.FindDeepChild("ItemsContentPanel");

        if (content != null)
        {
            foreach (Transform item in content)
            {
                Destroy(item.gameObject);
            }
            // Store-only mode always lists the entry with key 0 in BomMauChanelInfos, the same
            // entry the store channel uses in SetBMNormalItems.
            List<BomMauItemEntity> data = LocalDataManager.Instance.BomMauChanelInfos[0].BomMauItems;
            for (int i = 0; i < data.Count; i++)
            {
                GameObject obj = Instantiate(bmItemPrefab);

                // ent is copied into a loop-local variable so each click lambda captures its own
                // package. The for-loop index is a single shared variable.
                BomMauItemEntity ent = data[i];
                obj.GetComponent<BMItemScript>().InitItem(LocalDataManager.BMChanel.GOOGLEPLAY, i, ent);
                obj.GetComponent<BMItemScript>().SetOnItemCkicked(() =>
                {
                    // ent.usd is sent as the price in the transaction id request.
                    StartCoroutine(RequestTransactionId(ent.itemidAndroid, ent.usd));
                });
                obj.transform.SetParent(content, false);
            }
        }
    }

    private void SetBMNormalItems(LocalDataManager.BMChanel chanel)
    {
        Transform content = panelBMNormal.transform.FindDeepChild("ItemsContentPanel");
        if (content != null)
        {
            panelBMNormal.transform.FindDeepChild("ScrollViewBMItems").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            foreach (Transform item in content)
            {
                Destroy(item.gameObject);
            }
        }

        // The store channel uses key 0 and the in-app purchase flow. Every other channel uses the
        // entry whose key equals the enum value and opens a web top-up page.
        if (chanel == LocalDataManager.BMChanel.GOOGLEPLAY)
        {
            List<BomMauItemEntity> data = LocalDataManager.Instance.BomMauChanelInfos[0].BomMauItems;
            for (int i = 0; i < data.Count; i++)
            {
                GameObject obj = Instantiate(bmItemPrefab);

                BomMauItemEntity ent = data[i];
                obj.GetComponent<BMItemScript>().InitItem(chanel, i, ent);
                obj.GetComponent<BMItemScript>().SetOnItemCkicked(() =>
                {
                    StartCoroutine(RequestTransactionId(ent.itemidAndroid, ent.usd));
                });
                obj.transform.SetParent(content, false);
            }
        }
        else
        {
            List<BomMauItemEntity> data = LocalDataManager.Instance.BomMauChanelInfos[(int)chanel].BomMauItems;
            for (int i = 0; i < data.Count; i++)
            {
                var ent = data[i];
                GameObject obj = Instantiate(bmItemPrefab);
                obj.GetComponent<BMItemScript>().InitItem(chanel, i, data[i]);
                obj.transform.SetParent(content, false);

                // The URL is built once per item when the list is made, from the channel's
                // category, the user id, ent.amount as the price and ent.chip. It is empty when no
                // template is configured.
                string url = InitBM(LocalDataManager.Instance.GetBomMauChanelCate((int)chanel), ServerConnection.Instance.GetUserID(), ent.amount, ent.chip);
                obj.GetComponent<BMItemScript>().SetOnItemCkicked(() =>
                {
                    // The panel is activated first because the controller starts a coroutine, and
                    // coroutines cannot start on an inactive GameObject.
                    panelWv.SetActive(true);
                    panelWv.GetComponent<BMWVController>().ShowWV(url);
                });
            }
        }
    }
}
