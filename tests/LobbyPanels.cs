// The lobby's panels (profile, rename, settings, mail, free chips with its tabs, shop), built like example/Scenes.cs into the running LobbyScene.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Scenes;

public class LobbyPanels
{
    public ProfileScript Profile;
    public RenameScript Rename;
    public SettingScript Setting;
    public MailScript Mail;
    public FreechipScript Freechip;
    public DailyLoginScript Daily;
    public FreechipHourlyScript Hourly;
    public GiftcodeScript Giftcode;
    public BMScript Shop;
    public Button SetAvatar, RenameButton, RenameOk, SoundSwitch, Logout, MailReceive, DailyReceive, HourlyReceive, GiftSubmit;
    public Toggle ProfileSound;
    public Toggle[] Tabs = new Toggle[3];
    public Image AvatarTop;
    public TextMeshProUGUI NameTop;

    /// <summary>
    /// Reads the "State" integer from the Animator on the component's GameObject. The tests expect
    /// 1 once a panel has been opened and 2 once it has been left, for example Daily after Hourly's
    /// tab is switched on. It requires an Animator on that object and has no fallback when there
    /// isn't one.
    /// </summary>
    public static int State(Component c) => c.GetComponent<Animator>().GetInteger("State");

    /// <summary>
    /// Creates the named button under parent and attaches one click listener, so a test can call
    /// onClick.Invoke() and reach the handler without any input.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction click)
    {
        Button b = Add<Button>(name, parent);
        b.onClick.AddListener(click);
        return b;
    }

    /// <summary>
    /// Every popup panel gets a PopopAnimController beside its script. The Setting, Freechip and
    /// shop builders later fetch it with GetComponent and attach their start or end handlers to it.
    /// </summary>
    static T Panel<T>(string name, Transform parent) where T : MonoBehaviour
    {
        T panel = Add<T>(name, parent);
        panel.gameObject.AddComponent<PopopAnimController>();
        return panel;
    }

    /// <summary>
    /// Freechip's three tab contents (daily, hourly, gift code) get FreechipContentAnim instead of
    /// the popup controller; their State values change when the tabs change.
    /// </summary>
    static T Content<T>(string name, Transform parent) where T : MonoBehaviour
    {
        T panel = Add<T>(name, parent);
        panel.gameObject.AddComponent<FreechipContentAnim>();
        return panel;
    }

    /// <summary>
    /// An Image that also carries ZhipaiAvatarScript; it is used both inside the profile and for
    /// the top-bar avatar.
    /// </summary>
    static Image Avatar(string name, Transform parent)
    {
        Image image = Add<Image>(name, parent);
        image.gameObject.AddComponent<ZhipaiAvatarScript>();
        return image;
    }

    public LobbyPanels()
    {
        // A GameObject named "Canvas" must already exist, so the lobby scene has to be loaded
        // before this constructor runs; LobbyTests.Open calls ToLobby first for that reason.
        Transform canvas = EngineHost.Find("Canvas").transform;
        // The panels hang off one "Panels" node, which is switched on only at the end of the
        // constructor, after every field below is assigned.
        GameObject root = Node("Panels", canvas, false);
        Transform r = root.transform;

        Profile = Panel<ProfileScript>("PanelProfile", r);
        Transform p = Profile.transform;
        Profile.pfUserIDTxt = Add<Text>("UserId", p).gameObject;
        Profile.pfUserVipTxt = Add<Text>("Vip", p).gameObject;
        Profile.pfUserNameTxt = Add<Text>("Name", p).gameObject;
        Profile.pfUserMoneyTxt = Add<TextMeshProUGUI>("Money", p);
        Profile.pfAvtPn = Avatar("Avatar", p).gameObject;
        Profile.pfListAvtItemContent = Node("AvatarList", p);
        // The avatar row is built once on a prefab object with its button, script, image and
        // highlight. The profile script receives the prefab, not the rows; the test later finds 10
        // children under AvatarList.
        GameObject item = EngineHost.Prefab("AvatarItem");
        item.AddComponent<Button>();
        ZhipaiAvatarItemScript avatarItem = item.AddComponent<ZhipaiAvatarItemScript>();
        avatarItem.pfAvtItemImg = Add<Image>("Image", item.transform);
        avatarItem.pfAvtItemHightLight = Add<Image>("Highlight", item.transform, false);
        Profile.pfAvtItemPrefab = item;
        SetAvatar = Btn("ButtonSet", p, Profile.OnClickSetAvtBtn);
        RenameButton = Btn("ButtonRename", p, Profile.OnClickRenameBtn);
        Profile.pfRenameBtn = RenameButton.gameObject;
        Rename = Panel<RenameScript>("PanelRename", r);
        // Rename and Profile reference each other. Profile holds the rename panel's GameObject and
        // also the rename input field, which sits on the rename panel but is read through Profile.
        Rename.profileScript = Profile;
        Profile.renameScript = Rename.gameObject;
        Profile.rnUserRenameIp = Add<InputField>("InputName", Rename.transform);
        RenameOk = Btn("ButtonOK", Rename.transform, Rename.OnClickOkBtn);
        Profile.popupNotice = NoticePrefab();
        Profile.canvasMain = canvas.gameObject;
        // isOn is set before the listener is added. Unity's Toggle fires onValueChanged when isOn
        // changes, so this order keeps the initial value from reaching OnToggleSoundChange. The
        // test later sets it to false to drive the handler.
        ProfileSound = Add<Toggle>("ToggleSound", p);
        ProfileSound.isOn = true;
        ProfileSound.onValueChanged.AddListener(Profile.OnToggleSoundChange);
        // The top-bar avatar and name sit under the panels root rather than inside the profile
        // panel. The avatar test waits for AvatarTop's sprite to change after a save.
        Profile.avatarTop = (AvatarTop = Avatar("AvatarTop", r)).gameObject;
        Profile.usernameTop = NameTop = Add<TextMeshProUGUI>("NameTop", r);

        Setting = Panel<SettingScript>("PanelSetting", r);
        SoundSwitch = Btn("SoundSwitch", Setting.transform, Setting.OnSoundSwitchClicked);
        Setting.soundSwitch = SoundSwitch.gameObject;
        // The sound switch needs its own Animator because the settings test reads its "State"
        // integer (1 for on, 2 for off in that test).
        Setting.soundSwitch.AddComponent<Animator>();
        Logout = Btn("ButtonLogout", Setting.transform, Setting.OnLogoutClicked);
        // StartPopupAnim runs when the popup controller raises its start event; the settings test
        // raises it through OnStartShowAnim before reading the switch.
        Setting.GetComponent<PopopAnimController>().eventStartAnim.AddListener(Setting.StartPopupAnim);

        Mail = Panel<MailScript>("PanelMail", r);
        Transform m = Mail.transform;
        Add<Button>("ButtonClose", m);
        // The cast requires the node created by Node to carry a RectTransform.
        Mail.leftBoxContent = (RectTransform)Node("LeftBox", m).transform;
        LeftBoxMailController left = Add<LeftBoxMailController>("ListMail", Mail.leftBoxContent);
        // The list controller's content and the mail script's list both point at the ListMail
        // transform, so mail rows are counted there.
        Mail.transformListMail = left.content = left.transform;
        // Mail rows come from one prefab that carries a button, a MailItemScript and its child
        // texts; selectedMark starts switched off and the test reads it to see which row is
        // selected.
        GameObject row = EngineHost.Prefab("MailItem");
        row.AddComponent<Button>();
        MailItemScript mail = row.AddComponent<MailItemScript>();
        mail.attachment = Node("Attachment", row.transform);
        mail.textChip = Add<Text>("Chip", row.transform);
        mail.textMailContent = Add<Text>("Content", row.transform);
        mail.textFromUser = Add<Text>("From", row.transform);
        mail.textTime = Add<Text>("Time", row.transform);
        mail.selectedMark = Node("Selected", row.transform, false);
        Mail.mailItemPrefab = row;
        Mail.fromUserDetail = Add<Text>("FromDetail", m);
        Mail.timeDetail = Add<Text>("TimeDetail", m);
        Mail.mailContentDetail = Add<Text>("ContentDetail", m);
        Mail.receiveBtn = (MailReceive = Btn("ButtonReceive", m, Mail.OnClickReceive)).gameObject;

        Freechip = Panel<FreechipScript>("PanelFreechip", r);
        Transform f = Freechip.transform;
        Freechip.chipFallPrefab = EngineHost.Prefab("ChipFall");
        // EndPopupAnim runs on the popup's end event; the daily test calls OnEndShowAnim right
        // after ShowFreechipPanel to trigger it.
        Freechip.GetComponent<PopopAnimController>().eventEndAnim.AddListener(Freechip.EndPopupAnim);
        ScrollRect channels = Add<ScrollRect>("ScrollviewChannels", f);
        channels.gameObject.AddComponent<Animator>();
        ToggleGroup group = Add<ToggleGroup>("ContentPanelChannels", channels.transform);
        // Three tabs share one ToggleGroup. Tab i gets channel value i + 1, so Tabs[0] maps to
        // channel 1, and only Tabs[0] starts on. Switching Tabs[1] on later moves Daily to State 2
        // and Hourly to State 1.
        for (int i = 0; i < 3; i++)
        {
            FreechipChannelItem tab = Add<FreechipChannelItem>("Tab" + i, group.transform);
            tab.chanel = (FreechipScript.FreechipChannel)(i + 1);
            tab.imgName = Add<Image>("Name", tab.transform).gameObject;
            Tabs[i] = tab.toggleButton = tab.gameObject.AddComponent<Toggle>();
            Tabs[i].isOn = i == 0;
            Tabs[i].group = group;
        }
        Daily = Content<DailyLoginScript>("PanelDailyLogin", f);
        // Seven day items are added in order, so dailyItemList[6] is "Day 7". Highlight and
        // Checked start switched off, and the script decides which ones to show.
        for (int d = 0; d < 7; d++)
        {
            DailyLoginItemScript day = Add<DailyLoginItemScript>("Day" + d, Daily.transform);
            day.dayItem = day.gameObject;
            day.gameObject.AddComponent<Image>();
            day.highlight = Node("Highlight", day.transform, false);
            day.imageChecked = Node("Checked", day.transform, false);
            day.textDay = Add<Text>("TextDay", day.transform);
            day.textChip = Add<TextMeshProUGUI>("TextChip", day.transform);
            Daily.dailyItemList.Add(day.transform);
        }
        // Unlike the hourly and gift-code buttons, the daily receive button gets no listener from
        // this builder.
        Daily.buttonReceive = (DailyReceive = Add<Button>("ButtonReceive", Daily.transform)).gameObject;
        Hourly = Content<FreechipHourlyScript>("PanelHourly", f);
        Hourly.textCountDown = Add<Text>("TextCountDown", Hourly.transform).gameObject;
        Hourly.textMoney = Add<Text>("TextMoney", Hourly.transform);
        Hourly.buttonReceive = (HourlyReceive = Btn("ButtonReceive", Hourly.transform, Hourly.OnReceiveClicked)).gameObject;
        Giftcode = Content<GiftcodeScript>("PanelGiftcode", f);
        Giftcode.inputField = Add<InputField>("InputCode", Giftcode.transform);
        GiftSubmit = Btn("ButtonSubmit", Giftcode.transform, Giftcode.OnSubmitClicked);

        Shop = Panel<BMScript>("PanelBM", r);
        // The shop gets only its normal sub-panel here; RoomScenes.Shop builds the fuller version
        // used by other scenes.
        Shop.panelBMNormal = Node("PanelBMNormal", Shop.transform, false);
        // Switching the root on last means scripts that run on activation find every reference
        // above already set.
        root.SetActive(true);
    }
}
