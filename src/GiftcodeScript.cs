/*
 * Submits the typed gift code to the server. When the server confirms a gift code, it clears the
 * input field and shows a localized notice. It listens for that confirmation only while the object
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class GiftcodeScript : MonoBehaviour {

    public InputField inputField;

    void OnEnable() {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_GIFTCODE_RECEIVED, OnGUIEventNotify);
    }

    void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_GIFTCODE_RECEIVED, OnGUIEventNotify);
    }

    void OnGUIEventNotify(string guiEventType, System.Object value)
    {
        if (guiEventType.Equals(GUIEvent.GUI_GIFTCODE_RECEIVED))
        {
            // Cleared before the notice is shown, so the next code starts from an empty field.
            inputField.text = string.Empty;

            string message = LanguageHelper.GetText(LanguageHelper.MONEY_SENT_INBOX, "Money has sent to your inbox");
            string title = LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice");
            PopupManager.Instance.ShowNoticePopup(title, message, null);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void OnSubmitClicked()
    {
        // Sends the raw field text as typed.
        ServerConnection.Instance.SubmitGiftCode(inputField.text);
    }
}
