/*
 * Serializable profile of the logged-in player: identity, avatar, money, VIP progress, reward and
 * inbox counters, and payment flags.
 */
using UnityEngine;

[System.Serializable]
public class UserProfileEntity
{
    /// <summary>
    /// Defaults are -1 and empty strings rather than nulls, so the string fields can be read before
    /// data arrives; vAP starts at 10.
    /// </summary>
    public int userId = -1;
    public string avatar = string.Empty;
    public string fullName = string.Empty;

    public double money;
    public string sdkId = string.Empty;
    public string lastLoginDay = string.Empty;
    public string lastPayDay = string.Empty;
    public string userName = string.Empty;
    public int vip;
    public string countryCode = string.Empty;
    public int avatarType;

    public int vAP = 10;
    public bool isFreeUpdateName;
    public long vipPoint;
    public long nextPoint;
    public int rewardsNumber;
    public int inboxNumber;
    public long amountPay;
    public bool isMau;
    public bool isKMMau;
}
