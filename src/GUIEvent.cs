/*
 * Defines the string names that GUIManager uses to route notifications to listeners. Each field
 * holds one event name. A listener is called only when the notifier passes the same string value.
 * All values are currently distinct, so no two fields share a listener list.
 */
using UnityEngine;

public class GUIEvent
{
    public static readonly string GUI_NOTIFY_NO_INTERNET_CONNECTION = "GUI_NOTIFY_NO_INTERNET_CONNECTION";
    /// <summary>
    /// The stored value is "GUI_ON_CONNECTION", not the field name. GUIManager matches on the
    /// value, so any code that uses a string literal instead of this field must use the value.
    /// </summary>
    public static readonly string GUI_NOTIFY_ON_CONNECTION = "GUI_ON_CONNECTION";
    public static readonly string GUI_NOTIFY_ON_CONNECTION_LOST = "GUI_ON_CONNECTION_LOST";
    /// <summary>
    /// The value has no "GUI_" prefix, unlike the field name; the same holds for
    /// GUI_NOTIFY_CONNECTION_RESUME below.
    /// </summary>
    public static readonly string GUI_NOTIFY_CONNECTION_RETRY = "CONNECTION_RETRY";
    public static readonly string GUI_NOTIFY_CONNECTION_RESUME = "CONNECTION_RESUME";
    public static readonly string GUI_BUDDY_MESSAGE = "GUI_BUDDY_MESSAGE";
    public static readonly string GUI_BUDDY_NEW_REQUEST = "GUI_BUDDY_NEW_REQUEST";
    public static readonly string GUI_USER_VARIABLE_UPDATE_NAME = "GUI_USER_VARIABLE_UPDATE_NAME";
    public static readonly string GUI_USER_VARIABLE_UPDATE_VIP = "GUI_USER_VARIABLE_UPDATE_VIP";
    public static readonly string GUI_USER_VARIABLE_UPDATE_MONEY = "GUI_USER_VARIABLE_UPDATE_MONEY";
    public static readonly string GUI_USER_VARIABLE_UPDATE_INBOX = "GUI_USER_VARIABLE_UPDATE_INBOX";
    public static readonly string GUI_USER_VARIABLE_UPDATE_REWARDS = "GUI_USER_VARIABLE_UPDATE_REWARDS";
    public static readonly string GUI_USER_VARIABLE_UPDATE_ISMAU = "GUI_USER_VARIABLE_UPDATE_ISMAU";
    public static readonly string GUI_INGAME_NOTIFY = "GUI_INGAME_NOTIFY";
    public static readonly string GUI_LIFE_TIME_FREE_CHIP = "GUI_LIFE_TIME_FREE_CHIP";
    public static readonly string GUI_REWARD_ADS_REMAINING = "GUI_REWARD_ADS_REMAINING";
    public static readonly string GUI_USER_VARIABLE_UPDATE_AVT = "GUI_USER_VARIABLE_UPDATE_AVT";
    public static readonly string GUI_FREECHIP_DAILY_LOGIN = "GUI_FREECHIP_DAILY_LOGIN";
    /// <summary>
    /// The value carries a FREECHIP segment that the field name lacks, so searching for the field
    /// name will not find the literal.
    /// </summary>
    public static readonly string GUI_DAILY_LOGIN_RECEIVED = "GUI_FREECHIP_DAILY_LOGIN_RECEIVED";
    public static readonly string GUI_FREE_CHIP_INFO = "GUI_FREE_CHIP_INFO";
    public static readonly string GUI_FREE_CHIP_RECEIVED = "GUI_FREE_CHIP_RECEIVED";
    public static readonly string GUI_GIFTCODE_RECEIVED = "GUI_GIFTCODE_RECEIVED";
    public static readonly string GUI_REVEIVED_LIST_MAIL = "GUI_REVEIVED_LIST_MAIL";
    public static readonly string GUI_REVEIVED_MONEY_MAIL = "GUI_REVEIVED_MONEY_MAIL";
}
