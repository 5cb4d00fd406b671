/*
 * The engine's part of the client's scenes: a builder for each of AwakeScene, LoginScene,
 * PreloadScene and LobbyScene, holding just the objects their scripts look up or bind, with blank
 * sprites for art. Objects are built, wired and then woken, as a scene's loader does.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// AwakeScene and LoginScene share BuildStart, so both start scenes hold the same popups and
    /// LoginScript.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(LocalDataManager.SCENE_AWAKE, BuildStart);
        EngineHost.RegisterScene(LocalDataManager.SCENE_LOGIN, BuildStart);
        EngineHost.RegisterScene(LocalDataManager.SCENE_PRELOAD, BuildPreload);
        EngineHost.RegisterScene(LocalDataManager.SCENE_LOBBY, BuildLobby);
    }

    /// <summary>
    /// The active flag is set before parenting and before any component is added, so components put
    /// on an inactive object wait for a later SetActive(true) to wake. SetParent with false keeps
    /// the local placement; with no parent the object stays a root.
    /// </summary>
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// Returns the component rather than the object, so callers can wire it straight into a field.
    /// </summary>
    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// A centered 1x1 sprite for places that need a sprite but show no art.
    /// </summary>
    public static Sprite Blank()
    {
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    // The start scenes: the common art kept across scenes, the popups and the start class.
    static void BuildStart()
    {
        // CommonData keeps itself across scene loads and sets Instance in Awake, so loading
        // LoginScene after AwakeScene reuses it instead of adding a second.
        if (CommonData.Instance == null)
        {
            CommonData data = Node("CommonData").AddComponent<CommonData>();
            // Ten of each, since ZhipaiAvatarScript indexes avatarSprites by avatarType: only
            // types 0 to 9 find a sprite.
            for (int i = 0; i < 10; i++)
            {
                data.avatarSprites.Add(Blank());
                data.bmChipIconSprites.Add(Blank());
            }
        }
        Popups(Node("Canvas").transform);
        Node("Login").AddComponent<LoginScript>();
    }

    static void BuildPreload()
    {
        // Built inactive so PreloadDataScript and PreloadHandleEvents wake only after loadingBar
        // and popNoticePrefab are set.
        GameObject preload = Node("Preload", null, false);
        PreloadDataScript data = preload.AddComponent<PreloadDataScript>();
        data.loadingBar = Add<Slider>("LoadingBar", preload.transform);
        data.popNoticePrefab = NoticePrefab();
        preload.AddComponent<PreloadHandleEvents>();
        preload.SetActive(true);
    }

    static void BuildLobby()
    {
        Transform canvas = Node("Canvas").transform;
        Popups(canvas);
        LoadingScript loading = Add<LoadingScript>("Loading", canvas);
        loading.loadingPanel = Node("LoadingPanel", loading.transform, false);

        // Kept inactive until the controller's panels and row template are set, so its scripts
        // wake with them in place; LobbyHandleEvent.Start goes straight to SetTopRich.
        GameObject lobby = Node("Lobby", canvas, false);
        LobbyController controller = lobby.AddComponent<LobbyController>();
        controller.panelKM = Node("PanelKM", canvas, false);
        Add<Image>("PanelContentKM", controller.panelKM.transform);
        controller.panelTopRich = Node("PanelTopRich", canvas);
        Node("ContentPanelTopRich", controller.panelTopRich.transform);
        // The top-rich row template handed to the controller; its script writes to the Avatar,
        // Name and Money children built here.
        GameObject topRich = EngineHost.Prefab("TopRichItem");
        TopRichItemScript item = topRich.AddComponent<TopRichItemScript>();
        // ZhipaiAvatarScript sets the sprite of the Image on its own object, so it goes beside the
        // Avatar image.
        item.avatarScript = Add<Image>("Avatar", topRich.transform).gameObject.AddComponent<ZhipaiAvatarScript>();
        item.textName = Add<Text>("Name", topRich.transform);
        item.textMoney = Add<Text>("Money", topRich.transform);
        controller.prefabTopRich = topRich;
        lobby.AddComponent<LobbyHandleEvent>();
        lobby.SetActive(true);

        Add<MoneyBarScript>("MoneyBar", canvas).textCurrentChip = Add<TextMeshProUGUI>("TextCurrentChip", canvas);

        // Inactive until bottomBar and its buttons exist; ShopBar and the mail notification icon
        // stay hidden.
        GameObject bar = Node("BottomBar", canvas, false);
        bar.AddComponent<BottomBarScript>().bottomBar = bar;
        foreach (string name in new[] { "ButtonShowProfile", "ButtonMail", "ButtonSetting" })
        {
            Add<Button>(name, bar.transform);
        }
        Add<Button>("ButtonShop", Node("ShopBar", bar.transform, false).transform);
        Node("NotificationIconMail", bar.transform, false);
        bar.SetActive(true);
    }

    /// <summary>
    /// Gives the canvas a PopupManager with two templates: the notice and a two-button common popup
    /// whose buttons call the popup's own handlers, each with a Label text under its button.
    /// </summary>
    public static PopupManager Popups(Transform canvas)
    {
        PopupManager manager = canvas.gameObject.AddComponent<PopupManager>();
        manager.popupNoticePrefab = NoticePrefab();
        GameObject common = EngineHost.Prefab("PopupCommon");
        PopupCommonScript popup = common.AddComponent<PopupCommonScript>();
        popup.panelPopup = common;
        popup.textTitle = Add<Text>("Title", common.transform);
        popup.textMessage = Add<Text>("Message", common.transform);
        Button negative = Add<Button>("ButtonNegative", common.transform);
        negative.onClick.AddListener(popup.OnButtonNegativeClicked);
        popup.textNegative = Add<Text>("Label", negative.transform);
        Button positive = Add<Button>("ButtonPositive", common.transform);
        positive.onClick.AddListener(popup.OnButtonPositiveClicked);
        popup.textPositive = Add<Text>("Label", positive.transform);
        manager.commonPopupPrefab = common;
        return manager;
    }

    /// <summary>
    /// Each call builds a new notice template whose OK button calls its script; the object's name
    /// is what Program looks for to tell that a notice is showing.
    /// </summary>
    public static GameObject NoticePrefab()
    {
        GameObject notice = EngineHost.Prefab("PopupNotice");
        PopupNoticeScript popup = notice.AddComponent<PopupNoticeScript>();
        popup.panelPopup = notice;
        popup.textTitle = Add<Text>("Title", notice.transform);
        popup.textMessage = Add<Text>("Message", notice.transform);
        Add<Button>("ButtonOK", notice.transform).onClick.AddListener(popup.OnButtonOKClicked);
        return notice;
    }
}
