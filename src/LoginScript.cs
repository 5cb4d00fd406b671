/*
 * The client's start, held by AwakeScene and LoginScene. It connects ServerConnection to the game
 * server and logs in with the stored login name and session (both empty for a guest). A login keeps
 * the player's name, so the same player comes back next time, and loads PreloadScene; a failed
 * connection or a refused login shows a notice and leaves the player here.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginScript : MonoBehaviour
{
    void Start()
    {
        // ServerConnection tells of every connection, a reconnect from LoginScene too.
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_NOTIFY_ON_CONNECTION, OnConnection);
        ServerConnection.Instance.CreateConnect();
    }

    void OnDestroy()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_NOTIFY_ON_CONNECTION, OnConnection);
    }

    void OnConnection(string eventType, object data)
    {
        SmartFox sfs = ServerConnection.Instance.sfs;
        if (sfs == null || !sfs.IsConnected)
        {
            ShowNotice(LanguageHelper.GetText("connection_error", "Cannot connect to the server. Please try again later."));
            return;
        }
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.Send(new LoginRequest(PlayerPrefs.GetString(ConstantData.KEY_LOGIN_NAME), PlayerPrefs.GetString(ConstantData.KEY_LOGIN_SESSION)));
    }

    void OnLogin(BaseEvent evt)
    {
        PlayerPrefs.SetString(ConstantData.KEY_LOGIN_NAME, ((User)evt.Params["user"]).Name);
        SceneManager.LoadScene(LocalDataManager.SCENE_PRELOAD);
    }

    void OnLoginError(BaseEvent evt)
    {
        ShowNotice((string)evt.Params["errorMessage"]);
    }

    void ShowNotice(string message)
    {
        PopupManager.Instance.ShowNoticePopup(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"), message, null);
    }
}
