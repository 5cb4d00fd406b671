/*
 * Two-button popup whose title, message and button labels are set from outside. Either button
 * reports NEGATIVE or POSITIVE to the stored callback and then destroys the popup's whole
 * GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupCommonScript : MonoBehaviour {
    public enum EventType {
        NEGATIVE = 0,
        POSITIVE = 1,
    }

    public Text textTitle, textMessage;
    private System.Action<EventType> popupCallback;

    public GameObject panelPopup;
    public Text textPositive, textNegative;
    void Start () {
        // Moving the panel to last sibling draws it above the other children of its parent.
        panelPopup.transform.SetAsLastSibling();
    }

    public void SetEventCallback(System.Action<EventType> callback)
    {
        // Only one callback is kept, and a later call replaces the earlier one.
        this.popupCallback = callback;
    }

    public void OnButtonPositiveClicked()
    {
        if (popupCallback != null)
        {
            popupCallback(EventType.POSITIVE);
        }
        // The popup is destroyed whether or not a callback was set.
        Destroy(this.gameObject);
    }

    public void OnButtonNegativeClicked()
    {
        if (popupCallback != null)
        {
            popupCallback(EventType.NEGATIVE);
        }
        Destroy(this.gameObject);
    }

    public void SetMessage(string msg)
    {
        // Unlike PopupNoticeScript, there is no null or empty check, so any string, including an
        // empty one, replaces the text.
        textMessage.text = msg;
    }

    public void SetMessageWithFormat(string key, string msg, params object[] args)
    {
        if (textMessage != null && !string.IsNullOrEmpty(msg) && !string.IsNullOrEmpty(key))
        {
        }
    }

    public void SetTitle(string title)
    {
        textTitle.text = title;
    }

    public void SetPositiveLabel(string label) {
        textPositive.text = label;
    }

    public void SetNegativeLabel(string label) {
        textNegative.text = label;
    }
}
