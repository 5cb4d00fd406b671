/*
 * Hosts an embedded web view inside a panel. Init adds a WebViewObject, sizes it from the close
 * button's screen position and keeps it hidden. ShowWV first sends a request to a fixed address
 * and goes on only if it succeeds: it loads the page, waits for load progress to reach 80 and then
 * shows the view. The start and end events bracket the load, and eventShowWV fires once the view
 * is visible. WVHide blanks and hides the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class BMWVController : MonoBehaviour
{
    WebViewObject wvObject;
    private const int wvPadding = 84;
    public UnityEventCommon eventStartLoadWVURL;
    public UnityEventCommon eventEndLoadLoadWVURL;
    public UnityEventCommon eventShowWV;
    public GameObject buttonClose;
    void Awake()
    {
        StartCoroutine(Init());
    }
    void OnDisable()
    {
        SceneManager.activeSceneChanged -= ChangedActiveScene;
    }
    void ChangedActiveScene(Scene current, Scene next)
    {

    }
    void Start()
    {

    }

    public void OnPanelShow()
    {
        StartCoroutine(Init());
    }

    public void ShowWV(string url)
    {
        StartCoroutine(OnShowWebview(url));
    }

    public void WVHide()
    {
        if (wvObject != null)
        {
            wvObject.LoadURL("about:blank");
            wvObject.SetVisibility(false);
        }
    }

    IEnumerator Init()
    {
        // The web view is added and initialized once; a later show only places and hides it again.
        if (wvObject == null)
        {
            gameObject.AddComponent<WebViewObject>();
            wvObject = gameObject.GetComponent<WebViewObject>();
            // On an HTTP error the page is asked to report its user agent back through Unity.call.
            // Other messages and errors are ignored.
            wvObject.Init((msg) => { }, enableWKWebView: true, ua: "", err: (msg) => { }, httpErr: (msg) =>
            {
                wvObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
            }, transparent: true);
        }

        // The close button's distance from the right and top screen edges is used as the margin on
        // all four sides. For example, on a 1080x1920 screen with the button at (1000, 1800), the
        // view is inset 80 left and right and 120 top and bottom.
        Vector3 buttonPos = Camera.main.WorldToScreenPoint(buttonClose.transform.position);
        int leftPadding = (int)(Screen.width - buttonPos.x);
        int topPadding = (int)(Screen.height - buttonPos.y);
        int rightPadding = leftPadding;
        int bottompadding = topPadding;
        wvObject.SetMargins(leftPadding, topPadding, rightPadding, bottompadding);
        wvObject.SetVisibility(false);
        yield break;
    }

    public IEnumerator OnShowWebview(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get("http://www.google.com");
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
        }
        else
        {
            yield return StartCoroutine(LoadUrl(url));
            wvObject.SetVisibility(true);
            eventShowWV.Invoke();
        }
        www.Dispose();
    }

    IEnumerator LoadUrl(string bommauUrl)
    {
        eventStartLoadWVURL.Invoke();
        // Remote URLs load directly with spaces escaped. Anything else is treated as an html path
        // inside StreamingAssets.
        if (bommauUrl.StartsWith("http"))
        {
            wvObject.LoadURL(bommauUrl.Replace(" ", "%20"));
        }
        else
        {
            // The .jpg and .js files with the same base name are copied to persistent storage
            // before the .html, so the page's files are in place before it loads. For example,
            // pay/index.html first copies pay/index.jpg and pay/index.js. The loop stops at .html.
            string[] exts = new string[] { ".jpg", ".js", ".html" };
            foreach (string ext in exts)
            {
                string url = bommauUrl.Replace(".html", ext);
                var src = Path.Combine(Application.streamingAssetsPath, url);
                var dst = Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                // On Android, StreamingAssets sits inside the package and can only be reached by
                // URL, so it is read through WWW; elsewhere it is a plain file.
                if (src.Contains("://"))
                {  // for Android
                    var www = new WWW(src);
                    yield return www;
                    result = www.bytes;
                    www.Dispose();
                }
                else
                {
                    result = File.ReadAllBytes(src);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.WriteAllBytes(dst, result);
                if (ext == ".html")
                {
                    wvObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }

        // Progress is the plugin's load percentage. The wait ends at 80 rather than 100 and has no
        // timeout.
        yield return new WaitUntil(() => wvObject.Progress() >= 80);
        eventEndLoadLoadWVURL.Invoke();
    }
}
