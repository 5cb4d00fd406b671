/*
 * Start takes the shared SmartFox connection, or sends the player back to AwakeScene when there is
 * none, then swaps in the lobby's listeners and asks LobbyController for the top-rich list.
 * OnRoomAutoJoin shows loading and sends the auto-join request; the reply is either a quiet
 * success, after which joining a game room loads the table scene, or an error code that hides
 * loading and may explain itself in a popup.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;

// Sits beside LobbyController: the lobby's server listeners, the top-rich list and Play Now.
public class LobbyHandleEvent : MonoBehaviour
{
    private SmartFox sfs;

    void Start()
    {
        if (ServerConnection.Instance.sfs != null)
        {
            sfs = ServerConnection.Instance.sfs;
        }
        else
        {
            SceneManager.LoadScene(LocalDataManager.SCENE_AWAKE);
            return;
        }
        RegisterSFSEvent();
        GetComponent<LobbyController>().SetTopRich();
    }

    private void RegisterSFSEvent()
    {
        // Clears listeners left by the previous scene, such as LoginScript's login handlers, so
        // each event reaches only the lobby's handlers; ServerConnection's connection listener is
        // put back afterwards.
        sfs.RemoveAllEventListeners();
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
        ServerConnection.Instance.AddConnectionListener();
    }

    public void OnRoomAutoJoin()
    {
        GetComponent<LobbyController>().ShowLoading(true);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_AUTO_JOIN, CommonUtils.SFSDataParam()));
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObject = (SFSObject)evt.Params["params"];
        if (cmd.Equals(ConstantData.EXT_ROOM_AUTO_JOIN))
        {
            OnExtRoomAutoJoin(dataObject);
        }
    }

    // A success is followed by ROOM_JOIN, which loads the table.
    private void OnExtRoomAutoJoin(SFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            return;
        }
        LobbyController lobbyController = GetComponent<LobbyController>();
        lobbyController.ShowLoading(false);
        // Codes 19 and 20 lead to the more-chips popup with the server's message, 25 to a
        // room-full notice; any other nonzero code only hides the loading.
        if (errCode == 19 || errCode == 20)
        {
            lobbyController.ShowPopupMoreChip(LanguageHelper.GetErrText(errCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG)));
        }
        else if (errCode == 25)
        {
            string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
            string msgPopup = LanguageHelper.GetText(LanguageHelper.ROOM_IS_FULL, "Room is full");
            PopupManager.Instance.ShowNoticePopup(titlePopup, msgPopup, () =>
            {
            });
        }
    }

    private void OnRoomJoin(BaseEvent evt)
    {
        Room room = (Room)evt.Params["room"];
        if (room.IsGame)
        {
            // Listeners are dropped before leaving, so no lobby handler gets events that arrive
            // while the table scene loads.
            sfs.RemoveAllEventListeners();
            SceneLoader.LoadScene(LocalDataManager.SCENE_GAME_SHANKOEMEE);
        }
    }
}
