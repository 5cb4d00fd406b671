/*
 * Static helpers for millisecond timestamps, copying SmartFoxServer arrays into ints, Android
 * queries and a base request object. GetFirstTimeStamp stores its first result in PlayerPrefs
 * under ConstantData.KEY_TIMESTAMP, so every later call returns that same value.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using Sfs2X.Entities.Data;

public class CommonUtils : MonoBehaviour {
	public CommonUtils () {}

	/// <summary>
	/// An empty stored string counts as absent, so a blank entry is replaced with the current
	/// milliseconds.
	/// </summary>
	public static string GetFirstTimeStamp() {
		string prefsTimestamp = PlayerPrefs.GetString (ConstantData.KEY_TIMESTAMP, string.Empty);
		if (string.IsNullOrEmpty (prefsTimestamp)) {
			DateTime curTime = System.DateTime.Now;
			// The epoch has unspecified kind, so ToLocalTime treats it as UTC and shifts it to
			// local time to match local Now; 1.5 s past the epoch gives "1500".
			TimeSpan t = curTime - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
			prefsTimestamp = ((long) t.TotalMilliseconds).ToString();

			PlayerPrefs.SetString(ConstantData.KEY_TIMESTAMP, prefsTimestamp);
		}
		return prefsTimestamp;
	}

    /// <summary>
    /// Same arithmetic as GetFirstTimeStamp, but nothing is stored.
    /// </summary>
    public static long getCurrentTimestamp() {
        DateTime curTime = System.DateTime.Now;
        TimeSpan t = curTime - new System.DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime ();
        return (long) t.TotalMilliseconds;
    }

    /// <summary>
    /// Copies element by element with GetInt; an empty SFSArray gives an empty array.
    /// </summary>
    public static int[] getIntArray(SFSArray array) {
        int[] ints = new int[array.Size()];
        for (var i = 0; i < array.Size(); i++) {
            ints[i] = array.GetInt (i);
        }

        return ints;
    }

    /// <summary>
    /// Same copy as getIntArray, returned as a List.
    /// </summary>
    public static List<int> getListInt(SFSArray array) {
        int[] ints = new int[array.Size()];
        for (var i = 0; i < array.Size(); i++) {
            ints[i] = array.GetInt (i);
        }

        return new System.Collections.Generic.List<int>(ints);
    }

	/// <summary>
	/// Asks the Java Locale default for its language code; any exception returns "en".
	/// </summary>
	public static string GetLanguage()
	{
		string result = "en";
        try {
			AndroidJavaClass activityClass = new AndroidJavaClass ("java.util.Locale");
			AndroidJavaObject curLocale = activityClass.CallStatic<AndroidJavaObject>("getDefault");
			result = curLocale.Call<string> ("getLanguage");
			curLocale.Dispose();
			activityClass.Dispose();
			return result;
        } catch (Exception) {
			return result;
        }

    }

    /// <summary>
    /// On Android returns the first listed directory that exists, or an empty string if none do;
    /// elsewhere returns persistentDataPath.
    /// </summary>
    public static string getAndroidInternalFilesDir() {
        string[] sdcardPaths = { "/mnt/sdcard", "/sdcard", "/storage/sdcard0", "/storage/sdcard1" };   

        if (Application.platform == RuntimePlatform.Android) {
			for (var i = 0; i < sdcardPaths.Length; i++) {   
				if (Directory.Exists (sdcardPaths [i])) {  
					return sdcardPaths [i];    
				}    
			}
		}
		else {
			return Application.persistentDataPath;
		}   

		return string.Empty;  
	}
		
	/// <summary>
	/// Builds a new object on each call, holding the app identifier and version.
	/// </summary>
	public static SFSObject SFSDataParam() {
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("identifier", Application.identifier);
		obj.PutUtfString ("clientVersion", Application.version);
		return obj;
	}
}
