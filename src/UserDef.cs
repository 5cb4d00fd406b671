/*
 * Holds read-only names for user variables, inbox fields and flags as strings. They are set once
 * at runtime, not fixed at compile time.
 */
using UnityEngine;

public class UserDef 
{

    /// <summary>
    /// Several values repeat the ones in ConstantData: "userId", "avatar", "avatarType", "vip",
    /// "fullName" and "money" all appear there too. Changing a value in one class leaves the
    /// matching value in the other unchanged.
    /// </summary>
    public static readonly string USER_ID_VARIABLE = "userId";
    public static readonly string USER_AVATAR_VARIABLE = "avatar";
    public static readonly string USER_AVATAR_TYPE_VARIABLE = "avatarType";
    public static readonly string USER_VIP_VARIABLE = "vip";
    public static readonly string USER_IS_FREE_UPDATE_NAME_VARIABLE = "isFreeUpdateName";
    public static readonly string USER_FULL_NAME_VARIABLE = "fullName";
    public static readonly string USER_MONEY_VARIABLE = "money";
    public static readonly string USER_VIP_POINT_VARIABLE = "vipPoint";
    public static readonly string USER_NEXT_POINT_VARIABLE = "nextPoint";

    public static readonly string USER_REWARDS_NUMBER_VARIABLE = "totalAvailableRewards";
    public static readonly string USER_INBOX_NUMBER_VARIABLE = "totalAvailableInboxs";

	public static readonly string USER_INBOX_LAST_LOGIN_DAY = "lastLoginDay";
	public static readonly string USER_INBOX_LAST_PAY_DAY = "lastPayDay";
	public static readonly string USER_INBOX_USERNAME = "userName";
	public static readonly string USER_INBOX_AMOUNT_PAY = "totalMoneyBought";

	public static readonly string USER_COUNTRY_CODE = "countryCode";

	public static readonly string USER_VAP = "vAP";

    public static readonly string USER_IS_MAU = "isMau";
    public static readonly string USER_IS_KM_MAU = "isKMMau";
}
