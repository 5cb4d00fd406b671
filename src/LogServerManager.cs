/*
 * A lazily created singleton that reports a login by a GET request with the user id as the uid
 * parameter. Reading Instance with none alive builds an object whose Awake, run by AddComponent,
 * sets s_Instance and keeps it across scene loads. The request runs as a coroutine; an error is
 * only logged, and the request is disposed either way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LogServerManager : MonoBehaviour
{
    private static LogServerManager s_Instance;

    public static LogServerManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("LogServerManager");
                go.AddComponent<LogServerManager>();
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        s_Instance = this;
    }

    private static string GetLoginLogUrl()
    {
        return "http://log.gameportal.example/login-log/";
    }

    public void onSendLogLogin(string userId)
    {
        StartCoroutine(SendLogLogin(GetLoginLogUrl() + "?uid=" + userId));
    }

    IEnumerator SendLogLogin(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("login log error:" + www.error);
        }
        www.Dispose();
    }
}
