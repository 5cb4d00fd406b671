/*
 * Serializable SDK login profile: session, expiry, user identity, email, device id and timestamp,
 * all kept as strings.
 */
using UnityEngine;

[System.Serializable]
public class SDKProfileEntity
{
    public SDKProfileEntity()
    {

    }

    public string expired;
    public string session;
    public string name;
    public string avatar;
    public string userId;    
    public string email;
		public string device_id;
		public string time_stamp;
}
