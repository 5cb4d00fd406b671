/*
 * Controls the table-list scene over the SmartFox client held by ServerConnection. Awake takes the
 * shared client, replaces its event listeners with this controller's handler, requests the
 * bet-level table list, and hooks the create-table and search-table panels to callbacks that send
 * requests or join rooms. Extension responses pass through HandleResponseEvent and
 * OnExtensionResponse, which route each command to a handler that fills the level lists, reports
 * join or quick-play errors, forwards pivot suggestions to the create-table panel, or leaves for
 * the lobby. A room-join event for a game room drops all listeners and loads the game scene.
 */
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using System;
using UnityEngine.Networking;
using TMPro;
using drasaria.data;

public class ListRoomController : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; whichever instance awakes last overwrites it.
    /// </summary>
    public static ListRoomController Instance;
    public GameObject panelCreateTable;
    public ListRoomLevelManager listRoomLevelManager;
    public GameObject panelSearchTable;
    public GameObject popupNoticePrefab;
    public Canvas canvasMain;
    private SmartFox sfs;
    void Awake()
    {
        Instance = this;
        // Without a client there is nothing to talk to, so the awake scene is loaded, and the
        // return skips listener setup, the list request and all panel wiring.
        if (ServerConnection.Instance.sfs != null)
        {
            sfs = ServerConnection.Instance.sfs;
        }
        else
        {
            SceneManager.LoadScene(LocalDataManager.SCENE_AWAKE);
            return;
        }
        // Listeners are registered before the list request goes out, so this controller's handler
        // is already attached when the reply is processed.
        RegisterSFSEvent();
        sendEventGet();
        if (panelCreateTable != null)
        {
            panelCreateTable.GetComponent<CreateTableController>().SetCreateTableCallback((chipValue, maxUsers) =>
            {
                ShowLoading(true);
                ISFSObject dataTableInfo = new SFSObject();
                dataTableInfo.PutInt(ConstantData.ROOM_VARIABLE_MONEY, chipValue);
                // A maxUsers of 0 or less leaves the key out; for example, chipValue 500 with
                // maxUsers 0 sends only the money variable.
                if (maxUsers > 0) {
                    dataTableInfo.PutInt (ConstantData.ROOM_VARIABLE_MAX_USER, maxUsers);
                }
                Debug.Log("create table money:" + chipValue + "    maxUser:" + maxUsers);
                sfs.Send(new ExtensionRequest(ConstantData.CREATE_ROOM_CMD, dataTableInfo));
            });
        }

        if (panelSearchTable != null)
        {
            panelSearchTable.GetComponent<SearchTableController>().SetOnSearchCallback((tableId) =>
            {
                // The lookup uses the client's local room list. A table id the client does not
                // know about, or one that belongs to a non-game room, shows the not-found notice
                // instead of sending a join request.
                Sfs2X.Entities.Room rootRoom = ServerConnection.Instance.sfs.GetRoomById(tableId);
				if (rootRoom != null && rootRoom .IsGame) {
					JoinRoom(tableId);
				}
                else
                {
                    GameObject popupNotice = Instantiate(popupNoticePrefab);
                    // The localized text is a format string whose {0} receives the searched id;
                    // with the fallback text, an id of 42 gives "Table 42 not found".
                    String msgPopup = String.Format(LanguageHelper.GetText(LanguageHelper.TABLE_NOT_FOUND, "Table {0} not found"), tableId);
                    popupNotice.GetComponent<PopupNoticeScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
                    popupNotice.GetComponent<PopupNoticeScript>().SetMessage(msgPopup);
                    popupNotice.transform.SetAsLastSibling();
                    // Passing false keeps the popup's local layout relative to the canvas instead
                    // of preserving its world position.
                    popupNotice.transform.SetParent(canvasMain.transform,false);
                }
            });
        }
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Joining goes through an extension request rather than a direct SFS join. Errors come back to
    /// OnExtJoinRoom, and the loading overlay stays up until a handler hides it or LoadingScript's
    /// countdown does.
    /// </summary>
    public void JoinRoom(int roomId)
    {
        ShowLoading(true);
        //On click vao table id
        ISFSObject dataJoinRoom = new SFSObject();
        dataJoinRoom.PutInt(ConstantData.ROOM_ID, roomId);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_JOIN, dataJoinRoom));
    }
    
    public void sendEventGet()
    {
        Debug.Log("Send");
        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString("clientName", "zhipai");
        // The reply comes back under the same command and is routed to OnExtListTableBet.
        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_GET_LIST_TABLE_BET, dataObject));
        Debug.Log("Send Success");
    }

    private void HandleResponseEvent(BaseEvent evt)
    {
        // Type is read with as, so a non-string type becomes null and the empty check below drops
        // it.
        string cmd = evt.Type as string;
        if (string.IsNullOrEmpty(cmd))
        {
            return;
        }
        // Only extension responses and room joins are dispatched; INVITATION events also arrive
        // here but match neither branch, so nothing happens.
        if (cmd.Equals(SFSEvent.EXTENSION_RESPONSE))
		{
            Debug.Log("Handle Success");
            OnExtensionResponse(evt);
        } else if(cmd.Equals(SFSEvent.ROOM_JOIN)) {
			Debug.Log ("Room Join");
			OnRoomJoin (evt);
		}
    }

    private void RegisterSFSEvent()
    {
        // Clearing first removes handlers that other code left on the shared client, so only the
        // handlers added below respond. AddConnectionListener is called after the clear, so the
        // clear does not wipe that registration.
        sfs.RemoveAllEventListeners();
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, HandleResponseEvent);
		sfs.AddEventListener(SFSEvent.ROOM_JOIN,HandleResponseEvent);
		sfs.AddEventListener(SFSEvent.INVITATION,HandleResponseEvent);
        ServerConnection.Instance.AddConnectionListener();
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        // cmd and params are the standard keys of a SmartFox extension response.
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObject = (SFSObject)evt.Params["params"];
        if (cmd.Equals(ConstantData.EXT_ROOM_GROUP_UNSUBSCRIBE))
        {
            this.OnExtRoomGroupUnSubcribe(dataObject);
        }

        if (cmd.Equals(ConstantData.EXT_ROOM_GET_LIST_TABLE_BET))
        {
            Debug.Log("On Get List table bet");
            OnExtListTableBet(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_ROOM_QUICK_PLAY_ITEM) || cmd.Equals(ConstantData.EXT_ROOM_AUTO_JOIN))
        {
            OnExtRoomQuickPlay(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_SUGGEST_PIVOT))
        {
            OnExtSuggestPivot(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_ROOM_JOIN)) {
            OnExtJoinRoom(dataObject);
        }
    }

    private void OnExtJoinRoom(SFSObject dataObject) {
        // On code 0 this method does nothing and the loading overlay stays up. Any nonzero code
        // hides the overlay, and only 25, 19 and 20 also show a popup.
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode != 0)
        {
            ShowLoading(false);
            if (errCode == 25)
            {
                string msgPopup = LanguageHelper.GetText(LanguageHelper.ROOM_IS_FULL, "Room is full");
                string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
                PopupManager.Instance.ShowNoticePopup(titlePopup, msgPopup, () =>
                {
                });
            }
            else if (errCode == 19 || errCode == 20)
            {
                // For 19 and 20 the text comes from LanguageHelper.GetErrText, with the server's
                // error message passed along.
                string msgPopup = LanguageHelper.GetErrText(errCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG));
                string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
                string btNegative = LanguageHelper.GetText(LanguageHelper.FREE_CHIP, "Free chip");
                string btPositive = LanguageHelper.GetText(LanguageHelper.BUY_CHIP, "Buy chip");
                // With IsBM, the popup offers two buttons: negative opens the free chip panel and
                // positive opens the shop popup. Without IsBM, a single notice opens the free chip
                // panel when its callback runs.
                if (LocalDataManager.Instance.IsBM())
                {
                    PopupManager.Instance.ShowCommonPopup(titlePopup, msgPopup, (evtType) =>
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
                    PopupManager.Instance.ShowNoticePopup(titlePopup, msgPopup, () =>
                    {
                        FreechipScript.Instance.ShowFreechipPanel();
                    });
                }
            }
        }
    }

    private void OnExtListTableBet(SFSObject dataObject)
    {
        Debug.Log("On Ext List Table Bet");
        // The whole response object is passed on, and ListRoomLevelManager reads
        // data.listTableBetByRanking from it.
        listRoomLevelManager.onSetItemScroll(dataObject);
    }

    /// <summary>
    /// moneyRank is sent as a long under the tableBet key. The reply is handled by
    /// OnExtRoomQuickPlay, which also receives EXT_ROOM_AUTO_JOIN replies.
    /// </summary>
    public void onClicQuickPlayItem(long moneyRank)
    {
        ShowLoading(true);
        Debug.Log("Play : " + moneyRank);
        ISFSObject dataObject = new SFSObject();
        dataObject.PutLong("tableBet", moneyRank);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_QUICK_PLAY_ITEM, dataObject));
    }

    public void ShowLoading(bool isShow) {
        LoadingScript.Instance.ShowLoading(isShow);
    }

    public void OnBackClicked()
    {
        string groupId = string.Empty;
        if (sfs != null)
        {
            // The group id comes from the last room the client joined, and the server's reply is
            // handled in OnExtRoomGroupUnSubcribe.
            groupId = sfs.LastJoinedRoom.GroupId;
            ISFSObject dataObject = new SFSObject();
            dataObject.PutUtfString("groupId", groupId);
            sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_GROUP_UNSUBSCRIBE, dataObject));
            ShowLoading(true);
        }
        else
        {
            SceneManager.LoadScene(LocalDataManager.SCENE_AWAKE);
        }
    }

    private void OnExtRoomGroupUnSubcribe(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        // Only error code 0 leaves for the lobby; any other code just hides the loading overlay
        // and keeps the player in this scene.
        if(errorCode == 0)
        {
            SceneLoader.LoadScene(LocalDataManager.SCENE_LOBBY);
        }
        else
        {
            ShowLoading(false);
        }
    }

    /// <summary>
    /// Same handling as OnExtJoinRoom, except that code 25 takes its text from GetErrText with the
    /// server message instead of the fixed room-full string.
    /// </summary>
    private void OnExtRoomQuickPlay(SFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode != 0)
        {
            ShowLoading(false);
            if (errCode == 25)
            {
                string msgPopup = LanguageHelper.GetErrText(errCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG));
                string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
                PopupManager.Instance.ShowNoticePopup(titlePopup, msgPopup, () =>
                {
                });
            }
            else if (errCode == 19 || errCode == 20)
            {
                string msgPopup = LanguageHelper.GetErrText(errCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG));
                string titlePopup = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
                string btNegative = LanguageHelper.GetText(LanguageHelper.FREE_CHIP, "Free chip");
                string btPositive = LanguageHelper.GetText(LanguageHelper.BUY_CHIP, "Buy chip");
                if (LocalDataManager.Instance.IsBM())
                {
                    PopupManager.Instance.ShowCommonPopup(titlePopup, msgPopup, (evtType) =>
                    {
                        switch (evtType)
                        {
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
                    PopupManager.Instance.ShowNoticePopup(titlePopup, msgPopup, () =>
                    {
                        FreechipScript.Instance.ShowFreechipPanel();
                    });
                }
            }
        }
    }


    public void OnRoomJoin(BaseEvent evt){
		Sfs2X.Entities.Room room = (Sfs2X.Entities.Room)evt.Params["room"];
		Debug.Log ("Room Join");
		if (room.IsGame) {
			// All listeners are removed before the game scene loads, so this controller's handler
			// no longer reacts to events during the scene change.
			sfs.RemoveAllEventListeners ();
            string sceneID = LocalDataManager.SCENE_GAME_SHANKOEMEE;
			if (!string.IsNullOrEmpty(sceneID)) {
				SceneLoader.LoadScene (sceneID);
			}
		} else {
			Debug.Log ("No Room");
		}
	}

    /// <summary>
    /// Sends an empty request; the reply goes to OnExtSuggestPivot.
    /// </summary>
    public void GetPivotInfo()
    {
        ISFSObject dataObject = new SFSObject();
        sfs.Send(new ExtensionRequest(ConstantData.EXT_SUGGEST_PIVOT, dataObject));
    }

    private void OnExtSuggestPivot(SFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            // Pivots arrive as data.pivots; an array [100, 500, 1000] becomes a List<int> of the
            // same three values in order, which is passed to CreateTableController.OnCreateData. A
            // nonzero error code or a missing array leaves the panel unchanged.
            SFSObject dataPivot = (SFSObject)dataObject.GetSFSObject("data");
            ISFSArray pivotValues = dataPivot.GetSFSArray("pivots");
            if (pivotValues != null)
            {
                List<int> pivots = new List<int>();
                for (int i = 0; i < pivotValues.Size(); ++i)
                {
                    pivots.Add(pivotValues.GetInt(i));
                }
                if (panelCreateTable != null)
                {
                    panelCreateTable.GetComponent<CreateTableController>().OnCreateData(pivots);
                }
            }
        }
    }
}
