/*
 * Single-button notice popup. The title and message are filled only when non-empty, and the OK
 * button runs the optional callback and then removes the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupNoticeScript : MonoBehaviour
{
    /// <summary>
    /// Each popup's Awake overwrites this, so it refers to the newest notice popup.
    /// </summary>
    public static PopupNoticeScript Instance;
    public Text textMessage;
    public Text textTitle;
    private System.Action popupCallback;
    public GameObject panelPopup;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        panelPopup.transform.SetAsLastSibling();
    }

    public void SetMessage(string msg)
    {
        // A null or empty message leaves the prefab's existing text in place.
        if (textMessage != null && !string.IsNullOrEmpty(msg))
        {
            textMessage.text = msg;
        }
    }

    public void SetMessageWithFormat(string key, string msg, params object[] args)
    {
        if (textMessage != null && !string.IsNullOrEmpty(msg) && !string.IsNullOrEmpty(key))
        {
        }
    }

    public void SetTitle(string title)
    {
        if (textTitle != null && !string.IsNullOrEmpty(title))
        {
            textTitle.text = title;
        }
    }

    public void SetOnCallback(System.Action callback)
    {
        this.popupCallback = callback;
    }

    public void OnButtonOKClicked()
    {
        if (popupCallback != null)
        {
            popupCallback();
        }
        // Detaching first removes the panel from its parent's children at once, because Destroy
        // only takes effect later in the frame.
        panelPopup.transform.parent = null;
        Destroy(panelPopup);
    }
}
