// Stand-in for the push notification SDK's tagging call: tags are only logged.
using UnityEngine;

public class PushNotificationService
{
    public static void SendTag(string key, string value)
    {
        Debug.Log("PushNotificationService.SendTag " + key + "=" + value);
    }
}
