// Job 23: loading, popups, the notice banner, popup and tab animations, channel tabs and scene changes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class CommonPartsTests : ClientTest
{
    /// <summary>
    /// Callbacks append here in the order they fire, so an assertion on the whole list also checks
    /// that order and that nothing fired twice.
    /// </summary>
    readonly List<string> log = new List<string>();

    /// <summary>
    /// Clicks a named child button of a popup by invoking its onClick, which is how the host
    /// clicks.
    /// </summary>
    static void Tap(Transform popup, string button) => popup.Find(button).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// True when the component's transform is its parent's last child, which in Unity's UI is drawn
    /// above its siblings; the tests use it to check that showing brings a panel to the front.
    /// </summary>
    static bool Last(Component c) => c.transform.parent.GetChild(c.transform.parent.childCount - 1) == c.transform;

    /// <summary>
    /// Showing happens 20 seconds in, so the timeout counts from showing. 29 seconds later, 49
    /// after the start, the panel is still up. 2 more seconds, 31 after showing, hide it and fire
    /// the timeout once. After a show and a hide, 31 seconds add no timeout, and with
    /// isRepeatForever set a shown panel outlasts 31 seconds.
    /// </summary>
    [Fact]
    public void LoadingScriptShowsHidesAndTimesOutOnceThirtySecondsAfterShowing()
    {
        Transform canvas = Node("Canvas").transform;
        LoadingScript loading = Add<LoadingScript>("Loading", canvas);
        loading.loadingPanel = Node("LoadingPanel", loading.transform, false);
        Node("Lobby", canvas);
        loading.eventLoadingTimeOut.AddListener(() => log.Add("timeout"));
        EngineHost.Run(20, 0.1f);
        LoadingScript.Instance.ShowLoading(true);
        Assert.True(loading.loadingPanel.activeSelf && Last(loading));
        EngineHost.Run(29, 0.1f);
        Assert.True(loading.loadingPanel.activeSelf);
        EngineHost.Run(2, 0.1f);
        Assert.Equal((false, 1), (loading.loadingPanel.activeSelf, log.Count));
        LoadingScript.Instance.ShowLoading(true);
        LoadingScript.Instance.ShowLoading(false);
        loading.isRepeatForever = true;
        EngineHost.Run(31, 0.1f);
        Assert.Equal((false, 1), (loading.loadingPanel.activeSelf, log.Count));
        LoadingScript.Instance.ShowLoading(true);
        EngineHost.Run(31, 0.1f);
        Assert.True(loading.loadingPanel.activeSelf);
    }

    /// <summary>
    /// A y of 10000 means hidden and a y of 0 means shown. The second ShowLoading, 20 seconds after
    /// the first, restarts the count. 29 seconds on, 49 after the first, nothing has fired. 1.1
    /// more seconds pass 30 and give one callback with the panel moved away. A show that is hidden
    /// after 10 seconds fires nothing in the next 31.
    /// </summary>
    [Fact]
    public void LoadingControllerShowsUntilHiddenOrItsTimeoutCallsBack()
    {
        Transform canvas = Node("Canvas").transform;
        LoadingController loading = Add<LoadingController>("Loading", canvas);
        Node("Lobby", canvas);
        loading.SetOnLoadingTimeout(() => log.Add("timeout"));
        EngineHost.Frame();
        Assert.Equal(10000f, loading.transform.localPosition.y);
        loading.ShowLoading(true);
        Assert.True(loading.transform.localPosition.y == 0 && Last(loading));
        EngineHost.Run(20, 0.1f);
        loading.ShowLoading(true);
        EngineHost.Run(29, 0.1f);
        Assert.Equal((0f, 0), (loading.transform.localPosition.y, log.Count));
        EngineHost.Run(1.1f, 0.1f);
        Assert.Equal((10000f, 1), (loading.transform.localPosition.y, log.Count));
        loading.ShowLoading(true);
        EngineHost.Run(10, 0.1f);
        loading.ShowLoading(false);
        EngineHost.Run(31, 0.1f);
        Assert.Equal((10000f, 1), (loading.transform.localPosition.y, log.Count));
    }

    /// <summary>
    /// A notice with a null callback must close on OK without failing, so "ok" is logged once. Each
    /// common popup answer is logged by its enum name, and once both are answered the popup
    /// container has no children left.
    /// </summary>
    [Fact]
    public void PopupsShowTheirTextsCallBackAndCloseAndSceneLoaderChangesScene()
    {
        PopupManager popups = Popups(Node("Canvas").transform);
        popups.ShowNoticePopup("Notice", "Hello", () => log.Add("ok"));
        Transform notice = popups.transform.Find("PopupNotice(Clone)");
        Assert.Equal(("Notice", "Hello"), (notice.Find("Title").GetComponent<Text>().text, notice.Find("Message").GetComponent<Text>().text));
        Tap(notice, "ButtonOK");
        popups.ShowNoticePopup("Notice", "Again", null);
        Tap(popups.transform.Find("PopupNotice(Clone)"), "ButtonOK");
        popups.ShowCommonPopup("Chips", "Buy?", e => log.Add(e.ToString()), "Free", "Buy");
        Transform common = popups.transform.Find("PopupCommon(Clone)");
        Assert.Equal(("Free", "Buy"), (common.Find("ButtonNegative").Find("Label").GetComponent<Text>().text, common.Find("ButtonPositive").Find("Label").GetComponent<Text>().text));
        Tap(common, "ButtonPositive");
        EngineHost.Frame();
        popups.ShowCommonPopup("Chips", "Buy?", e => log.Add(e.ToString()));
        Tap(popups.transform.Find("PopupCommon(Clone)"), "ButtonNegative");
        EngineHost.Frame();
        Assert.Equal(new[] { "ok", "POSITIVE", "NEGATIVE" }, log);
        Assert.Equal(0, popups.transform.childCount);

        // Loading the registered NextScene must drop the current scene's Canvas and build
        // NextRoot.
        EngineHost.RegisterScene("NextScene", () => Node("NextRoot"));
        SceneLoader.LoadScene("NextScene");
        Assert.Equal(("NextScene", null, true), (ActiveScene, EngineHost.Find("Canvas"), EngineHost.Find("NextRoot") != null));
    }

    /// <summary>
    /// At 1.9 seconds after showHidePanel isShow is still true, and at 2.1 it is false. A second
    /// call one second after a show turns isShow off at once, and the two seconds that follow leave
    /// it off.
    /// </summary>
    [Fact]
    public void NoticeBannerHidesItselfAfterTwoSecondsOrOnASecondTap()
    {
        GameObject panel = Node("Notice", null, false);
        PanelNotice notice = panel.AddComponent<PanelNotice>();
        (notice.panel, notice.message, notice.animaControll) = (panel, Add<Text>("Message", panel.transform), panel.AddComponent<Animator>());
        // The panel is activated only after the fields are set, so whatever the component does
        // when its object becomes active already sees them.
        panel.SetActive(true);
        notice.Notice = "Welcome";
        notice.showHidePanel();
        EngineHost.Run(1.9f);
        Assert.Equal(("Welcome", true), (notice.message.text, notice.animaControll.GetBool("isShow")));
        EngineHost.Run(0.2f);
        Assert.False(notice.animaControll.GetBool("isShow"));
        notice.showHidePanel();
        EngineHost.Run(1);
        notice.showHidePanel();
        Assert.False(notice.animaControll.GetBool("isShow"));
        EngineHost.Run(2);
        Assert.False(notice.animaControll.GetBool("isShow"));
    }

    /// <summary>
    /// Logs the tag followed by the two integers, so "popStart01" is eventStartAnim raised with 0
    /// and then 1.
    /// </summary>
    void Log(UnityEventIntInt e, string who) => e.AddListener((anim, state) => log.Add(who + anim + state));

    /// <summary>
    /// Animations are not played: the test calls the On...Anim methods by hand, as animation events
    /// would. The eight log entries match the eight such calls one for one, in order, so showing,
    /// hiding and switching tabs raise none of the logged events themselves.
    /// </summary>
    [Fact]
    public void FreechipPopupAnimatesAndItsChannelTabsSwitchTheirPanels()
    {
        Transform canvas = Node("Canvas").transform;
        GameObject root = Node("Freechip", canvas, false);
        Node("Lobby", canvas);
        PopopAnimController popup = root.AddComponent<PopopAnimController>();
        FreechipScript freechip = root.AddComponent<FreechipScript>();
        popup.eventStartAnim.AddListener(freechip.StartPopupAnim);
        popup.eventEndAnim.AddListener(freechip.EndPopupAnim);
        Log(popup.eventStartAnim, "popStart");
        Log(popup.eventEndAnim, "popEnd");
        ScrollRect scroll = Add<ScrollRect>("ScrollviewChannels", root.transform);
        Animator scrollAnim = scroll.gameObject.AddComponent<Animator>();
        CustomToggleGroup group = Add<CustomToggleGroup>("ContentPanelChannels", scroll.transform);
        Sprite on = Blank(), off = Blank();
        var tabs = new[] { FreechipScript.FreechipChannel.DailyLogin, FreechipScript.FreechipChannel.Hourly }.Select(channel =>
        {
            Toggle toggle = Add<Toggle>(channel.ToString(), group.transform);
            FreechipChannelItem item = toggle.gameObject.AddComponent<FreechipChannelItem>();
            (item.toggleButton, item.chanel, item.OnTextSprt, item.OffTextSprt) = (toggle, channel, on, off);
            item.imgName = Add<Image>("ImgName", toggle.transform).gameObject;
            toggle.isOn = channel == FreechipScript.FreechipChannel.DailyLogin;
            item.SetToggleGroup(group);
            return item;
        }).ToArray();
        FreechipContentAnim[] panels = { Add<FreechipContentAnim>("PanelDailyLogin", root.transform), Add<FreechipContentAnim>("PanelHourly", root.transform) };
        Log(panels[0].eventStartAnim, "dailyStart");
        Log(panels[0].eventEndAnim, "dailyEnd");
        root.SetActive(true);
        EngineHost.Frame();
        Toggle changed = null;
        group.OnChange += t => changed = t;
        // Reads the State integer of the component's Animator; the assertions expect 1 once shown,
        // 2 while hiding and 0 when hidden.
        int State(Component c) => c.GetComponent<Animator>().GetInteger("State");

        freechip.ShowFreechipPanel();
        Assert.True(State(popup) == 1 && Last(popup));
        popup.OnStartShowAnim();
        popup.OnEndShowAnim();
        // When the popup's show ends, the selected tab's panel and the channel list are showing
        // (State 1) and the other panel is not. The list is also scrolled to the top, a vertical
        // normalized position of 1.
        Assert.Equal((1, 1, 0, 1f), (State(panels[0]), State(scrollAnim), State(panels[1]), scroll.verticalNormalizedPosition));
        tabs[1].toggleButton.isOn = true;
        // Switching tabs starts hiding the old panel (2) and showing the new one (1). It also
        // reports the new toggle through OnChange and swaps the two name sprites.
        Assert.Equal((2, 1, tabs[1].toggleButton), (State(panels[0]), State(panels[1]), changed));
        Assert.Equal((off, on), (tabs[0].imgName.GetComponent<Image>().sprite, tabs[1].imgName.GetComponent<Image>().sprite));
        panels[0].OnStartHideAnim();
        panels[0].OnEndHideAnim();
        panels[0].OnStartShowAnim();
        panels[0].OnEndShowAnim();
        freechip.HideFreechipPanel();
        Assert.Equal(2, State(popup));
        popup.OnStartHideAnim();
        popup.OnEndHideAnim();
        Assert.Equal(0, State(popup));
        Assert.Equal(new[] { "popStart01", "popEnd11", "dailyStart12", "dailyEnd00", "dailyStart00", "dailyEnd10", "popStart12", "popEnd00" }, log);
    }

    [Fact]
    public void ShopChannelTabsCallBackWithTheirIdAndRestyle()
    {
        CustomToggleGroup group = Add<CustomToggleGroup>("ChannelsContentPanel", Node("Shop").transform);
        GameObject prefab = EngineHost.Prefab("ChanelItem");
        BMChanelItem template = prefab.AddComponent<BMChanelItem>();
        template.toggleButton = prefab.AddComponent<Toggle>();
        template.channelLogo = Add<Image>("Logo", prefab.transform, false).gameObject;
        template.channelName = Add<Text>("Name", prefab.transform, false).gameObject;
        BMChanelItem[] items = new[] { 1, 2 }.Select(id =>
        {
            // The template's fields point at the prefab's own parts; as with Unity's Instantiate,
            // each copy is expected to point at its own toggle, logo and name.
            BMChanelItem item = Object.Instantiate(prefab).GetComponent<BMChanelItem>();
            item.SetToggleGroup(group);
            item.InitChanelItem(new BomMauChanelInfo { ChanelId = id, DisplayName = "Channel " + id });
            item.SetOnValueChangeCallback((chanel, name, isOn) => log.Add(chanel + name + isOn));
            item.transform.SetParent(group.transform, false);
            return item;
        }).ToArray();
        Text Name(int i) => items[i].channelName.GetComponent<Text>();
        Assert.Equal(("Channel 2", true), (Name(1).text, Name(1).gameObject.activeSelf));
        EngineHost.Frame();
        items[0].SetIsOn(true);
        items[1].SetIsOn(true);
        items[1].SetIsOn(true);
        // Turning the second item on reports the first turning off before itself, as the stub
        // Toggle turns a group's other toggles off before firing its own event; the repeated call
        // on an item already on adds nothing.
        Assert.Equal(new[] { "1True", "1False", "2True" }, log);
        // An item that is off keeps a white name, while the selected one gets the color 116, 47,
        // 17 and hides its logo.
        Assert.Equal((Color.white, (Color)new Color32(116, 47, 17, 255), false), (Name(0).color, Name(1).color, items[1].channelLogo.activeSelf));
    }
}
