/*
 * Runs the preload sequence that fills LocalDataManager before the lobby opens. Five named
 * coroutines run one after another; each sends a SmartFox extension request or an HTTP request,
 * then waits until the matching data or flag appears. Server replies arrive through the
 * EXTENSION_RESPONSE listener and are routed by command name to a parser. Each parser stores
 * results in LocalDataManager or sets a private flag that the waiting coroutine polls.
 * OnPreloadData drives the sequence by recursion on _loadingIndex and updates
 * PreloadDataScript.loadingPercent. After the last step it invokes the finished callback, which
 * loads the lobby scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Sfs2X;

public class PreloadHandleEvents : MonoBehaviour
{
    SmartFox sfs;

    /// <summary>
    /// Index of the current step in coroutines. It starts at -1 because OnPreloadData
    /// pre-increments it, so the first step runs at index 0.
    /// </summary>
    int _loadingIndex = -1;

    /// <summary>
    /// Called with each finished step's index; Start passes a handler that does nothing.
    /// </summary>
    Action<int> _onLoaded;
    /// <summary>
    /// Invoked only with true, once every step has run; Start uses it to load the lobby scene.
    /// </summary>
    Action<bool> _onLoadingFinished;
    private bool _running;
    /// <summary>
    /// Set by the reply handlers and polled by WaitUntil in the load coroutines. The top vip and
    /// channel flags are set whatever the error code, so their waits end even on a failed reply.
    /// </summary>
    private bool isHasResponseTopvip;
    private bool isFinishGetChanel;
    private bool isFinishGetBMItems;
    /// <summary>
    /// Names of iterator methods on this component, started by name with StartCoroutine in list
    /// order; the list order is the load order.
    /// </summary>
    List<string> coroutines = new List<string>();

    void Start()
    {
        // Without a SmartFox connection nothing can be requested, so the awake scene is loaded
        // instead and neither the listener nor loading is started.
        if (ServerConnection.Instance.sfs != null)
        {
            sfs = ServerConnection.Instance.sfs;
        }
        else
        {
            SceneLoader.LoadScene(LocalDataManager.SCENE_AWAKE);
            return;
        }

        // The listener must be registered before StartLoading so that replies to the requests sent
        // by the steps are received.
        this.RegisterSFS();

        // Load order: default config, profile, top vip, game list, then BM data. With five entries
        // the bar reads 0, 20, 40, 60, 80 and then 100.
        coroutines.Add("OnLoadDefaultConfig");
        coroutines.Add("OnLoadProfile");
        coroutines.Add("OnLoadTopVip");
        coroutines.Add("OnLoadGame");
        coroutines.Add("OnLoadBM");

        StartLoading(_ => {
        }, finished => {
            if (finished) {
                SceneManager.LoadScene(LocalDataManager.SCENE_LOBBY);
            }
        });
    }

    private void RegisterSFS()
    {
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, HandleResponseEvent);
    }

    private void HandleResponseEvent(BaseEvent evt)
    {
        string evtType = evt.Type;

        // Events without a type are dropped; only EXTENSION_RESPONSE is passed on to the command
        // router.
        if (String.IsNullOrEmpty(evtType))
        {
            return;
        }

        if (evtType.Equals(SFSEvent.EXTENSION_RESPONSE))
        {
            OnExtensionResponse(evt);
        }
    }


    private void OnExtensionResponse(BaseEvent evt)
    {
        // Every reply carries its command name under "cmd" and its payload under "params";
        // commands not matched below are ignored.
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObject = (SFSObject)evt.Params["params"];

        if (cmd.Equals(ConstantData.EXT_TOP_VIP))
        {
            OnExtGetListTopVip(dataObject);
        }
        else if (cmd.Equals(ConstantData.GET_LISTGAME))
        {
            OnExtGetListGame(dataObject);
        } else if (cmd.Equals(ConstantData.EXT_BOMMAU_GET_ENABLE_CHANEL)) {
            OnExtGetBMChanel(dataObject);
        } else if (cmd.Equals(ConstantData.EXT_BOMMAU_GET_LIST)) {
            OnExtGetBMItems(dataObject);
        } else if (cmd.Equals(ConstantData.GET_PROFILE_CMD)) {
			Debug.Log ("Profile On Ext (true)");
            OnExtGetProfile(dataObject);
        }
    }

    private void OnExtGetProfile(SFSObject dataObject) {
        // Zero means success. Any other code shows the connection error popup and leaves
        // UserProfile unset, so OnLoadProfile keeps waiting.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);

        if (errorCode == 0) {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            // Each field is copied only when its key is present; absent keys leave the entity's
            // default values.
            UserProfileEntity profileEntity = new UserProfileEntity();
            if (data.ContainsKey(UserDef.USER_ID_VARIABLE)) {
                profileEntity.userId = data.GetInt(UserDef.USER_ID_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_AVATAR_VARIABLE)) {
                profileEntity.avatar = data.GetUtfString(UserDef.USER_AVATAR_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_AVATAR_TYPE_VARIABLE)) {
                profileEntity.avatarType = data.GetInt(UserDef.USER_AVATAR_TYPE_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_VIP_VARIABLE)) {
                profileEntity.vip = data.GetInt(UserDef.USER_VIP_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE)) {
                profileEntity.isFreeUpdateName = data.GetBool(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_FULL_NAME_VARIABLE)) {
                profileEntity.fullName = data.GetUtfString(UserDef.USER_FULL_NAME_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_MONEY_VARIABLE)) {
                profileEntity.money = data.GetLong(UserDef.USER_MONEY_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_VIP_POINT_VARIABLE)) {
                profileEntity.vipPoint = data.GetLong(UserDef.USER_VIP_POINT_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_NEXT_POINT_VARIABLE)) {
                profileEntity.nextPoint = data.GetLong(UserDef.USER_NEXT_POINT_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_REWARDS_NUMBER_VARIABLE)) {
                profileEntity.rewardsNumber =  data.GetInt(UserDef.USER_REWARDS_NUMBER_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_INBOX_NUMBER_VARIABLE)) {
                profileEntity.inboxNumber =  data.GetInt(UserDef.USER_INBOX_NUMBER_VARIABLE);
            }

            if (data.ContainsKey(UserDef.USER_INBOX_LAST_LOGIN_DAY)) {
                profileEntity.lastLoginDay = data.GetUtfString(UserDef.USER_INBOX_LAST_LOGIN_DAY);
            }

            if (data.ContainsKey(UserDef.USER_INBOX_LAST_PAY_DAY)) {
                profileEntity.lastPayDay = data.GetUtfString(UserDef.USER_INBOX_LAST_PAY_DAY);
            }

            if (data.ContainsKey(UserDef.USER_INBOX_USERNAME)) {
                profileEntity.userName = data.GetUtfString(UserDef.USER_INBOX_USERNAME);
            }

            if (data.ContainsKey(UserDef.USER_INBOX_AMOUNT_PAY)) {
                profileEntity.amountPay = data.GetLong(UserDef.USER_INBOX_AMOUNT_PAY);
            }

            // The login and the user id are reported to the logging, tracking and push-tag helpers
            // before the profile is stored.
            LogServerManager.Instance.onSendLogLogin("" + profileEntity.userId);
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("userid", ""+ profileEntity.userId + "");
            AppsFlyer.trackRichEvent("registration", eventValues);
            OneSignalController.Intance.sendTagOneSignal(profileEntity);
            // Assigning UserProfile is what ends the WaitUntil in OnLoadProfile; the two show
            // flags are reset for the new session.
            LocalDataManager.Instance.UserProfile = profileEntity;
            LocalDataManager.Instance.IsShowChangeName = false;
            LocalDataManager.Instance.IsShowKM = false;
        }
        else
        {
            GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
        }
    }

    private void OnExtGetBMItems(SFSObject dataObject) {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);

        // Adds every item in the "pm" array under the category id read from "cateId". Both keys
        // must be present or nothing is added, and the flag is set whatever the outcome.
        if (errorCode == 0) {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            int cateId = -1;
            if (data != null && data.ContainsKey("pm") && data.ContainsKey("cateId")) {
                SFSArray itemObjects = (SFSArray)data.GetSFSArray("pm");
                cateId = data.GetInt("cateId");
                for (int i = 0; i < itemObjects.Size(); i++) {
                    ISFSObject itemObj = itemObjects.GetSFSObject(i);
                    LocalDataManager.Instance.AddBomMauChanelInfoData(cateId, BomMauItemEntity.Create(itemObj));
                }
            }
        }
        isFinishGetBMItems = true;
    }

    private void OnExtGetBMChanel(SFSObject dataObject) {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);

        if (errorCode == 0) {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            // The payload needs both "ret" and "paymentCateArr", and each channel is used only
            // when it has name, displayName, id and pm.
            if (data != null && data.ContainsKey("ret") && data.ContainsKey("paymentCateArr")) {
                SFSArray bmChanelArr = (SFSArray)data.GetSFSArray("paymentCateArr");
                if (bmChanelArr != null) {
                    for (int i = 0; i < bmChanelArr.Size(); i++)
                    {
                        ISFSObject bmChanel = bmChanelArr.GetSFSObject(i);
                        
                        if (bmChanel.ContainsKey("name") && bmChanel.ContainsKey("displayName") && bmChanel.ContainsKey("id") && bmChanel.ContainsKey("pm")) {
                            string name = bmChanel.GetUtfString("name");
                            string displayName = bmChanel.GetUtfString("displayName");
                            int id = bmChanel.GetInt("id");
							Debug.Log(string.Format("BM Id {0}, cate {1}, display {2}", id, name, displayName));
							// Channel names are stored only for ids present in ConfigBM, which
							// OnLoadBMConfig fills before this request is sent.
							if (LocalDataManager.Instance.ConfigBM.ContainsKey(id)) {
								LocalDataManager.Instance.SetBomMauChanelInfo(id, name, displayName);
							}

							SFSArray pmArr = (SFSArray)bmChanel.GetSFSArray("pm");
                            for (int j = 0; j < pmArr.Size(); j++) {
                                ISFSObject itemObj = pmArr.GetSFSObject(j);
                                BomMauItemEntity bomMauItem = BomMauItemEntity.Create(itemObj);
								// Items are kept only when their channel id is configured and
								// their amount is in that id's list. For example, if ConfigBM[3]
								// holds 10000 and 20000, an item of 50000 in channel 3 is dropped,
								// and every item of a channel 7 with no entry is dropped.
								if (LocalDataManager.Instance.ConfigBM.ContainsKey(id) && LocalDataManager.Instance.ConfigBM[id].Contains((long)bomMauItem.amount)) {
									LocalDataManager.Instance.AddBomMauChanelInfoData(id ,bomMauItem);
								}
                            }
                        }
                    }
                }
            }
        }
        // Set regardless of the error code so that the wait in OnLoadBM ends.
        isFinishGetChanel = true;
    }

    private void OnExtGetListGame(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);

        if (errorCode == 0)
        {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            if (data != null && data.ContainsKey("games"))
            {
                SFSArray games = (SFSArray)data.GetSFSArray("games");
				Debug.Log("games: " + games.ToJson());
                if (games != null) {
                    for (int i = 0; i < games.Size(); i++)
                    {
                        // The games array holds plain strings, and each one is passed to SetGames.
                        string gameName = games.GetUtfString(i);
                        LocalDataManager.Instance.SetGames(gameName);                        
                    }
                }
            }
        }
        // Checked after parsing, even on a failed reply. An empty list shows the error popup, and
        // OnLoadGame keeps waiting because it needs a non-empty list.
        if (LocalDataManager.Instance.Games.Count == 0)
        {
            GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
        }
    }

    private void OnExtGetListTopVip(SFSObject dataObject) {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);

        if (errorCode == 0) {
            SFSObject data = (SFSObject) dataObject.GetSFSObject("data");

            // Get List Top Vip
            if (data != null && data.ContainsKey("lVip")) {
                SFSArray listVipObj =
                    (SFSArray) data.GetSFSArray("lVip");
                if (listVipObj != null) {
                    for (int i = 0; i < listVipObj.Size(); i++) {
                        ISFSObject vipObj = listVipObj.GetSFSObject(i);
                        TopVipEntity topVipEntity = TopVipEntity.Create(vipObj);
                        LocalDataManager.Instance.SetTopVipItem(topVipEntity);
                    }
                }
            }
        }
        // Set even on an error code, so OnLoadTopVip moves on with whatever items exist, possibly
        // none.
        isHasResponseTopvip = true;
    }

    /// <summary>
    /// Stores both callbacks before starting the recursive step runner, which invokes them.
    /// </summary>
    public void StartLoading(Action<int> onLoaded, Action<bool> onLoadingFinished)
    {
        this._onLoaded = onLoaded;
        this._onLoadingFinished = onLoadingFinished;
        StartCoroutine(this.OnPreloadData());
    }

    IEnumerator OnPreloadData()
    {
        // Checked before every step. A dropped connection shows the error popup and stops the
        // sequence without calling either callback.
        if (sfs == null ||  !sfs.IsConnected) {
            GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
            yield break;
        }

        // Pre-increment moves the index from -1 to 0 on the first call; reaching the list size
        // means every step is done.
        if (++_loadingIndex == coroutines.Count)
        {
            this.GetComponent<PreloadDataScript>().loadingPercent = 100;
            yield return new WaitForFixedUpdate();
            this._onLoadingFinished(true);
        }
        else
        {
            // Integer division happens before the value becomes a float. With 5 steps, index 2
            // gives 200 / 5 = 40 and index 0 gives 0.
            float percent = (_loadingIndex * 100) / (coroutines.Count);
            GetComponent<PreloadDataScript>().loadingPercent = percent;

            // Waits one fixed update so the new percentage can be shown before the step starts.
            yield return new WaitForFixedUpdate();

            // Runs the step named at the current index and waits for it to end. It then reports
            // the index and starts the next step by recursion, so each step nests inside the
            // previous coroutine.
            yield return StartCoroutine(coroutines[_loadingIndex]);
            this._onLoaded(_loadingIndex);

            yield return StartCoroutine(OnPreloadData());
        }
    }

    IEnumerator OnLoadTopVip()
    {
        // The request is sent only when no top vip items are cached. The wait also ends when a
        // reply has set the flag, even an empty one.
        if (LocalDataManager.Instance.TopVipItems.Count == 0) {
            SFSObject dataParam = CommonUtils.SFSDataParam();

            this.sfs.Send(new Sfs2X.Requests.ExtensionRequest(ConstantData.EXT_TOP_VIP,
                dataParam));
        }

        yield return new WaitUntil(() => isHasResponseTopvip || LocalDataManager.Instance.TopVipItems.Count > 0);
    }

    IEnumerator OnLoadGame()
    {
        // The list is requested only when none is cached, and the wait ends only once at least one
        // game is stored.
        if (LocalDataManager.Instance.Games.Count == 0)
        {
            SFSObject dataParam = CommonUtils.SFSDataParam();

            this.sfs.Send(new Sfs2X.Requests.ExtensionRequest(ConstantData.GET_LISTGAME,
                dataParam));
        }

        yield return new WaitUntil(() => LocalDataManager.Instance.Games.Count > 0);
    }

    IEnumerator OnLoadProfile() {
        // Both requests are sent only when no profile is cached. The profile request carries the
        // client IP, or an empty string when none is stored.
        if (LocalDataManager.Instance.UserProfile == null) {
            SFSObject dataParam = CommonUtils.SFSDataParam();
            this.sfs.Send(new Sfs2X.Requests.ExtensionRequest(ConstantData.EXT_BUDDY_GET_REQ_BUDDY,
                dataParam));

            string clientIP = LocalDataManager.Instance.ClientIP ?? string.Empty;
            SFSObject profileParam = CommonUtils.SFSDataParam();
            profileParam.PutUtfString("ClientIP", clientIP);

            this.sfs.Send(new Sfs2X.Requests.ExtensionRequest(ConstantData.GET_PROFILE_CMD,
                profileParam));
        }

        yield return new WaitUntil(() => LocalDataManager.Instance.UserProfile != null);
    }

    IEnumerator OnLoadBM()
    {
        // The config must be loaded before the channel request, because OnExtGetBMChanel keeps
        // only configured ids and amounts. A failed config download still lets this step continue.
        yield return this.StartCoroutine(OnLoadBMConfig());

        if (sfs != null && sfs.IsConnected) {
            SFSObject dataParam = CommonUtils.SFSDataParam();
            this.sfs.Send(new Sfs2X.Requests.ExtensionRequest(ConstantData.EXT_BOMMAU_GET_ENABLE_CHANEL, dataParam));
        }
        
        yield return new WaitUntil(() => isFinishGetChanel == true);
        BomMauChanelInfo storeChanel;
        // Entry 0 of BomMauChanelInfos supplies the store products. Its items' Android ids are
        // passed to purchasing setup, or null is passed when there is no entry 0.
        LocalDataManager.Instance.BomMauChanelInfos.TryGetValue(0, out storeChanel);
        IAPManager.Instance.InitializePurchasing(storeChanel == null ? null : storeChanel.BomMauItems.ConvertAll(item => item.itemidAndroid));
    }

    IEnumerator OnLoadBMConfig()
    {
        // The query carries the user id, the app version and the app identifier.
        string url = "http://config.game-portal.example/baconfig/100/common.json?uid=" + ServerConnection.Instance.GetUserID() + "&version=" + Application.version + "&appname=" + Application.identifier;
        Debug.Log("bm config url: " + url);
        UnityWebRequest www = UnityWebRequest.Get(url);

        yield return www.SendWebRequest();

        // On failure the popup is shown, but the coroutine still ends normally and ConfigBM is
        // left as it was.
        if (www.isNetworkError || www.isHttpError)
        {
            GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
        }
        else
        {
            // Show results as text
            string bmConfig = www.downloadHandler.text;
            JSONObject j = new JSONObject(bmConfig);

            JSONObject bachannelJSONObject = j.GetField("bachannel");
            // Each key under "bachannel" is a category id parsed with int.Parse, which throws on a
            // non-numeric key. Each value is a list of amounts read as integers; for example,
            // "3":[10000,20000] records 10000 and 20000 for category 3.
            foreach (string key in bachannelJSONObject.keys) {
                JSONObject bankListJSONObject = bachannelJSONObject.GetField(key);
                int paymentCategoryId = int.Parse(key);
                for (int i = 0; i < bankListJSONObject.list.Count; i++) {
                    long bomMauAmount = bankListJSONObject.list[i].i;
                    LocalDataManager.Instance.SetConfigBM(paymentCategoryId, bomMauAmount);
                }
            }
        }
        // Disposed only after the response text has been read, since the text comes from its
        // download handler.
        www.Dispose();
        
    }

    IEnumerator OnLoadBMSprite()
    {
        yield break;
    }

    IEnumerator OnLoadDefaultConfig() {
        // Fetches the user config from the URL helper and maps the JSON onto UserConfigEntity with
        // JsonUtility.
        UnityWebRequest www = UnityWebRequest.Get(Url.GetUserConfigJsonUrl());

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
        }
        else {
            // Show results as text
            string defaultConfig = www.downloadHandler.text;
            LocalDataManager.Instance.UserConfig = JsonUtility.FromJson<UserConfigEntity>(defaultConfig);
        }
        www.Dispose();
        // The step finishes only once UserConfig is set, so after a failed request it keeps
        // waiting.
        yield return new WaitUntil(() => LocalDataManager.Instance.UserConfig != null);
    }

}
