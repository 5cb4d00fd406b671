// Stand-in for the AppsFlyer analytics plug-in: events are only logged.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer.trackRichEvent " + eventName + " " + string.Join(", ", eventValues));
    }
}
