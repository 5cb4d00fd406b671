// Jobs 14-18: table list, create table, search table, table info and inviting players.
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests : ClientTest
{
    /// <summary>
    /// xUnit makes a new instance for every test, so the room scenes are registered again before
    /// each one.
    /// </summary>
    public RoomTests() => RoomScenes.Register();

    /// <summary>
    /// Invokes the Button's onClick listeners directly, without any simulated pointer input.
    /// </summary>
    static void Tap(string name) => EngineHost.Find(name).GetComponent<Button>().onClick.Invoke();

    static T Find<T>(string name) => EngineHost.Find(name).GetComponent<T>();

    /// <summary>
    /// Reads the rows under the first child of "ScrollRoomLevel" plus the level number, in sibling
    /// order; the tests below expect four rows at level 1 and three at levels 2 and 3.
    /// </summary>
    static ItemQuickPlayController[] Bets(int level) =>
        EngineHost.Find("ScrollRoomLevel" + level).transform.GetChild(0).Cast<Transform>().Select(t => t.GetComponent<ItemQuickPlayController>()).ToArray();

    /// <summary>
    /// Waiting for all four level-1 rows, not just the scene change, makes sure the list is filled
    /// before a test reads it; returns the signed-in name for later server lookups.
    /// </summary>
    string ToList(string login = "")
    {
        string name = ToLobby(login);
        Find<LobbyController>("Lobby").OnSelectTableClicked();
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LIST_ROOM && Bets(1).Length == 4));
        return name;
    }

    /// <summary>
    /// A non-empty table id text is the sign that the join finished and the table scene has drawn.
    /// </summary>
    void ToTable() => Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_GAME_SHANKOEMEE && Find<Text>("TextTableId").text != ""));

    /// <summary>
    /// Adds a second player outside the client under test; the login wait ends once the server has
    /// put that player in any room with a positive id.
    /// </summary>
    SmartFox Other(string name, int bet = 0)
    {
        SmartFox sfs = new SmartFox();
        sfs.Connect(new ConfigData { Host = "127.0.0.1", Port = Server.TcpPort });
        Assert.True(Until(() => sfs.IsConnected));
        sfs.Send(new LoginRequest(name));
        Assert.True(Until(() => Server.FindPlayer(name)?.RoomId > 0));
        // Only with a bet does the player make its own table, with room for five players.
        if (bet > 0)
        {
            SFSObject p = new SFSObject();
            p.PutInt("money", bet);
            p.PutInt("maxUser", 5);
            sfs.Send(new ExtensionRequest(ConstantData.CREATE_ROOM_CMD, p));
            // An id above 1 is what shows the player has moved into the new table.
            Assert.True(Until(() => Server.FindPlayer(name).RoomId > 1));
        }
        return sfs;
    }

    [Fact]
    public void TableListShowsBetsByLevelWithPlayersAndQuickPlayJoinsATable()
    {
        // The other player's 1000 table must exist before the list loads so its player count
        // appears.
        Other("bo", 1000);
        string me = ToList();
        // Only the third level-1 row shows a player, so that row is the 1000 bet.
        Assert.Equal(new[] { "0", "0", "1", "0" }, Bets(1).Select(b => b.txNumberUser.text));
        Assert.Equal(new[] { 3, 3 }, new[] { Bets(2).Length, Bets(3).Length });
        ItemQuickPlayController[] firsts = { Bets(1)[0], Bets(2)[0], Bets(3)[0] };
        Assert.Equal(new[] { firsts[0].juniorSprite, firsts[1].seniorSprite, firsts[2].millionairSprite }, firsts.Select(b => b.spriteBet.sprite));
        // The third row uses the third entry of its own bet sprite list.
        Assert.Same(Bets(1)[2].listSpriteBet[2], Bets(1)[2].moneyImgRoomBet.sprite);
        Assert.True(EngineHost.Find("ScrollRoomLevel1").activeSelf && !EngineHost.Find("ScrollRoomLevel2").activeSelf);
        Tap("TabSenior");
        Assert.True(!EngineHost.Find("ScrollRoomLevel1").activeSelf && EngineHost.Find("ScrollRoomLevel2").activeSelf);
        Bets(1)[2].btQuickPlay.onClick.Invoke();
        ToTable();
        // Quick play joins the other player's table rather than making a new one.
        Assert.Equal(Server.FindPlayer("bo").RoomId, Server.FindPlayer(me).RoomId);
    }

    [Fact]
    public void QuickPlayRefusalsShowTheirPopupsAndBackReturnsToLobby()
    {
        ToList();
        // The third level-3 row demands more chips than the new player holds, so the client offers
        // the free and buy choices.
        Bets(3)[2].btQuickPlay.onClick.Invoke();
        Assert.True(Until(() => EngineHost.Find("PopupCommon(Clone)") != null));
        PopupCommonScript common = Find<PopupCommonScript>("PopupCommon(Clone)");
        Assert.Equal(new[] { "You need at least 50,000,000 chips for this table", "Free chip", "Buy chip" },
            new[] { common.textMessage.text, common.textNegative.text, common.textPositive.text });
        // With no tables allowed per bet, the server can give no seat and the client shows the
        // full notice.
        ServerConfig["maxTablesPerBet"] = 0;
        Bets(1)[0].btQuickPlay.onClick.Invoke();
        Assert.True(Until(() => EngineHost.Find("PopupNotice(Clone)") != null));
        Assert.Equal("All tables with this bet are full", Find<PopupNoticeScript>("PopupNotice(Clone)").textMessage.text);
        Assert.False(EngineHost.Find("LoadingPanel").activeSelf);
        // With a group other than "shankoemee", Back is expected to keep the list open and only
        // drop the loading panel, within five seconds.
        ServerConfig["group"] = "other";
        Tap("ButtonBack");
        Assert.True(Until(() => !EngineHost.Find("LoadingPanel").activeSelf, 5f));
        Assert.Equal(LocalDataManager.SCENE_LIST_ROOM, ActiveScene);
        ServerConfig["group"] = "shankoemee";
        Tap("ButtonBack");
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOBBY));
    }

    [Fact]
    public void CreateTableOffersServerPivotsAndMakesTheChosenTable()
    {
        ToList();
        Tap("ButtonShowCreate");
        CreateTableController create = Find<CreateTableController>("PanelCreateTable");
        // The fourth amount turning positive shows the server's values have arrived.
        Assert.True(Until(() => create.listMusty[3].MoneyMusty > 0));
        Assert.Equal(new[] { 100, 500, 1000, 5000 }, create.listMusty.Select(m => m.MoneyMusty));
        Assert.Equal(new[] { 5, 7, 9 }, create.listNumPlay.Select(n => n.NumPlayer));
        // Picking index 1 in both lists selects 500 chips and seven players, which are checked on
        // the joined room below.
        create.listMusty[1].bt_item.onClick.Invoke();
        create.listNumPlay[1].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { false, true, false }, create.listNumPlay.Select(n => n.imgTicSelect.enabled));
        Assert.Equal(new[] { false, true, false, false }, create.listMusty.Select(m => m.imgTicSelect.enabled));
        Tap("ButtonCreate");
        ToTable();
        Assert.Equal(new object[] { 500, 7 }, new object[] { ServerConnection.Instance.sfs.LastJoinedRoom.GetVariable("moneyReq").Value, ServerConnection.Instance.sfs.LastJoinedRoom.MaxUsers });
    }

    [Fact]
    public void SearchTableJoinsAKnownIdOnly()
    {
        Other("bo", 500);
        string me = ToList();
        Text input = Find<Text>("InputTableId");
        // A non-numeric id is left in the field and joins nothing.
        input.text = "abc";
        Tap("ButtonFind");
        Assert.Equal("abc", input.text);
        // An unknown number gives a not-found notice and clears the field.
        input.text = "999";
        Tap("ButtonFind");
        Assert.Equal("Table 999 not found", Find<PopupNoticeScript>("PopupNotice(Clone)").textMessage.text);
        Assert.Equal("", input.text);
        input.text = Server.FindPlayer("bo").RoomId.ToString();
        Tap("ButtonFind");
        ToTable();
        Assert.Equal(Server.FindPlayer("bo").RoomId, Server.FindPlayer(me).RoomId);
    }

    [Fact]
    public void TableInfoShowsRoomNumberAndBetOrBalanceTier()
    {
        ToList("kozaw");
        // The second level-2 row is the 50K table shown in the bet text.
        Bets(2)[1].btQuickPlay.onClick.Invoke();
        ToTable();
        Assert.Equal("Room No.: " + Server.FindPlayer("kozaw").RoomId, Find<Text>("TextTableId").text);
        Assert.Equal("Table Bet: 50K", Find<Text>("TextTableBet").text);
        // A second info controller built with false is expected to show 5K instead; one frame lets
        // it fill its text.
        TableInfoController balance = RoomScenes.TableInfo(EngineHost.Find("Table").transform, false);
        EngineHost.Frame();
        Assert.Equal("Table Bet: 5K", balance.txTableAmount.text);
    }

    [Fact]
    public void InviteListsSuggestedPlayersAndSendsTheInvitation()
    {
        string me = ToList();
        // The second level-1 row is the 500 table, which the invitation's moneyRoom repeats.
        Bets(1)[1].btQuickPlay.onClick.Invoke();
        ToTable();
        SFSInvitation invitation = null;
        SmartFox other = Other("bo");
        // The listener is attached before the invite is sent so the event can't be missed.
        other.AddEventListener(SFSEvent.INVITATION, e => invitation = (SFSInvitation)e.Params["invitation"]);
        Tap("ButtonShowInvite");
        Transform rows = EngineHost.Find("PanelInvite").transform.Find("Content");
        Assert.True(Until(() => rows.childCount == 1));
        ItemUserInvite row = rows.GetChild(0).GetComponent<ItemUserInvite>();
        Assert.Equal(new[] { "bo", "50,000", "0" }, new[] { row.txPlayer.text, row.txMoney.text, row.txVip.text });
        row.btInvite.onClick.Invoke();
        Assert.True(Until(() => invitation != null));
        ISFSObject p = invitation.Params;
        // The invitation carries the inviter's room id as a long, the 500 bet, the inviter's full
        // name and 50000.0 as moneyUser.
        Assert.Equal(new object[] { (long)Server.FindPlayer(me).RoomId, 500, Server.FindPlayer(me).FullName, 50000.0 },
            new object[] { p.GetLong("roomId"), p.GetInt("moneyRoom"), p.GetUtfString("username"), p.GetDouble("moneyUser") });
        Image image = row.btInvite.GetComponent<Image>();
        // After 19.5 seconds the invite button is still dimmed to alpha 0.4, and one second later
        // it is back to full, so the dimming ends between those two times.
        EngineHost.Run(19.5f);
        Assert.Equal(0.4f, image.color.a);
        EngineHost.Run(1f);
        Assert.Equal(1f, image.color.a);
    }
}
