/*
 * Keeps a single SmartFox client connection alive across scenes and passes what the server sends
 * to the GUI and to the cached user profile in LocalDataManager. The Instance getter creates the
 * component on demand. CreateConnect builds the client, and Update pumps its queued events on the
 * main thread every frame. Extension responses are routed by command name to handlers that check
 * the error code before forwarding data through GUIManager, and user-variable updates for the
 * local user are copied into the profile. Every ping-pong event restarts a timeout coroutine; if
 * it expires, the client is torn down and the awake scene is loaded. Url returns fixed endpoint
 * strings, of which only the logout one is used in this file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using System;
using Sfs2X.Entities;

/// <summary>
/// Lives on its own persistent GameObject and owns the client, the ping timeout coroutine and all
/// SmartFox event handlers.
/// </summary>
public class ServerConnection : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so the getter below relies on Awake running before it returns.
    /// </summary>
    static ServerConnection s_Instance;

    /// <summary>
    /// Null until CreateConnect runs and again after DisposeSFS. Some senders check for null and
    /// others dereference it directly.
    /// </summary>
    public SmartFox sfs;

    /// <summary>
    /// Holds the running CountDownTimeout enumerator so that the same instance can later be passed
    /// to StopCoroutine.
    /// </summary>
    private IEnumerator countDownEnumerator;

    public bool IsLastJoinedRoom { get; set; }

    public static ServerConnection Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // AddComponent runs Awake immediately on this new active object, so s_Instance is
                // set by the time it is returned below.
                var gameObject = new GameObject("ServerConnection");
                gameObject.AddComponent<ServerConnection>();
            }
            return s_Instance;
        }
    }

    // --------------------------------------------
    // Awake
    // --------------------------------------------
    void Awake()
    {
        // Keeps the connection and its coroutines alive when SceneLoader switches to the login or
        // awake scene.
        DontDestroyOnLoad(gameObject);
        s_Instance = this;
    }

    void Start()
    {
        // Lets Update and coroutines keep ticking while the app is unfocused, so queued server
        // events are still processed.
        Application.runInBackground = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (sfs != null)
        {
            // With ThreadSafeMode on, events stay queued until this call, which dispatches them on
            // the main thread where the handlers may touch Unity objects.
            sfs.ProcessEvents();
        }
    }

    // --------------------------------------------
    // Add connection listener
    // --------------------------------------------
    public void AddConnectionListener()
    {
        // Adds the retry, resume, user-variable and extension handlers that CreateConnect does not
        // register. It does nothing when no client exists, so it has to follow CreateConnect.
        if (sfs != null)
        {
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
            sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
            sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
            sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }

    // --------------------------------------------
    // Initialize and create a new connection
    // --------------------------------------------
    public void CreateConnect()
    {
        // The ping timeout belongs to the connection before this one.
        if (countDownEnumerator != null)
        {
            // Without this, the old timer could expire after the new client exists, dispose that
            // client and load the awake scene.
            StopCoroutine(countDownEnumerator);
        }
        sfs = new SmartFox();
        sfs.ThreadSafeMode = true;
        ConfigData info = new ConfigData();
        // Host and port can be overridden by environment variables; otherwise built-in defaults
        // apply. int.Parse throws if the port variable is not a number.
        info.Host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "203.0.113.149";
        info.Port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9933");
        info.Zone = "ProjectG";

        // Only these three handlers are registered here. Extension and user-variable events are
        // not handled until AddConnectionListener is called.
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
        // Connect returns without waiting; success is reported later through the CONNECTION event,
        // which is dispatched by ProcessEvents in Update.
        sfs.Connect(info);
    }

    void OnConnectionLost(BaseEvent evt)
    {
        // The GUI is told about the loss whatever the reason, before the reason is checked.
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_NOTIFY_ON_CONNECTION_LOST, null);
        Debug.Log("OnConnectionLost");
        string reason = (string)evt.Params["reason"];
        Scene scene = SceneManager.GetActiveScene();
        // A manual disconnect stops here. Any other reason drops the client. Outside the login
        // scene, the login scene is then loaded. In the login scene itself, a new connection is
        // made at once: for example, a non-manual reason seen on the login scene leads to
        // DisposeSFS and then CreateConnect.
        if (reason != ClientDisconnectionReason.MANUAL)
        {
            // Removes the old client's listeners before a replacement is created, so the stale
            // client's events cannot reach these handlers.
            DisposeSFS();
            if (!scene.name.Equals(LocalDataManager.SCENE_LOGIN))
            {
                SceneLoader.LoadScene(LocalDataManager.SCENE_LOGIN);
            }
            else
            {
                CreateConnect();
            }
        }
    }

    void OnConnection(BaseEvent evt)
    {
        // Turning on the lag monitor is what produces PING_PONG events, so the timeout in
        // OnPingPong is armed only after a successful connection.
        sfs.EnableLagMonitor(true);
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_NOTIFY_ON_CONNECTION, null);
    }

    void OnConnectionRetry(BaseEvent evt)
    {
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_NOTIFY_CONNECTION_RETRY, null);
    }

    void OnConnectionResume(BaseEvent evt)
    {
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_NOTIFY_CONNECTION_RESUME, null);
    }

    void OnExtensionResponse(BaseEvent evt)
    {
        // "cmd" names the extension command and "params" carries its payload object.
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObject = (SFSObject)evt.Params["params"];
        // Commands are compared in order, and a command that matches none of the branches is
        // ignored.
        if (cmd.Equals(ConstantData.EXT_CHANGE_AVATAR))
        {
            Debug.Log("Change Avatar");
            OnExtChangeAvatarResponse(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_CHANGE_NAME))
        {
            Debug.Log("Catch Change Name");
            OnExtChangeUserNameResponse(dataObject);
        }
        //Sự kiện daily login
        else if (cmd.Equals(ConstantData.CMD_DAILY_LOGIN_INFO))
        {
            // This branch and the next four forward the nested "data" object only when the error
            // code is 0. Any other code is dropped without a GUI event.
            int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
            if (errorCode == 0)
            {
                SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_FREECHIP_DAILY_LOGIN, data);
            }
        }
        //Nhận dailiy
        else if (cmd.Equals(ConstantData.CMD_RECEIVE_DAILY_GIFT))
        {
            int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
            if (errorCode == 0)
            {
                SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_DAILY_LOGIN_RECEIVED, data);
            }
        }
        //Sự kiện freechip
        else if (cmd.Equals(ConstantData.CMD_FREE_CHIP_INFO))
        {
            int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
            if (errorCode == 0)
            {
                SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_FREE_CHIP_INFO, data);
            }
        }
        //Nhận freechip
        else if (cmd.Equals(ConstantData.CMD_RECEIVE_FREE_CHIP))
        {
            int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
            if (errorCode == 0)
            {
                SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_FREE_CHIP_RECEIVED, data);
            }
        }
        //Nhan Giftcode
        else if (cmd.Equals(ConstantData.CMD_RECEIVE_GIFT_CODE))
        {
            int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
            if (errorCode == 0)
            {
                SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_GIFTCODE_RECEIVED, data);
            }
        }
        else if (cmd.Equals(ConstantData.EXT_SAFE_GET_FROM_FRIEND))
        {
            Debug.Log("Catch EXT_SAFE_GET_FROM_FRIEND Success");
            OnExtGetSafeFromFriend(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_SAFE_RECEIVE))
        {
            OnExtSafeReceive(dataObject);
        }
    }

    /// <summary>
    /// Turns every element of "listSafe" into a MailEntity. When "data" or "listSafe" is missing,
    /// an empty list is still sent, with a count of 0.
    /// </summary>
    void OnExtGetSafeFromFriend(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");

            List<MailEntity> listMailEntity = new List<MailEntity>();
            if (data != null && data.ContainsKey("listSafe"))
            {
                ISFSArray listSafe = data.GetSFSArray("listSafe");
                for (int i = 0; i < listSafe.Size(); i++)
                {
                    listMailEntity.Add(MailEntity.Create(listSafe.GetSFSObject(i)));
                }

            }
            // The inbox count goes out before the list. For example, three entries in listSafe
            // send 3 first and then the three-item list.
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, listMailEntity.Count);
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_REVEIVED_LIST_MAIL, listMailEntity);
            Debug.Log("On Ext Get Safe From Friend");
        }
    }

    /// <summary>
    /// Forwards the long "moneySafe" only when the error code is 0 and the key is present;
    /// otherwise nothing is notified.
    /// </summary>
    void OnExtSafeReceive(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");

            if (data != null && data.ContainsKey("moneySafe"))
            {
                long moneySafe = data.GetLong("moneySafe");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_REVEIVED_MONEY_MAIL, moneySafe);
            }
        }

    }
    /// <summary>
    /// Sends the avatar index under the avatar-type variable key; the reply arrives through
    /// OnExtChangeAvatarResponse. This needs a live client, because sfs is not checked for null.
    /// </summary>
    public void SocketSendUpdateUserAvt(int idx)
    {
        SFSObject data = new SFSObject();
        data.PutInt(UserDef.USER_AVATAR_TYPE_VARIABLE, idx);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_CHANGE_AVATAR, data));
        Debug.Log("Send Sucess");
    }

    /// <summary>
    /// The name is sent exactly as given, with no trimming, and the reply is handled by
    /// OnExtChangeUserNameResponse.
    /// </summary>
    public void SocketSendUpdateUserName(string name)
    {
        SFSObject data = new SFSObject();
        data.PutUtfString("name", name);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_CHANGE_NAME, data));
        Debug.Log("Send Username Success");
    }

    /// <summary>
    /// On success, the profile name is updated before the GUI and ProfileScript are told, so both
    /// read the new value. On failure, ProfileScript receives the server's code and message.
    /// </summary>
    void OnExtChangeUserNameResponse(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            // Assumes a success reply always includes "data" with a "name" entry.
            string name = data.GetUtfString("name");
            LocalDataManager.Instance.UserProfile.fullName = name;
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, null);
            ProfileScript.Instance.UpdateWhenUsernameValid();
            Debug.Log("Change Username Success");
        }
        else
        {
            ProfileScript.Instance.UpdateWhenUsernameInvalid(errorCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG));
        }
    }

    /// <summary>
    /// A non-zero error code leaves the profile as it was and raises no GUI event.
    /// </summary>
    void OnExtChangeAvatarResponse(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            Debug.Log("Change Start");
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            int avatarType = data.GetInt("avatarType");
            string avatar = data.GetUtfString("avatar");
            LocalDataManager.Instance.UserProfile.avatarType = avatarType;
            LocalDataManager.Instance.UserProfile.avatar = avatar;
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_AVT, null);
        }
    }

    /// <summary>
    /// Because every ping-pong replaces the timer, the timeout fires only when no ping-pong arrives
    /// for ConstantData.TIMEOUT seconds in a row.
    /// </summary>
    void OnPingPong(BaseEvent evt)
    {
        if (countDownEnumerator != null)
        {
           StopCoroutine(countDownEnumerator);
        }
        countDownEnumerator = CountDownTimeout();
        StartCoroutine(countDownEnumerator);
    }

    void OnUserVariableUpdate(BaseEvent evt)
    {
        // "changedVars" lists the names of the variables that changed. Only updates for the local
        // user, where IsItMe is true, are applied below.
        List<string> changedVars = (List<string>)evt.Params["changedVars"];

        User user = (User)evt.Params["user"];

        if (changedVars != null && user != null && user.IsItMe)
        {
            if (changedVars.Contains(UserDef.USER_MONEY_VARIABLE))
            {
                // Money is read as a double and stored in the profile before the GUI receives the
                // same value.
                LocalDataManager.Instance.UserProfile.money = user.GetVariable(UserDef.USER_MONEY_VARIABLE).GetDoubleValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, user.GetVariable(UserDef.USER_MONEY_VARIABLE).GetDoubleValue());
            }
            if (changedVars.Contains(UserDef.USER_FULL_NAME_VARIABLE))
            {
                Debug.Log("Change Full Name");
                LocalDataManager.Instance.UserProfile.fullName = user.GetVariable(UserDef.USER_FULL_NAME_VARIABLE).GetStringValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, user.GetVariable(UserDef.USER_FULL_NAME_VARIABLE).GetStringValue());
            }
            if (changedVars.Contains(UserDef.USER_INBOX_NUMBER_VARIABLE))
            {
                LocalDataManager.Instance.UserProfile.inboxNumber = user.GetVariable(UserDef.USER_INBOX_NUMBER_VARIABLE).GetIntValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, user.GetVariable(UserDef.USER_INBOX_NUMBER_VARIABLE).GetIntValue());
            }
            if (changedVars.Contains(UserDef.USER_REWARDS_NUMBER_VARIABLE))
            {
                LocalDataManager.Instance.UserProfile.rewardsNumber = user.GetVariable(UserDef.USER_REWARDS_NUMBER_VARIABLE).GetIntValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, user.GetVariable(UserDef.USER_REWARDS_NUMBER_VARIABLE).GetIntValue());
            }
            if (changedVars.Contains(UserDef.USER_VIP_VARIABLE))
            {
                LocalDataManager.Instance.UserProfile.vip = user.GetVariable(UserDef.USER_VIP_VARIABLE).GetIntValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_VIP, user.GetVariable(UserDef.USER_VIP_VARIABLE).GetIntValue());
            }
            // This change and the next one, along with the later one at the end of the list,
            // update only the profile and raise no GUI event.
            if (changedVars.Contains(UserDef.USER_AVATAR_TYPE_VARIABLE))
            {
                LocalDataManager.Instance.UserProfile.avatarType = user.GetVariable(UserDef.USER_AVATAR_TYPE_VARIABLE).GetIntValue();
            }
            if(changedVars.Contains(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE))
            {
                LocalDataManager.Instance.UserProfile.isFreeUpdateName = user.GetVariable(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE).GetBoolValue();
            }
            if (changedVars.Contains(UserDef.USER_IS_MAU))
            {
                LocalDataManager.Instance.UserProfile.isMau = user.GetVariable(UserDef.USER_IS_MAU).GetBoolValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU, null);
            }
            if (changedVars.Contains(UserDef.USER_IS_KM_MAU))
            {
                LocalDataManager.Instance.UserProfile.isKMMau = user.GetVariable(UserDef.USER_IS_KM_MAU).GetBoolValue();
            }
        }
    }

    /// <summary>
    /// The request is signed with an MD5 of the stored session, the current timestamp and a fixed
    /// suffix, joined in that order. For example, session "abc" with timestamp 1000 hashes
    /// "abc1000" followed by the suffix. The timestamp itself is sent so the server can repeat the
    /// hash.
    /// </summary>
    public void OnLogout(BaseEvent evt)
    {
        string session = PlayerPrefs.GetString(ConstantData.KEY_LOGIN_SESSION);
        long timeCurrent = CommonUtils.getCurrentTimestamp();
        string hashSig = EncodeUtils.MD5Hash(session + timeCurrent + "YOUR_LOGOUT_SIGNATURE_SALT");

        string logoutUrl = Url.GetLogoutUrl() + "?session=" + session + "&timecurrent=" + timeCurrent + "&sig=" + hashSig;
        StartCoroutine(LogoutSdk(logoutUrl));
    }

    //daily
    public void GetDailyLoginInfo()
    {
        // These info and receive requests are skipped silently when there is no client. Replies
        // arrive as extension responses and are routed in OnExtensionResponse.
        if(sfs != null)
        {
            sfs.Send(new ExtensionRequest(ConstantData.CMD_DAILY_LOGIN_INFO, CommonUtils.SFSDataParam()));
        }
    }

    public void ReceiveDailyLogin()
    {
        if (sfs != null)
        {
            sfs.Send(new ExtensionRequest(ConstantData.CMD_RECEIVE_DAILY_GIFT, CommonUtils.SFSDataParam()));
        }
    }

    //freechip
    public void GetHourlyFreechipInfo()
    {
        if (sfs != null)
        {
            sfs.Send(new ExtensionRequest(ConstantData.CMD_FREE_CHIP_INFO, CommonUtils.SFSDataParam()));
        }
    }

    public void ReceiveHourlyFreechip()
    {
        if (sfs != null)
        {
            sfs.Send(new ExtensionRequest(ConstantData.CMD_RECEIVE_FREE_CHIP, CommonUtils.SFSDataParam()));
        }
    }

    //gift code
    public void SubmitGiftCode(string code)
    {
        // Surrounding whitespace is trimmed from the code. A null code or a missing client throws
        // here.
        SFSObject paramData = CommonUtils.SFSDataParam();
        paramData.PutUtfString("code", code.Trim());
        sfs.Send(new ExtensionRequest(ConstantData.CMD_RECEIVE_GIFT_CODE, paramData));
    }

    /// <summary>
    /// On success, this clears the stored session and login name, resets local data and loads the
    /// login scene. On a network or HTTP error, it only logs and leaves the session in place. The
    /// request is disposed on both paths.
    /// </summary>
    IEnumerator LogoutSdk(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("error:" + www.error);
        }
        else
        {
            PlayerPrefs.SetString(ConstantData.KEY_LOGIN_SESSION, string.Empty);
            PlayerPrefs.SetString(ConstantData.KEY_LOGIN_NAME, string.Empty);
            LocalDataManager.Instance.ResetLocalData();

            SceneManager.LoadScene(LocalDataManager.SCENE_LOGIN);
        }
        www.Dispose();
    }

    /// <summary>
    /// Uses real time, so Time.timeScale does not stretch the wait. On expiry it disposes the
    /// client and loads the awake scene.
    /// </summary>
    IEnumerator CountDownTimeout()
    {
        yield return new WaitForSecondsRealtime(ConstantData.TIMEOUT);
        DisposeSFS();
        Debug.Log("count down ping pong time out:" + ConstantData.TIMEOUT);
        SceneLoader.LoadScene(LocalDataManager.SCENE_AWAKE);
    }

    /// <summary>
    /// Listeners are removed before Disconnect, so the disconnect it causes does not re-enter
    /// OnConnectionLost. Calling it with no client only sets sfs to null.
    /// </summary>
    void DisposeSFS()
    {
        if (sfs != null)
        {
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
        }
        sfs = null;
    }

    /// <summary>
    /// True only when there is a client, the local user carries the named variable and a profile
    /// exists to cache it in.
    /// </summary>
    bool CheckIsValid(string name)
    {
        return sfs != null && sfs.MySelf.ContainsVariable(name) && LocalDataManager.Instance.UserProfile != null;
    }

    /// <summary>
    /// Each getter of this kind returns a default when the check fails. When the check passes, it
    /// reads the server variable and also writes it into the profile.
    /// </summary>
    public bool GetIsMau()
    {
        bool isMau = false;
        if(CheckIsValid(UserDef.USER_IS_MAU))
        {
            isMau = sfs.MySelf.GetVariable(UserDef.USER_IS_MAU).GetBoolValue();
            LocalDataManager.Instance.UserProfile.isMau = isMau;
        }
        return isMau;
    }

    public bool GetIsKMMau()
    {
        bool isMau = false;
        if (CheckIsValid(UserDef.USER_IS_KM_MAU))
        {
            isMau = sfs.MySelf.GetVariable(UserDef.USER_IS_KM_MAU).GetBoolValue();
            LocalDataManager.Instance.UserProfile.isKMMau = isMau;
        }
        return isMau;
    }

    public int GetUserVip()
    {
        int vip = 0;
        if(CheckIsValid(UserDef.USER_VIP_VARIABLE))
        {
            vip = sfs.MySelf.GetVariable(UserDef.USER_VIP_VARIABLE).GetIntValue();
            LocalDataManager.Instance.UserProfile.vip = vip;
        }
        return vip;
    }

    public int GetVAP()
    {
        int vAP = 0;
        if (CheckIsValid(UserDef.USER_VAP))
        {
            vAP = sfs.MySelf.GetVariable(UserDef.USER_VAP).GetIntValue();
            LocalDataManager.Instance.UserProfile.vAP= vAP;
        }
        return vAP;
    }

    /// <summary>
    /// Returns -1 rather than 0 when the ID variable is not available.
    /// </summary>
    public int GetUserID()
    {
        int userId = -1;
        if (CheckIsValid(UserDef.USER_ID_VARIABLE))
        {
            userId = sfs.MySelf.GetVariable(UserDef.USER_ID_VARIABLE).GetIntValue();
            LocalDataManager.Instance.UserProfile.userId = userId;
        }
        return userId;
    }

    // --------------------------------------------
    // unity method
    // --------------------------------------------
    void OnApplicationPause(bool pause)
    {

        // Going to the background starts the delayed coroutine below, while returning to the
        // foreground only logs.
        if (pause)
        {
            Debug.Log("OnApplicationPause true");
            StartCoroutine(OnHandleBackgroundApp());
        }
        else
        {
            Debug.Log("OnApplicationPause false");
        }
    }
    /// <summary>
    /// Logs, waits five real-time seconds and logs again; it takes no action on the connection.
    /// </summary>
    IEnumerator OnHandleBackgroundApp()
    {
        Debug.Log("OnHandleBackgroundApp");
        yield return new WaitForSecondsRealtime(5.0f);
        Debug.Log("Call disconnect server");
    }

    public int GetInboxNumber()
    {
        int numberInbox = 0;
        if (CheckIsValid(UserDef.USER_INBOX_NUMBER_VARIABLE))
        {
            numberInbox = sfs.MySelf.GetVariable(UserDef.USER_INBOX_NUMBER_VARIABLE).GetIntValue();
            LocalDataManager.Instance.UserProfile.inboxNumber = numberInbox;
        }
        return numberInbox;
    }

    /// <summary>
    /// Asks to claim one safe by its ID; the reply is handled by OnExtSafeReceive.
    /// </summary>
    public void SendGetSafe(int safeId)
    {
        SFSObject data = CommonUtils.SFSDataParam();
        data.PutInt("safeId", safeId);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_SAFE_RECEIVE, data));
        Debug.Log("Send Server EXT_SAFE_RECEIVE Success");
    }

    /// <summary>
    /// Requests the mail list only when a client exists; the reply is handled by
    /// OnExtGetSafeFromFriend.
    /// </summary>
    public void GetMail()
    {
        if(sfs != null)
        {
            SFSObject data = CommonUtils.SFSDataParam();
            sfs.Send(new ExtensionRequest(ConstantData.EXT_SAFE_GET_FROM_FRIEND, data));
            Debug.Log("Send EXT_SAFE_GET_FROM_FRIEND");
        }
    }
}

/// <summary>
/// Static getters that return fixed endpoint strings; two of them build the path from runtime
/// values.
/// </summary>
public class Url
{
    public static string GetLoginSDKUrl()
    {
        return "https://passport.gameportal.example/login-sdk/";
    }

    public static string GetPlayNowUrl()
    {
        return "https://passport.gameportal.example/login-now/";
    }

    public static string GetLoginFacebookUrl()
    {
        return "https://passport.gameportal.example/login-fb/";
    }

    public static string GetRegisterUrl()
    {
        return "https://passport.gameportal.example/register/";
    }

    public static string GetLogoutUrl()
    {
        return "https://passport.gameportal.example/logout/";
    }

    public static string GetUserConfigJsonUrl()
    {
        // The path is the app identifier, then "/config/", then the app version, then the JSON
        // file name.
        return "http://cdn.gameportal.example/" + Application.identifier + "/config/" + Application.version + "/json_user_config.json";
    }

    public static string GetIAPValidateUrl()
    {
        return "https://api.sdk.gameportal.example/store/iap_validate.php";
    }

    public static string getURLAssetBundleLanguage(string fileNameAsset)
    {

        // The given file name is appended after the "/assetbundle/" segment without any escaping.
        return "http://cdn.gameportal.example/assetbundle" + "/" + fileNameAsset;
    }
}
