/*
 * The table scene's link to the game server and the player's own point. On waking it registers
 * the client's listeners as ListRoomController does and hands the suggested-players reply to
 * InviteController. The point methods show on textPointMe the Shan point of the face-up cards in
 * the player's stack.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class ShanGameState : MonoBehaviour
{
    public static ShanGameState Instance;

    public ShanStackCardNewController stackCardMe;

    public Text textPointMe;

    private SmartFox sfs;

    void Awake()
    {
        Instance = this;
        // Without a connection nothing is registered, as the table's other parts do.
        if (ServerConnection.Instance.sfs != null)
        {
            sfs = ServerConnection.Instance.sfs;
            RegisterSFSEvent();
        }
    }

    private void RegisterSFSEvent()
    {
        sfs.RemoveAllEventListeners();
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        ServerConnection.Instance.AddConnectionListener();
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        if (cmd.Equals(GameConstant.CMD_DECK_USER_SUGGEST))
        {
            InviteController.Instance.onGetUserSuggest((SFSObject)evt.Params["params"]);
        }
    }

    /// <summary>
    /// Called when the swipe turns cardMe_1 face up.
    /// </summary>
    public void onShowPointOneCardUp()
    {
        showPointCardUp();
    }

    /// <summary>
    /// Called when the swipe turns cardMe_2, the third card, face up.
    /// </summary>
    public void onUpdatePointCard3Up()
    {
        showPointCardUp();
    }

    /// <summary>
    /// CardModel.faces holds the 52 faces suit by suit, each suit running A, 2-10, J, Q, K, so a
    /// card's rank is cardIndex % 13 (0 = A ... 12 = K). A counts 1, 2-9 their face value,
    /// 10/J/Q/K 0, and the point is the sum mod 10.
    /// </summary>
    private void showPointCardUp()
    {
        int point = 0;
        foreach (Transform card in stackCardMe.transform)
        {
            CardModel cardModel = card.GetComponent<CardModel>();
            int rank = cardModel.cardIndex % 13;
            if (cardModel.isFaceUp && rank < 9)
            {
                point += rank + 1;
            }
        }
        textPointMe.text = (point % 10).ToString();
    }
}
