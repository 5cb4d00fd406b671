/*
 * Holds the string keys, command names, flags and numeric levels that the other classes use to
 * talk to PlayerPrefs and the game server. Nothing here runs any logic. The const members are
 * fixed at compile time. The static readonly members are set once when the class is first used.
 * The plain static members can be reassigned by any code at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstantData
{
    /// <summary>
    /// All PlayerPrefs keys carry the "CGame." prefix. CommonUtils.GetFirstTimeStamp reads and
    /// writes KEY_TIMESTAMP. Changing a value leaves data saved under the old key unreachable.
    /// </summary>
    public const string KEY_DEVICE_ID = "CGame.DeviceId";
    public const string KEY_TIMESTAMP = "CGame.Timestamp";
    public const string KEY_LANGUAGE = "CGame.systemLanguage";
    public const string KEY_SOUND_SFX = "CGame.SoundSFX";
    public const string KEY_MUSIC = "CGame.Music";
	public const string KEY_LOGIN_SESSION = "CGame.LoginSession";
	public const string KEY_LOGIN_NAME = "CGame.LoginName";
	public const string KEY_GENERATEDID = "CGame.GENERATEDID";
	public const string KEY_USER_ID = "CGame.UserId";
    public const string KEY_InstanceID_GG = "CGame.InstanceIDGG";
    public const string KEY_SHOW_POPUP_OUT_MONEY = "CGame.showpopup_outmoney";

	
	/// <summary>
	/// Integer flag values for off (0) and on (1).
	/// </summary>
	public static readonly int SWITCH_OFF = 0;
	public static readonly int SWITCH_ON = 1;


	public static readonly float TIMEOUT = 30f;
	public static readonly float FADING_TIME = 5f;

	/// <summary>
	/// Static readonly rather than const, so these EXT_ names cannot be used as switch case labels.
	/// </summary>
	public static readonly string EXT_ERROR_CODE = "err_code";
	public static readonly string EXT_ERROR_MSG = "err_msg";

	public static readonly string EXT_ROOM_AUTO_JOIN = "autoJR";
	public static readonly string EXT_ROOM_AUTO_JOIN_LAST_ROOM = "autoJLR";
	public static readonly string EXT_ROOM_JOIN = "joinRoom";
	public static readonly string EXT_SUGGEST_PIVOT = "suggestPivot";
	public static readonly string EXT_TOP_VIP = "topVip";
	public static readonly string EXT_CHANGE_AVATAR = "changeAvartar";
	public static readonly string EXT_CHANGE_NAME = "changeName";

	public static readonly string EXT_ROOM_GROUP_SUBSCRIBE = "subcribeGroup";
	public static readonly string EXT_ROOM_GROUP_UNSUBSCRIBE = "unSubcribeGroup";
    public static readonly string EXT_ROOM_GET_LIST_TABLE_BET = "getListTableBet";
    public static readonly string EXT_ROOM_QUICK_PLAY_ITEM = "autoJRWithTableBet";
    public static readonly string EXT_AUTO_UPDATE_MONEY = "updateMoney";
    public static readonly string EXT_AUTO_BONUS_NEW_ACC = "bonusNewAcc";
    public static readonly string EXT_AUTO_NOTIFY_INGAME = "notifyIngame";

	public static readonly string EXT_LIFE_TIME_FREE_CHIP = "lifeTimeFreeChips";

    public static readonly string EXT_BOMMAU_GET_LIST = "getListBomMau";
    public static readonly string EXT_BOMMAU_GET_ENABLE_CHANEL = "getListBomMauChannelV2";

    public static readonly string EXT_SAFE_GET_FROM_FRIEND = "getSafeFromFriend";
    public static readonly string EXT_SAFE_GET_FROM_MYSELF = "getSafeFromMyself";
    public static readonly string EXT_SAFE_SEND_TO_FRIEND = "sendToFriend";
    public static readonly string EXT_SAFE_SEND_TO_MYSELF = "sendToMyself";
    public static readonly string EXT_SAFE_RECEIVE = "receiveSafe";
    public static readonly string EXT_SAFE_TAKE_OUT_MONEY = "takeOutMoney";

    /// <summary>
    /// These are const, so they can be switch case labels, and their values are copied into any
    /// assembly that references them when it is compiled.
    /// </summary>
    public const string EXT_BUDDY_ADD_BUDDY = "addBuddy";
    public const string EXT_BUDDY_ACCEPT_BUDDY = "acceptBuddy";
    public const string EXT_BUDDY_GET_REQ_BUDDY = "getReqBuddy";
    public const string EXT_BUDDY_CANCLE_REQ_BUDDY = "cancleReqBuddy";
    public const string EXT_BUDDY_REMOVE_BUDDY = "removeBuddy";
    public const string EXT_BUDDY_FIND_USER_BY_ID = "findUserById";
    public const string EXT_BUDDY_NOTIFY_HAVE_REQ_BUDDY = "notiReqBuddy";

	/// <summary>
	/// Each value equals its name with the CARDS_TYPE_ prefix removed.
	/// </summary>
	public const string CARDS_TYPE_UNKNOWN = "UNKNOWN";
	public const string CARDS_TYPE_NORMAL = "NORMAL";
	public const string CARDS_TYPE_STRAIGHT = "STRAIGHT";
	public const string CARDS_TYPE_STRAGIHT_FLUSH = "STRAGIHT_FLUSH";
	public const string CARDS_TYPE_TRIBLE_ROYAL = "TRIBLE_ROYAL";
	public const string CARDS_TYPE_TRIBLE = "TRIBLE";
	public const string CARDS_TYPE_POK8 = "POK8";
	public const string CARDS_TYPE_POK9 = "POK9";

	/// <summary>
	/// Can refer to EN_LANG and MY_LANG before they are declared because const values are fixed at
	/// compile time. Only these two are listed, not TH_LANG or ID_LANG. The list is mutable, so any
	/// code can change it.
	/// </summary>
	public static List<string> listLanguageSupport = new List<string>(){ EN_LANG, MY_LANG };
	public const string EN_LANG = "en";
	public const string MY_LANG = "my";
	public const string TH_LANG = "th";
	public const string ID_LANG = "id";

	/// <summary>
	/// Two-letter uppercase country codes.
	/// </summary>
	public const string COUNTRY_CODE_MM = "MM";
	public const string COUNTRY_CODE_TH = "TH";
	public const string COUNTRY_CODE_ID = "ID";
	public const string COUNTRY_CODE_HK = "HK";
	public const string COUNTRY_CODE_VN = "VN";

    /// <summary>
    /// Not readonly, so any code can overwrite these command names at runtime.
    /// </summary>
    public static string GET_PROFILE_CMD = "getProfiler";
    public static string GET_LISTGAME = "getListGame";
	public static string CREATE_ROOM_CMD = "createRoom";

    public static string USER_PROFILE = "userProfile";

    public static string ERROR_CODE = "errorCode";
    public static string ERROR_MESSAGE = "errorMessage";

    public static string ROLE_USER_ID = "userId";
    public static string ROOM_GROUP_ID = "groupId";
    public static string ROOM_ID = "roomId";

    /// <summary>
    /// ROOM_VARIABLE_MONEY and USER_VARIABLE_MONEY share the value "money", and
    /// USER_VARIABLE_USERID equals ROLE_USER_ID.
    /// </summary>
    public static string ROOM_VARIABLE_MONEY = "money";
    public static string ROOM_VARIABLE_MAX_USER = "maxUser";
    public static string ROOM_VARIABLE_IS_FAST = "isFast";
    public static string ROOM_VARIABLE_GAMESTATE = "gameState";

    public static string USER_VARIABLE_FULLNAME = "fullName";
    public static string USER_VARIABLE_USERID = "userId";
    public static string USER_VARIABLE_MONEY = "money";
    public static string USER_VARIABLE_AVATAR = "avatar";
    public static string USER_VARIABLE_AVATARTYPE = "avatarType";
	public static string USER_VARIABLE_VIP = "vip";
	public static string USER_VARIABLE_PLAYER_INFO = "playerInfo";
	public static string USER_VARIABLE_PLAYER_INFO_MONEY_INGAME = "moneyIngame";

	public static string GAMESTATE_WAIT_USER = "WAIT_USER";

    /*--------------------------ROOM MONEY---------*/
    public const long ROOM_MONEY_LEVEL_0 = 500L;
    /// <summary>
    /// The levels rise 500, 10000, 500000: each step is 20, then 50, times the one before.
    /// </summary>
    public const long ROOM_MONEY_LEVEL_1 = 10000L;
    public const long ROOM_MONEY_LEVEL_2 = 500000L;
    /*--------------------------ROOM MONEY---------*/
    /*----------------DAILY GIFT----------------*/
    /*cmd and key */
    public static string CMD_DAILY_LOGIN_INFO = "getRecvChipDailyInfo";
    /// <summary>
    /// Like the other CMD_ fields, these are reassignable static strings rather than constants.
    /// </summary>
    public static string CMD_RECEIVE_DAILY_GIFT = "recvChipDaily";

    /*----------------FREE CHIP---------------*/
    /*cmd and key */
    public static string CMD_FREE_CHIP_INFO = "getIntermissionInfo";
    public static string CMD_RECEIVE_FREE_CHIP = "recvChipByIntermission";

    /*cmd and key */
    public static string CMD_RECEIVE_GIFT_CODE = "receiveGiftCode";

	// watch free ads
	public static string EXT_REWARD_VIDEO_ADS_FINISHED = "finishedVideoAds";
	/// <summary>
	/// These two share the EXT_ prefix but, unlike the EXT_ fields above, they are not readonly.
	/// </summary>
	public static string EXT_REWARD_VIDEO_ADS_REMAINING = "getTotalVideoAdsRemain";
}
