/*
 * Drives the lobby's bottom bar. Start wires the profile, mail and settings buttons to open their
 * popups through each popup script's Instance, and it wires the shop button too when
 * LocalDataManager reports IsBM. OnEnable adds two GUIManager listeners and OnDisable removes the
 * same two, so the inbox handler is attached only while the component is enabled. When an inbox
 * update arrives, the mail notification icon is shown or hidden from ServerConnection's inbox
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomBarScript : MonoBehaviour {


    public GameObject bottomBar;

    // Use this for initialization
    void Start () {
        InitBottomBar();
    }

    void OnEnable()
    {
        RegisterGUIEvent();
    }

    /// <summary>
    /// Called from Start, which Unity runs once per component, so each button gets one listener
    /// even if the component is disabled and re-enabled. This code only ever activates ShopBar;
    /// when IsBM is false, ShopBar is left in whatever state the scene gives it.
    /// </summary>
    private void InitBottomBar()
    {
        bottomBar.transform.FindDeepChild("ButtonShowProfile").GetComponent<Button> ().onClick.AddListener (() => {
            OnClickProfile ();
        });
        bottomBar.transform.FindDeepChild("ButtonMail").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickEmail();
        });
        bottomBar.transform.FindDeepChild("ButtonSetting").GetComponent<Button> ().onClick.AddListener (() => {
            OnClickSetting ();
        });
        if (LocalDataManager.Instance.IsBM())
        {
            bottomBar.transform.FindDeepChild("ShopBar").gameObject.SetActive(true);
            bottomBar.transform.FindDeepChild("ButtonShop").GetComponent<Button>().onClick.AddListener(() =>
            {
                ShowBMPanel();
            });
        }
    }


    private void RegisterGUIEvent()
    {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU, OnGUINotify);
    }

    /// <summary>
    /// Both registered events arrive here, but only the inbox event does anything; the ISMAU update
    /// passes through without effect.
    /// </summary>
    void OnGUINotify(string guiEventType, object value)
    {
        if (guiEventType.Equals(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX))
        {
            UpdateGUIInboxNumber();
        }
    }

    private void UpdateGUIInboxNumber()
    {
        // A count of 1 or more shows the mail icon; 0 or a negative count hides it.
        int numberInbox = ServerConnection.Instance.GetInboxNumber();
        if (numberInbox > 0)
        {
            bottomBar.transform.FindDeepChild("NotificationIconMail").gameObject.SetActive(true);
        }
        else
        {
            bottomBar.transform.FindDeepChild("NotificationIconMail").gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU, OnGUINotify);
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// IsBM is checked again at click time, so the shop popup does not open if the flag has turned
    /// false since Start wired the button.
    /// </summary>
    private void ShowBMPanel()
    {
        if (LocalDataManager.Instance.IsBM())
        {
            BMScript.Instance.ShowPopupWithAnim();
        }
    }

    public void OnClickSetting()
    {
        Debug.Log("OnClickSetting");
        SettingScript.Instance.ShowPopupWithAnim();
    }

    public void OnClickEmail()
    {
        MailScript.Instance.ShowEmailPopup();
        Debug.Log("OnClickEmail");
    }

    public void OnClickProfile()
    {
        Debug.Log("OnClickProfile");
        ProfileScript.Instance.ShowPopupWithAnim();
    }
}
