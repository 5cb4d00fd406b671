/*
 * Drives a slide-in panel for inviting other players to the current room. Opening the panel or
 * pressing reload sends the room's moneyReq to the server as a suggestion request.
 * onGetUserSuggest takes the reply, rebuilds the list with one ItemUserInvite per user and indexes
 * the rows by account name. A row's button calls back into onClickInviteUser, which sends a room
 * invitation with the room and sender details and starts that row's cooldown. Panel movement runs
 * as one tracked coroutine, so a show and a hide never run together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;
using Sfs2X.Requests.Game;

public class InviteController : MonoBehaviour
{
    public static InviteController Instance;

    public GameObject itemUserInvitePrefab;
    public float speedMove = 50;
    public  Transform tranformContentListView;

    private SmartFox sfs;
    private Vector3 posHide = new Vector3(0, 30, 0);
    private IEnumerator animationMoveInviteFriend;
    /// <summary>
    /// Maps accountName to its list row so an invitation can start that row's cooldown. The map is
    /// rebuilt on every successful suggestion reply.
    /// </summary>
    private Dictionary<string, ItemUserInvite> mapUserItemInvite;

    private void Awake()
    {
        Instance = this;
        if (ServerConnection.Instance.sfs != null)
        {
            sfs = ServerConnection.Instance.sfs;
            sendGetUserList();
        }
        mapUserItemInvite = new Dictionary<string, ItemUserInvite>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void sendGetUserList()
    {
        Room room = sfs.LastJoinedRoom;
        // If the room has no moneyReq, no request is sent and the list keeps its previous rows.
        if (room.ContainsVariable("moneyReq"))
        {
            int moneyReq = (int)((Variable)room.GetVariable("moneyReq")).Value;
            SFSObject data = new SFSObject();
            data.PutInt("money", moneyReq);
            sfs.Send(new ExtensionRequest(GameConstant.CMD_DECK_USER_SUGGEST, data));
        }
    }
    public void onGetUserSuggest(SFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
            SFSArray users = (SFSArray)data.GetSFSArray("users");

            // Old rows are cleared only on success. A non-zero err_code leaves the list untouched.
            mapUserItemInvite.Clear();

            if (tranformContentListView.childCount > 0)
            {
                // Children are copied out first so the destroy loop does not walk the hierarchy it
                // is clearing. Destroy takes effect at the end of the frame, so old and new rows
                // coexist until then.
                List<GameObject> listObject = new List<GameObject>();
                for (int i = 0; i < tranformContentListView.childCount; i++)
                {
                    GameObject g = tranformContentListView.GetChild(i).gameObject;
                    listObject.Add(g);
                }
                for (int i = 0; i < listObject.Count; i++)
                {
                    GameObject g = listObject[i];
                    Destroy(g);
                }
            }
            for (int i = 0; i < users.Size(); i++)
            {
                SFSObject item = (SFSObject)users.GetElementAt(i);
                long userMoney = item.GetLong("money");
                string accountName = item.GetUtfString("accountName");
                string fullName = item.GetUtfString("fullName");
                int userId = item.GetInt("userId");
                int vip = item.GetInt("vip");


                GameObject go = Instantiate(itemUserInvitePrefab, tranformContentListView);
                ItemUserInvite itemSuggest = go.GetComponent<ItemUserInvite>();
                itemSuggest.onSetInfoUser(accountName,fullName, userMoney, vip, this);
                // If the same accountName appears twice in one reply, Add throws and the loop
                // stops at that user.
                mapUserItemInvite.Add(accountName, itemSuggest);
            }
        }
    }

    public void onClickInviteUser(string accountName)
    {
        List<string> users = new List<string>();
        users.Add(accountName);
        SFSObject obj = new SFSObject();
        obj.PutUtfString("msg", "Invite to game");
        // Along with the room, the invitation payload carries the room id, the room's bet, and the
        // sender's full name and balance.
        obj.PutLong("roomId", sfs.LastJoinedRoom.Id);

        int moneyRoom = (int)((Variable)sfs.LastJoinedRoom.GetVariable("moneyReq")).Value;
        string username = (string)((Variable)sfs.MySelf.GetVariable(ConstantData.USER_VARIABLE_FULLNAME)).Value;
        double moneyUser = (double)((Variable)sfs.MySelf.GetVariable(ConstantData.USER_VARIABLE_MONEY)).Value;

        obj.PutInt("moneyRoom", moneyRoom);
        obj.PutUtfString("username", username);
        obj.PutDouble("moneyUser", moneyUser);


        sfs.Send(new JoinRoomInvitationRequest(sfs.LastJoinedRoom, users, obj));

        // The invitation is sent either way; the map is needed only to start the cooldown.
        if (mapUserItemInvite.ContainsKey(accountName))
        {
            mapUserItemInvite[accountName].disableButton();
        }
        
    }

    public void onClickShowAddFriend()
    {
        sendGetUserList();
        // Stopping the running move first keeps a show and a hide from pulling the panel in
        // opposite directions.
        if (animationMoveInviteFriend != null)
        {
            StopCoroutine(animationMoveInviteFriend);
        }
        animationMoveInviteFriend = animationMoveInvitePanel(Vector3.zero);
        StartCoroutine(animationMoveInviteFriend);
    }

    public void onClickHideAddFriend()
    {
        if (animationMoveInviteFriend != null)
        {
            StopCoroutine(animationMoveInviteFriend);
        }
        animationMoveInviteFriend = animationMoveInvitePanel(posHide);
        StartCoroutine(animationMoveInviteFriend);
    }

    public void onClickReload()
    {
        sendGetUserList();
    }

    IEnumerator animationMoveInvitePanel(Vector3 posDes)
    {
        float time = 0;
        // Runs for about one second of frame time and moves the panel at most speedMove units per
        // second in world space. With the default 50, the 30-unit gap between Vector3.zero and
        // posHide closes in about 0.6 seconds. After that, MoveTowards holds the panel at the
        // target.
        while (time <= 1)
        {
            time += Time.deltaTime;
            Vector3 pos = Vector3.MoveTowards(transform.position, posDes, speedMove * Time.deltaTime);
            transform.position = pos;
            yield return new WaitForEndOfFrame();
        }
    }
}
