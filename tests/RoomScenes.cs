// Builders for ListRoomScene, the table scene and the lobby's shop panel: only what their scripts look up or bind.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Scenes;

public static class RoomScenes
{
    /// <summary>
    /// Swaps in the full list-room and table builders for the same scene names that LobbyTests maps
    /// to bare nodes.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(LocalDataManager.SCENE_LIST_ROOM, BuildListRoom);
        EngineHost.RegisterScene(LocalDataManager.SCENE_GAME_SHANKOEMEE, BuildTable);
    }

    /// <summary>
    /// Adds the listeners in the order given; ButtonShowCreate relies on this to open the create
    /// popup and then call GetPivotInfo.
    /// </summary>
    public static Button Btn(string name, Transform parent, params UnityAction[] clicks)
    {
        Button b = Add<Button>(name, parent);
        foreach (UnityAction click in clicks)
        {
            b.onClick.AddListener(click);
        }
        return b;
    }

    /// <summary>
    /// Every scene built here gets its own canvas with popups and a "LoadingPanel" owned by a
    /// LoadingScript, which is the object the play-now test checks.
    /// </summary>
    static Transform Canvas()
    {
        Transform canvas = Node("Canvas").transform;
        Popups(canvas);
        Add<LoadingScript>("Loading", canvas).loadingPanel = Node("LoadingPanel", canvas, false);
        return canvas;
    }

    static void BuildListRoom()
    {
        Transform canvas = Canvas();
        Transform root = Node("ListRoom", canvas, false).transform;
        ListRoomController c = root.gameObject.AddComponent<ListRoomController>();
        c.canvasMain = canvas.gameObject.AddComponent<Canvas>();
        c.popupNoticePrefab = NoticePrefab();
        ListRoomLevelManager levels = c.listRoomLevelManager = root.gameObject.AddComponent<ListRoomLevelManager>();
        // Quick-play rows come from one prefab. Its three rank sprites and ten bet sprites are
        // blank images, so only the count of ten matters.
        GameObject item = levels.itemQuickBetPrefab = EngineHost.Prefab("ItemQuickPlay");
        ItemQuickPlayController q = item.AddComponent<ItemQuickPlayController>();
        q.txNumberUser = Add<Text>("Users", item.transform);
        q.moneyImgRoomBet = Add<Image>("Money", item.transform);
        q.spriteBet = Add<Image>("Rank", item.transform);
        q.btQuickPlay = Add<Button>("Play", item.transform);
        (q.juniorSprite, q.seniorSprite, q.millionairSprite) = (Blank(), Blank(), Blank());
        q.listSpriteBet.AddRange(Enumerable.Range(0, 10).Select(_ => Blank()));
        LrSilderController s = root.gameObject.AddComponent<LrSilderController>();
        // Three level lists, each with a "Content" child, and three segments. Index 0 is junior, 1
        // senior and 2 millionaire for both the level manager and the slider tabs.
        GameObject[] lists = Enumerable.Range(1, 3).Select(i => Node("ScrollRoomLevel" + i, root)).ToArray();
        GameObject[] segs = Enumerable.Range(1, 3).Select(i => Node("Segment" + i, root)).ToArray();
        foreach (GameObject list in lists)
        {
            Node("Content", list.transform);
        }
        (levels.scrollRoomLevel1, levels.scrollRoomLevel2, levels.scrollRoomLevel3) = (lists[0], lists[1], lists[2]);
        (s.jrList, s.srList, s.mrList, s.jrSegment, s.srSegment, s.mrSegment) = (lists[0], lists[1], lists[2], segs[0], segs[1], segs[2]);
        Btn("TabJunior", root, s.JuniorClick);
        Btn("TabSenior", root, s.SeniorClick);
        Btn("TabMillionaire", root, s.MillionairClick);

        CreateTableController create = Add<CreateTableController>("PanelCreateTable", root);
        create.aniController = create.gameObject.AddComponent<Animator>();
        create.listSpriteMoney.AddRange(Enumerable.Range(0, 10).Select(_ => Blank()));
        // Four musty items, each with a checkbox, a tick and a money image, and three player-count
        // items; every one is also given a Button.
        for (int i = 0; i < 4; i++)
        {
            MustyItemScript m = Add<MustyItemScript>("Musty" + i, create.transform);
            (m.imgCheckBox, m.imgTicSelect, m.imgMoneyMusty) = (Add<Image>("Check", m.transform), Add<Image>("Tic", m.transform), Add<Image>("Money", m.transform));
            m.bt_item = m.gameObject.AddComponent<Button>();
            create.listMusty.Add(m);
        }
        for (int i = 0; i < 3; i++)
        {
            ItemPlayNumScript n = Add<ItemPlayNumScript>("PlayNum" + i, create.transform);
            n.gameObject.AddComponent<Button>();
            n.imgTicSelect = Add<Image>("Tic", n.transform);
            create.listNumPlay.Add(n);
        }
        c.panelCreateTable = create.gameObject;
        Btn("ButtonShowCreate", root, create.onClickShowPopupCreate, c.GetPivotInfo);
        Btn("ButtonCreate", create.transform, create.onClickCreateTable);

        SearchTableController search = Add<SearchTableController>("PanelSearchTable", root);
        search.aniControll = search.gameObject.AddComponent<Animator>();
        // The table id is read from a plain Text rather than an InputField.
        search.inputFieldTableId = Add<Text>("InputTableId", search.transform);
        Btn("ButtonFind", search.transform, search.onClickSearchTable);
        c.panelSearchTable = search.gameObject;
        Btn("ButtonBack", root, c.OnBackClicked);
        root.gameObject.SetActive(true);
    }

    static void BuildTable()
    {
        // The table root is switched on at the end, after its game state, table info and invite
        // panel exist.
        Transform table = Node("Table", Canvas(), false).transform;
        table.gameObject.AddComponent<ShanGameState>();
        TableInfo(table, true);
        InviteController invite = Add<InviteController>("PanelInvite", table);
        invite.tranformContentListView = Node("Content", invite.transform).transform;
        GameObject row = invite.itemUserInvitePrefab = EngineHost.Prefab("ItemUserInvite");
        ItemUserInvite u = row.AddComponent<ItemUserInvite>();
        (u.txPlayer, u.txMoney, u.txVip) = (Add<Text>("Name", row.transform), Add<Text>("Money", row.transform), Add<Text>("Vip", row.transform));
        // The invite button is an Image that then gets a Button on the same GameObject.
        u.btInvite = Add<Image>("ButtonInvite", row.transform).gameObject.AddComponent<Button>();
        Btn("ButtonShowInvite", table, invite.onClickShowAddFriend);
        Btn("ButtonReload", invite.transform, invite.onClickReload);
        table.gameObject.SetActive(true);
    }

    /// <summary>
    /// Public so that other scene builders can add the same table-id and bet texts; showBet goes
    /// straight into isShowMoneyTrue.
    /// </summary>
    public static TableInfoController TableInfo(Transform parent, bool showBet)
    {
        GameObject go = Node("TableInfo", parent, false);
        TableInfoController info = go.AddComponent<TableInfoController>();
        (info.isShowMoneyTrue, info.txTableId, info.txTableAmount) = (showBet, Add<Text>("TextTableId", go.transform), Add<Text>("TextTableBet", go.transform));
        go.SetActive(true);
        return info;
    }

    public static BMScript Shop(Transform canvas)
    {
        GameObject shop = Node("PanelShop", canvas, false);
        BMScript bm = shop.AddComponent<BMScript>();
        // Both popup events are wired, so the shop's start and end handlers run through the
        // animation controller.
        PopopAnimController anim = shop.AddComponent<PopopAnimController>();
        anim.eventStartAnim.AddListener(bm.StartPopupAnim);
        anim.eventEndAnim.AddListener(bm.EndPopupAnim);
        bm.panelBMNormal = Node("PanelBMNormal", shop.transform, false);
        // The normal shop has both a channel list and an item list; the IAP-only panel gets just
        // the item list.
        Scroll(bm.panelBMNormal, "ScrollViewChannels", "ChannelsContentPanel");
        Scroll(bm.panelBMNormal, "ScrollViewBMItems", "ItemsContentPanel");
        bm.panelOnlyIAP = Node("PanelOnlyIAP", shop.transform, false);
        Scroll(bm.panelOnlyIAP, "ScrollViewBMItems", "ItemsContentPanel");
        bm.toggleGroupChanelItems = Add<CustomToggleGroup>("Channels", shop.transform);

        // Channel tabs come from a prefab with a Toggle; its logo and name children start switched
        // off.
        GameObject tab = bm.chanelItemPrefab = EngineHost.Prefab("ChanelItem");
        BMChanelItem t = tab.AddComponent<BMChanelItem>();
        t.toggleButton = tab.AddComponent<Toggle>();
        t.channelLogo = Add<Image>("Logo", tab.transform, false).gameObject;
        t.channelName = Add<Text>("Name", tab.transform, false).gameObject;

        GameObject item = bm.bmItemPrefab = EngineHost.Prefab("BMItem");
        BMItemScript i = item.AddComponent<BMItemScript>();
        // These item children are named but not stored in fields, so BMItemScript can reach them
        // only by these names.
        Add<Text>("TextPrice", item.transform);
        Add<TextMeshProUGUI>("TMP.TextChip", item.transform);
        Add<TextMeshProUGUI>("TMP.TextPromote", item.transform);
        Add<Image>("ImageChip", item.transform);
        Btn("ButtonBuy", item.transform, i.OnBuyButtonClicked);

        BMWVController wv = Add<BMWVController>("PanelWV", shop.transform, false);
        wv.buttonClose = Add<Button>("ButtonClose", wv.transform).gameObject;
        bm.panelWv = wv.gameObject;
        shop.SetActive(true);
        return bm;
    }

    static void Scroll(GameObject panel, string view, string content)
    {
        // Each scroll view gets an Animator and a named content child under it.
        ScrollRect s = Add<ScrollRect>(view, panel.transform);
        s.gameObject.AddComponent<Animator>();
        Node(content, s.transform);
    }
}
