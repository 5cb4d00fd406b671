// Stand-in for the web-view plug-in's WebViewObject: nothing is rendered; the loaded URL and the
// visibility are kept, and loading reports full progress at once.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private int progress;

    public string Url { get; private set; }
    public bool Visible { get; private set; }

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> httpErr = null, bool enableWKWebView = false)
    {
    }

    public void LoadURL(string url)
    {
        Url = url;
        progress = 100;
    }

    public int Progress()
    {
        return progress;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool visibility)
    {
        Visible = visibility;
    }

    public void EvaluateJS(string js)
    {
        Debug.Log("WebViewObject.EvaluateJS: " + js);
    }
}
