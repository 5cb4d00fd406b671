/*
 * A persistent singleton component holds session data. That data covers a registry from game group
 * id to scene names, VIP upgrade items, payment channel configuration and in-game notices.
 * Instance builds the host object on first access. Awake publishes the instance, and Start
 * registers the games. ResetLocalData clears the per-user data but keeps the game registry, the
 * notices and the flag properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalDataManager : MonoBehaviour {

    /// SCENE CHƠI GAME
    public const string GAME_SHANKOEMEE = "shankoemee";

    /// SCENE MIỀN
    public const string SCENE_AWAKE = "AwakeScene";
    public const string SCENE_LOGIN = "LoginScene";
    public const string SCENE_PRELOAD = "PreloadScene";
    public const string SCENE_LOBBY = "LobbyScene";

    /// SCENE GAME

    public const string SCENE_LIST_ROOM = "ListRoomScene";
    public const string SCENE_GAME_SHANKOEMEE = "ShanKoeMee";

    public const string SCENE_START = SCENE_AWAKE;

    private static LocalDataManager s_Instance;

    private List<string> _games = new List<string>();

    private Dictionary<string, GameItemModel> mapGames = new Dictionary<string, GameItemModel>();

    /// <summary>
    /// Top Item cho nang cap vip
    /// </summary>
    private List<TopVipEntity> _topVipItems = new List<TopVipEntity>();

    /// <summary>
    /// cac kenh kha dung IAP
    /// </summary>
    private Dictionary<int, List<long>> _mapConfigBM = new Dictionary<int, List<long>>();
    private Dictionary<int, BomMauChanelInfo> _mapBomMauInfos = new Dictionary<int, BomMauChanelInfo>();

    /// <summary>
    /// notify ingame
    /// </summary>
    private List<string> _notifyIngame = new List<string>();

    public static LocalDataManager Instance
    {
        get
        {
            if(s_Instance == null)
            {
                // AddComponent runs Awake during this call, because the new object is active.
                // Awake assigns s_Instance, so the getter returns the new component right away.
                GameObject gameObject = new GameObject("LocalDataManager");
                gameObject.AddComponent<LocalDataManager>();
            }
            return s_Instance;
        }
    }

    public bool HasSound {
        get;
        set;
    }

    void Awake()
    {
        // This keeps the stored data alive across scene loads.
        DontDestroyOnLoad(this);
        s_Instance = this;
       
    }
    // Use this for initialization
    void Start()
    {
        // The game registry is filled here, not in Awake. Until Start has run, GetSceneGame
        // returns an empty string and InitGame returns false.
        Initialize();
    }

    //--------------GAMES-----------------------
    public List<string> Games
    {
        get
        {
            return _games;
        }
    }


    public void SetGames(string gameName)
    {
        Games.Add(gameName);
    }

    public string ClientIP
    {
        get;
        set;
    }

    public UserProfileEntity UserProfile
    {
        get;
        set;
    }

    public string GetSceneGame(string groupId)
    {
        string sceneGame = string.Empty;
        // An unknown group id, or one mapped to null, yields string.Empty.
        if (mapGames.ContainsKey(groupId) && mapGames[groupId] != null) {
            sceneGame = mapGames[groupId].gameSceneName;
        }
        return sceneGame;
    }

    public string GetSceneGameLobby(string groupId)
    {
        string sceneLobbyGame = string.Empty;
        if (mapGames.ContainsKey(groupId) && mapGames[groupId] != null) {
            sceneLobbyGame = mapGames[groupId].gameLobbySceneName;

        }
        return sceneLobbyGame;
    }

    /// <summary>
    /// Despite its name, this only reports whether the group id is registered.
    /// </summary>
    public bool InitGame(string groupId)
    {
        return mapGames.ContainsKey(groupId);
    }

    private void Initialize()
    {
        // Dictionary.Add throws on a duplicate key, so this must run only once per instance.
        // ResetLocalData leaves mapGames in place because nothing calls Initialize again.
        mapGames.Add(GAME_SHANKOEMEE, GameItemModel.create(GAME_SHANKOEMEE, SCENE_GAME_SHANKOEMEE, SCENE_LIST_ROOM));
    }


    public bool IsShowChangeName {
        get;
        set;
    }

    public bool IsShowKM {
        get;
        set;
    }

    public UserConfigEntity UserConfig
    {
        get;
        set;
    }

    public List<TopVipEntity> TopVipItems
    {
        get
        {
            return _topVipItems;
        }
    }

    public void SetTopVipItem(TopVipEntity item) {
        TopVipItems.Add(item);
    }

    public bool IsPurchaseInProgress
    {
        get;
        set;
    }

    public Dictionary<int,List<long>> ConfigBM
    {
        get
        {
            return _mapConfigBM;
        }
    }

    //(0,100),(1,100,200,300)
    public void SetConfigBM(int id,long value) {
        // Values collect per channel id in call order, and duplicates are kept. For example,
        // calling SetConfigBM(1,100) and then SetConfigBM(1,200) gives {1: [100, 200]}.
        if(_mapConfigBM.ContainsKey(id))
        {
            _mapConfigBM[id].Add(value);
        }
        else
        {
            List<long> listValue = new List<long>();
            listValue.Add(value);
            _mapConfigBM.Add(id, listValue);
        }
    }

    public Dictionary<int, BomMauChanelInfo> BomMauChanelInfos
    {
        get
        {
            return _mapBomMauInfos;
        }
    }

    public void SetBomMauChanelInfo(int id,string cateName,string displayName) {
        BomMauChanelInfo info = new BomMauChanelInfo();
        info.ChanelId = id;
        info.ChanelName = cateName;
        info.DisplayName = displayName;
        if(_mapBomMauInfos.ContainsKey(id))
        {
            // Replacing the entry discards any items that AddBomMauChanelInfoData attached to the
            // earlier object for this id.
            _mapBomMauInfos[id] = info;
        }
        else
        {
            _mapBomMauInfos.Add(id, info);
        }
    }

    public string GetBomMauChanelCate(int id)
    {
        if(_mapBomMauInfos != null && _mapBomMauInfos.ContainsKey(id))
        {
            return _mapBomMauInfos[id].ChanelName;
        }
        return string.Empty;
    }

    public void AddBomMauChanelInfoData(int id,BomMauItemEntity item)
    {
        // Items for an id not yet registered through SetBomMauChanelInfo are dropped silently.
        if(_mapBomMauInfos.ContainsKey(id))
        {
            _mapBomMauInfos[id].AddBomMauItem(item);
        }
    }

    public enum BMChanel
    {
        GOOGLEPLAY = 0,
        SMS = 1,
        EasyPoint = 2,
        WaveMoney = 3,
        RedDOT = 4,
        APPLESTORE = 5,
        SMS_TH = 6,
        CARD_TH = 7,
        BANK_TH = 8,
        SMS_ID = 9,
        BANK_ID = 10,
    }

    public bool IsBM()
    {
        // Returns false with no user config or no channels, without asking ServerConnection.
        if(UserConfig == null || BomMauChanelInfos.Count == 0)
        {
            return false;
        }
		// Both the server-side flag and the user's is_auto setting must be true.
		return (ServerConnection.Instance.GetIsMau() && UserConfig.is_auto);
    }

    public bool IsOnlyIAP()
    {
        // True only when the channel map holds exactly one entry and that entry's key is 0.
        return (BomMauChanelInfos.Count == 1 && BomMauChanelInfos.ContainsKey(0));
    }

    public List<string> NotifyInGame
    {
        get
        {
            return _notifyIngame;
        }
    }

    public void SetNotify(string content)
    {
        NotifyInGame.Add(content);
    }

    /// <summary>
    /// The game registry, the in-game notices, ClientIP, HasSound, IsShowChangeName and IsShowKM
    /// are left unchanged.
    /// </summary>
    public void ResetLocalData()
    {
        _games.Clear();
        _topVipItems.Clear();
        _mapBomMauInfos.Clear();
        _mapConfigBM.Clear();
        UserProfile = null;
        UserConfig = null;
        IsPurchaseInProgress = false;
    }
}
