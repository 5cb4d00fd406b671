// Jobs 3 to 12: preload, lobby, money bar, bottom bar, profile, settings and logout, mail, daily gift, hourly chips, gift code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Net;
using System.Net.Sockets;
using GameServer;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static LobbyPanels;

public class LobbyTests : ClientTest
{
    /// <summary>
    /// Login name of the player this test signed in as, set by Open or ToLobby and used by Me.
    /// </summary>
    string me;

    public LobbyTests()
    {
        // Table and list-room scenes are registered as bare nodes, so lobby tests can only check
        // that the client switched scene, not anything inside those scenes.
        EngineHost.RegisterScene(LocalDataManager.SCENE_GAME_SHANKOEMEE, () => Scenes.Node("Table"));
        EngineHost.RegisterScene(LocalDataManager.SCENE_LIST_ROOM, () => Scenes.Node("ListRoom"));
    }

    /// <summary>
    /// Server-side state of the signed-in player, looked up again on every access. Profile below is
    /// the client's own copy.
    /// </summary>
    PlayerState Me => Server.FindPlayer(me);

    static UserProfileEntity Profile => LocalDataManager.Instance.UserProfile;

    static LobbyController Lobby => EngineHost.Find("Lobby").GetComponent<LobbyController>();

    /// <summary>
    /// Null when no notice popup exists. Tests use this both to wait for a notice and to assert
    /// that none appeared.
    /// </summary>
    static GameObject Notice => EngineHost.Find("PopupNotice(Clone)");

    static string Message(GameObject popup) => popup.transform.Find("Message").GetComponent<Text>().text;

    /// <summary>
    /// With inside given, only that popup's child path is searched, so ButtonOK on a notice can't
    /// hit a same-named button elsewhere. onClick.Invoke calls the listeners directly, whether the
    /// button is interactable or not.
    /// </summary>
    static void Tap(string name, GameObject inside = null) =>
        (inside == null ? EngineHost.Find(name) : inside.transform.Find(name).gameObject).GetComponent<Button>().onClick.Invoke();

    // A panel hidden and shown again, as a popup may be.
    static void Reenable(GameObject panel)
    {
        // Unity calls OnDisable and then OnEnable on the object's enabled scripts, so a panel
        // re-runs what it does on being shown.
        panel.SetActive(false);
        panel.SetActive(true);
    }

    /// <summary>
    /// arrange edits the server-side player after login but before the panels are built, so the
    /// panel scripts start against the arranged state. One frame then runs before the panels are
    /// returned.
    /// </summary>
    LobbyPanels Open(string login = "", Action<PlayerState> arrange = null)
    {
        me = ToLobby(login);
        arrange?.Invoke(Me);
        LobbyPanels panels = new LobbyPanels();
        EngineHost.Frame();
        return panels;
    }

    [Theory]
    [InlineData(-1, true)]
    [InlineData(0, false)]
    public void PreloadMovesTheBarThroughEveryStepIntoTheLobby(int music, bool sound)
    {
        // A music value of -1 leaves the preference unset. The client then ends with sound on and
        // KEY_MUSIC 1; a stored 0 keeps sound off and 0.
        if (music >= 0)
        {
            PlayerPrefs.SetInt(ConstantData.KEY_MUSIC, music);
        }
        StartClient();
        Slider bar = null;
        List<float> seen = new List<float>();
        Assert.True(Until(() =>
        {
            bar = bar ?? EngineHost.Find("LoadingBar")?.GetComponent<Slider>();
            // A value is recorded only when it differs from the last one, so seen holds distinct
            // steps. It must read exactly 0, 20, 40, 60, 80, 100 by the time the lobby is active.
            if (bar is not null && (seen.Count == 0 || seen[^1] != bar.value))
            {
                seen.Add(bar.value);
            }
            return ActiveScene == LocalDataManager.SCENE_LOBBY;
        }));
        Assert.Equal(new float[] { 0, 20, 40, 60, 80, 100 }, seen);
        Assert.Equal((sound, sound ? 1 : 0), (LocalDataManager.Instance.HasSound, PlayerPrefs.GetInt(ConstantData.KEY_MUSIC)));
        Assert.True(IAPManager.Instance.IsInitialized());
        // The store controller is a private static field, read by reflection to check that product
        // chips_pack_1 became purchasable.
        Assert.True(((IStoreController)typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).products.WithID("chips_pack_1").availableToPurchase);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PreloadWithoutTheWebConfigOrAGameListShowsTheConnectionNotice(bool noWeb)
    {
        if (noWeb)
        {
            // Binding to port 0 gets a free port from the OS; stopping the listener straight away
            // leaves CLIENT_WEB_BASE pointing at a port with nothing listening.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            Environment.SetEnvironmentVariable("CLIENT_WEB_BASE", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
        }
        else
        {
            // In the other case the web config loads but lists no games; both cases must leave the
            // client in preload with the same notice.
            ServerConfig["games"] = new JsonArray();
        }
        StartClient();
        Assert.True(Until(() => Notice != null));
        Assert.Equal(LocalDataManager.SCENE_PRELOAD, ActiveScene);
        Assert.Equal(("Notice", "Cannot connect to the server. Please try again later."),
            (Notice.transform.Find("Title").GetComponent<Text>().text, Message(Notice)));
    }

    [Fact]
    public void LobbyListsTheRichShowsThePromotionOnceAndOpensTheTableList()
    {
        ToLobby();
        Assert.True(Until(() => EngineHost.Find("PanelKM").activeSelf));
        // The promotion image must have arrived with a texture 1 pixel wide.
        Assert.Equal(1, EngineHost.Find("PanelContentKM").GetComponent<Image>().sprite.texture.width);
        Transform rows = EngineHost.Find("ContentPanelTopRich").transform;
        Assert.Equal(7, rows.childCount);
        TopRichItemScript first = rows.GetChild(0).GetComponent<TopRichItemScript>();
        // The first of seven rows is the richest player, and the name and money are formatted with
        // the abbreviating formatter.
        Assert.Equal(("Aung Aung", TextUtils.FormatMoneyWithAbbreviateNumber(25000000L)), (first.textName.text, first.textMoney.text));
        Assert.Same(CommonData.Instance.avatarSprites[3], first.avatarScript.GetComponent<Image>().sprite);

        // Loading the lobby a second time must not show the promotion again. The test waits for
        // the image to load, runs one more frame, and only then checks that PanelKM is off.
        EngineHost.LoadScene(LocalDataManager.SCENE_LOBBY);
        Assert.True(Until(() => EngineHost.Find("PanelContentKM").GetComponent<Image>().sprite != null));
        EngineHost.Frame();
        Assert.False(EngineHost.Find("PanelKM").activeSelf);
        Lobby.OnSelectTableClicked();
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LIST_ROOM));
    }

    [Fact]
    public void PlayNowSeatsThePlayerAtATable()
    {
        me = ToLobby();
        Lobby.OnPlayNowClicked();
        Assert.True(EngineHost.Find("LoadingPanel").activeSelf);
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_GAME_SHANKOEMEE));
        Assert.NotEqual(1, Me.RoomId);
    }

    [Theory]
    [InlineData(false, "PopupNotice(Clone)", "ButtonOK", "PanelFreechip")]
    [InlineData(true, "PopupCommon(Clone)", "ButtonPositive", "PanelBM")]
    public void PlayNowWithoutEnoughChipsOffersMoreChips(bool shop, string popup, string button, string opens)
    {
        // The flag is set before Open logs the player in. false expects the notice whose OK opens
        // free chips; true expects the common popup whose positive button opens the shop.
        Server.FindPlayer("poorpyae").IsMau = shop;
        Open("poorpyae");
        Lobby.OnPlayNowClicked();
        Assert.True(Until(() => EngineHost.Find(popup) != null));
        Assert.StartsWith("You need at least", Message(EngineHost.Find(popup)));
        // The loading panel must stay hidden when play is refused.
        Assert.False(EngineHost.Find("LoadingPanel").activeSelf);
        Tap(button, EngineHost.Find(popup));
        Assert.Equal(1, State(EngineHost.Find(opens).transform));
    }

    [Fact]
    public void MoneyBarCountsUpToTheNewBalance()
    {
        ToLobby();
        TextMeshProUGUI text = EngineHost.Find("TextCurrentChip").GetComponent<TextMeshProUGUI>();
        Assert.Equal(TextUtils.FormatChips(50000), text.text);
        // The money bar is re-shown before the hourly claim adds 2000, so the text must climb from
        // 50000 to 52000.
        Reenable(EngineHost.Find("MoneyBar"));
        ServerConnection.Instance.ReceiveHourlyFreechip();
        List<string> seen = new List<string>();
        Assert.True(Until(() =>
        {
            seen.Add(text.text);
            return text.text == TextUtils.FormatChips(52000);
        }));
        // Seeing 51000 on the way shows the bar counts up rather than jumping straight to the new
        // balance.
        Assert.Contains(TextUtils.FormatChips(51000), seen);
    }

    [Fact]
    public void BottomBarOpensThePanelsAndTheMailBadgeFollowsTheInbox()
    {
        LobbyPanels p = Open();
        foreach ((string button, Component panel) in new (string, Component)[] { ("ButtonShowProfile", p.Profile), ("ButtonMail", p.Mail),
            ("ButtonSetting", p.Setting), ("ButtonShop", p.Shop) })
        {
            Tap(button);
            Assert.Equal(1, State(panel));
        }
        // The badge must appear while the inbox holds mail, and go away once the bar is re-shown
        // and the first mail's chips are taken.
        GameObject badge = EngineHost.Find("NotificationIconMail");
        Assert.True(Until(() => badge.activeSelf));
        Reenable(EngineHost.Find("BottomBar"));
        ServerConnection.Instance.SendGetSafe(Me.Inbox[0].SafeId);
        Assert.True(Until(() => !badge.activeSelf));
    }

    [Fact]
    public void ProfileSavesTheAvatarRefusesATakenNameAndSetsTheSound()
    {
        LobbyPanels p = Open();
        Tap("ButtonShowProfile");
        Assert.Equal((Me.Id.ToString(), Me.FullName), (p.Profile.pfUserIDTxt.GetComponent<Text>().text, p.Profile.pfUserNameTxt.GetComponent<Text>().text));
        Transform avatars = p.Profile.pfListAvtItemContent.transform;
        // Ten avatar rows are expected. Row 3 is then picked and saved, and the top-bar sprite and
        // the server's AvatarType must both become 3.
        Assert.Equal(10, avatars.childCount);
        Reenable(p.Profile.gameObject);
        avatars.GetChild(3).GetComponent<Button>().onClick.Invoke();
        p.SetAvatar.onClick.Invoke();
        Assert.True(Until(() => p.AvatarTop.sprite == CommonData.Instance.avatarSprites[3]));
        Assert.Equal(3, Me.AvatarType);

        p.RenameButton.onClick.Invoke();
        Assert.Equal(1, State(p.Rename));
        // "Aung Aung" is already used by the top rich player, so the rename must be refused with a
        // notice naming it.
        p.Profile.rnUserRenameIp.text = "Aung Aung";
        p.RenameOk.onClick.Invoke();
        Assert.True(Until(() => Notice != null));
        Assert.Equal("The name Aung Aung is already taken", Message(Notice));
        Tap("ButtonOK", Notice);
        // An empty name is submitted as well, and Notice must still be null after the later rename
        // to "Ko Ko". So the empty entry is expected to raise no notice.
        p.Profile.rnUserRenameIp.text = "";
        p.RenameOk.onClick.Invoke();
        p.Profile.rnUserRenameIp.text = "Ko Ko";
        p.RenameOk.onClick.Invoke();
        Assert.True(Until(() => p.Profile.pfUserNameTxt.GetComponent<Text>().text == "Ko Ko"));
        Assert.Null(Notice);
        // After a successful rename the rename button is hidden and the rename panel has State 2.
        Assert.Equal(("Ko Ko", false, 2), (p.Profile.pfUserNameTxt.GetComponent<Text>().text, p.RenameButton.gameObject.activeSelf, State(p.Rename)));

        p.ProfileSound.isOn = false;
        Assert.Equal((false, 0), (LocalDataManager.Instance.HasSound, PlayerPrefs.GetInt(ConstantData.KEY_MUSIC)));
    }

    [Fact]
    public void SettingsSwitchTheSoundAndLogOut()
    {
        LobbyPanels p = Open();
        Tap("ButtonSetting");
        // The start-animation hook is fired by hand so that SettingScript reads the current sound
        // setting into the switch, which gives State 1 while sound is on.
        p.Setting.GetComponent<PopopAnimController>().OnStartShowAnim();
        Animator sound = p.SoundSwitch.GetComponent<Animator>();
        Assert.Equal(1, sound.GetInteger("State"));
        // Two back-to-back clicks change the sound only once: it ends off with State 2. After the
        // host runs 0.25 more, the next click turns it on again.
        p.SoundSwitch.onClick.Invoke();
        p.SoundSwitch.onClick.Invoke();
        Assert.Equal((false, 0, 2), (LocalDataManager.Instance.HasSound, PlayerPrefs.GetInt(ConstantData.KEY_MUSIC), sound.GetInteger("State")));
        EngineHost.Run(0.25f);
        p.SoundSwitch.onClick.Invoke();
        Assert.Equal((true, 1, 1), (LocalDataManager.Instance.HasSound, PlayerPrefs.GetInt(ConstantData.KEY_MUSIC), sound.GetInteger("State")));

        // The stored session must be sent to the logout endpoint, and the name and session
        // preferences must both be cleared.
        PlayerPrefs.SetString(ConstantData.KEY_LOGIN_SESSION, "s3ss10n");
        p.Logout.onClick.Invoke();
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOGIN));
        Assert.Contains(Server.WebRequests, r => r.StartsWith("GET /logout/?session=s3ss10n&timecurrent="));
        Assert.Equal(("", ""), (PlayerPrefs.GetString(ConstantData.KEY_LOGIN_NAME), PlayerPrefs.GetString(ConstantData.KEY_LOGIN_SESSION)));
        Assert.False(Me.Online);
        // After the login scene the client comes back to the lobby on its own. The profile name
        // must match the server player whose login name has since been stored again.
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOBBY));
        Assert.Equal(Server.FindPlayer(PlayerPrefs.GetString(ConstantData.KEY_LOGIN_NAME)).FullName, LocalDataManager.Instance.UserProfile.fullName);
    }

    [Fact]
    public void MailListsSelectsAndTakesTheChips()
    {
        // The arranged mail joins one mail already in the inbox, so two rows are expected. The
        // arranged mail is listed and shown first, with its receive button visible.
        LobbyPanels p = Open("", x => x.Inbox.Add(new Mail { SafeId = 901, FromUser = "Mya Mya", Money = 7000, Note = "For you", Time = new DateTime(2024, 5, 1, 9, 30, 0) }));
        Tap("ButtonMail");
        Transform rows = p.Mail.transformListMail;
        Assert.True(Until(() => rows.childCount == 2));
        Assert.Equal(("Mya Mya", "2024-05-01 09:30", "For you", true),
            (p.Mail.fromUserDetail.text, p.Mail.timeDetail.text, p.Mail.mailContentDetail.text, p.MailReceive.gameObject.activeSelf));
        // Selecting the second row, a system mail, hides the receive button and moves the
        // selection mark from row 0 to row 1.
        rows.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(("System", false, false, true), (p.Mail.fromUserDetail.text, p.MailReceive.gameObject.activeSelf,
            rows.GetChild(0).GetComponent<MailItemScript>().selectedMark.activeSelf, rows.GetChild(1).GetComponent<MailItemScript>().selectedMark.activeSelf));
        rows.GetChild(0).GetComponent<Button>().onClick.Invoke();
        p.MailReceive.onClick.Invoke();
        // Taking the arranged 7000 removes its row and raises the balance from 50000 to 57000; the
        // remaining system mail is then shown.
        Assert.True(Until(() => rows.childCount == 1 && Profile.money == 57000));
        Assert.Equal("System", p.Mail.fromUserDetail.text);

        // An empty inbox, once the panel is re-shown and opened again, leaves no rows, an empty
        // sender and no receive button.
        Me.Inbox.Clear();
        Reenable(p.Mail.gameObject);
        Tap("ButtonMail");
        Assert.True(Until(() => rows.childCount == 0));
        Assert.Equal(("", false), (p.Mail.fromUserDetail.text, p.MailReceive.gameObject.activeSelf));
    }

    [Fact]
    public void DailyGiftShowsTheWeekAndTakesTodaysChips()
    {
        LobbyPanels p = Open("", x =>
        {
            // Day 3 with the last claim made yesterday means days 0 to 2 are ticked and index 3 is
            // highlighted as today.
            x.DailyDay = 3;
            x.LastDailyDate = DateTime.Today.AddDays(-1);
        });
        p.Freechip.ShowFreechipPanel();
        p.Freechip.GetComponent<PopopAnimController>().OnEndShowAnim();
        Assert.Equal((1, 1), (State(p.Freechip), State(p.Daily)));
        List<DailyLoginItemScript> days = p.Daily.dailyItemList.ConvertAll(t => t.GetComponent<DailyLoginItemScript>());
        Assert.True(Until(() => days[6].textDay.text != ""));
        Assert.Equal(("Day 7", TextUtils.FormatMoney(20000)), (days[6].textDay.text, days[6].textChip.text));
        Assert.Equal(new[] { true, true, true, false, false, false, false }, days.Select(d => d.imageChecked.activeSelf));
        Assert.Equal(new[] { false, false, false, true, false, false, false }, days.Select(d => d.highlight.activeSelf));
        Reenable(p.Daily.gameObject);
        p.DailyReceive.onClick.Invoke();
        // Claiming hides the button and adds 5000 (50000 to 55000); it also ticks day 3 and spawns
        // a clone of the chip-fall prefab.
        Assert.True(Until(() => !p.DailyReceive.gameObject.activeSelf && Profile.money == 55000));
        Assert.True(days[3].imageChecked.activeSelf);
        Assert.NotNull(EngineHost.Find("ChipFall(Clone)"));

        p.Tabs[1].isOn = true;
        Assert.Equal((2, 1), (State(p.Daily), State(p.Hourly)));
    }

    [Fact]
    public void HourlyChipsCountDownThenTakeTheChips()
    {
        // A claim time 2.5 seconds ahead makes the countdown pass 00:00:01 while the button is
        // disabled, then reach 00:00:00 once it enables.
        LobbyPanels p = Open("", x => x.NextHourly = DateTime.Now.AddSeconds(2.5));
        Text clock = p.Hourly.textCountDown.GetComponent<Text>();
        Assert.True(Until(() => clock.text == "00:00:01"));
        Assert.False(p.HourlyReceive.interactable);
        Assert.True(Until(() => p.HourlyReceive.interactable && DateTime.Now > Me.NextHourly));
        Assert.Equal("00:00:00", clock.text);
        Reenable(p.Hourly.gameObject);
        p.HourlyReceive.onClick.Invoke();
        // After the claim the countdown restarts near an hour and the button is disabled again;
        // the balance goes from 50000 to 52000.
        Assert.True(Until(() => clock.text == "00:59:59"));
        Assert.Equal((52000d, false), (Profile.money, p.HourlyReceive.interactable));
    }

    [Fact]
    public void GiftCodeSendsChipsToTheInboxAndAnUnknownCodeChangesNothing()
    {
        LobbyPanels p = Open();
        p.Giftcode.inputField.text = "nope";
        p.GiftSubmit.onClick.Invoke();
        // The unknown code gets half a second of running time. Afterwards the input keeps its
        // text, the inbox still holds one mail and no notice has appeared.
        EngineHost.Run(0.5f, pace: 1f);
        Assert.Equal(("nope", 1), (p.Giftcode.inputField.text, Me.Inbox.Count));
        Assert.Null(Notice);

        Reenable(p.Giftcode.gameObject);
        // The code is surrounded by spaces and must still be accepted. A second mail of 10000
        // arrives, the notice appears and the input is cleared.
        p.Giftcode.inputField.text = " welcome ";
        p.GiftSubmit.onClick.Invoke();
        Assert.True(Until(() => Notice != null && Profile.inboxNumber == 2));
        Assert.Equal(("Money has sent to your inbox", ""), (Message(Notice), p.Giftcode.inputField.text));
        Assert.Equal(10000, Me.Inbox[1].Money);
    }
}
