// Stand-in for the OneSignal push notification SDK's tagging call: tags are only logged.
using UnityEngine;

public class OneSignal
{
    public static void SendTag(string key, string value)
    {
        Debug.Log("OneSignal.SendTag " + key + "=" + value);
    }
}
