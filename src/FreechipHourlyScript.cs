/*
 * Runs the hourly free-chip countdown. Start requests the info from the server. The info event
 * stores the countdown in seconds and shows the money amount. Update then counts down each frame,
 * writes HH:MM:SS, and controls the receive button. Claiming goes through OnReceiveClicked. The
 * received event triggers a rewards update and a chip fall, then requests the info again, which
 * starts a new countdown. GUI listeners are registered only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class FreechipHourlyScript : MonoBehaviour {
	/// <summary>
	/// Seconds remaining; zero or below means nothing is counting down.
	/// </summary>
	private float leftTime;

    public int Hours;               //Hours to display  
    public int Minutes;             //Minutes to display 
    public int Seconds;

    public UnityEventBool eventFinishedCountDown;

    /// <summary>
    /// True while a countdown is running. It disables the receive button and makes
    /// eventFinishedCountDown receive false.
    /// </summary>
    private bool isCountDown;
    public GameObject panelCountDown;
    public GameObject textCountDown;
    public GameObject buttonReceive;
    public Text textMoney;

        // Use this for initialization
    void Start () {
		leftTime = 0;
		isCountDown = false;
        textCountDown.GetComponent<Text>().text = "00:00:00";
        ServerConnection.Instance.GetHourlyFreechipInfo();
    }

    void OnEnable()
    {
        RegisterGUIEvent();
    }

    void RegisterGUIEvent()
    {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_FREE_CHIP_INFO, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_FREE_CHIP_RECEIVED, OnGUINotify);
    }

    void OnDisable()
    {
        UnRegisterGUIEvent();
    }


    void UnRegisterGUIEvent()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_FREE_CHIP_INFO, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_FREE_CHIP_RECEIVED, OnGUINotify);
    }


    void OnGUINotify(string guiEventType, System.Object value)
    {
        if (guiEventType.Equals(GUIEvent.GUI_FREE_CHIP_INFO))
        {
    		ISFSObject objAll = (ISFSObject)value;
            // Replies without a "countdown" key change nothing.
            if (objAll.ContainsKey("countdown"))
            {
                int money = objAll.GetInt("money");
                bool active = objAll.GetBool("active");
                // The server value is read as an int and stored as seconds, which restarts the
                // timer from that value.
                long countdown = objAll.GetInt("countdown");

                leftTime = countdown;
                textMoney.text = TextUtils.FormatMoney(money);
            }
        }

        else if (guiEventType.Equals(GUIEvent.GUI_FREE_CHIP_RECEIVED))
        {
            ISFSObject objAll = (ISFSObject)value;

            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, null);

            FreechipScript.Instance.ShowChipFall();
            // Requests the info again; its reply sets a new countdown through GUI_FREE_CHIP_INFO.
            ServerConnection.Instance.GetHourlyFreechipInfo();

        }
    }

    public void EndPopupAnim(int animState, int popupState)
    {
        CommonData.PopupState state = (CommonData.PopupState)popupState;

        if (state == CommonData.PopupState.OnShow)
        {
        }
        else if (state == CommonData.PopupState.OnHide)
        {
        }
    }

    public void StartPopupAnim(int animState, int popupState)
    {
        CommonData.PopupState state = (CommonData.PopupState)popupState;
        if (state == CommonData.PopupState.OnHide)
        {
        }
    }

    // Update is called once per frame
    void Update () {
		// Runs only while time remains, so with leftTime at 0 from the start, isCountDown stays
		// false and the button stays enabled.
		if (leftTime > 0) {
            isCountDown = true;
			leftTime -= Time.deltaTime;

            //Calculate Hours and Minutes based on the remainingTime variable  
            Hours = Mathf.FloorToInt(leftTime / 3600);
            // Example: leftTime 3725 gives Hours 1; the 125 seconds left give Minutes 2 and
            // Seconds 5, displayed as "01:02:05".
            Minutes = Mathf.FloorToInt((leftTime - Hours * 3600) / 60);      //Getting the remainder of Hour divisions, and dividing that by 60 will find the amount of minutes  
            Seconds = Mathf.FloorToInt((leftTime - Hours * 3600) % 60);      //Getting the remainder of Minute divisions will give you the amount of seconds

            //What to do when the countdown is complete  
            if (leftTime > 0f)
            {
                string  showText = Hours.ToString("00") + ":" + Minutes.ToString("00") + ":" + Seconds.ToString("00");   //Display the time in the Clock in a HH:MM:SS format  
                textCountDown.GetComponent<Text>().text = showText;
            }
            else
            {
                // The frame that crosses zero shows zeros, ends the countdown and notifies a
                // rewards update once, because leftTime is no longer above 0 on later frames.
                textCountDown.GetComponent<Text>().text = "00:00:00";
                isCountDown = false;
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, null);
            }
        }
        // Applied every frame, and the event is invoked every frame with the same flag.
        buttonReceive.GetComponent<Button>().interactable = !isCountDown;
        eventFinishedCountDown.Invoke(!isCountDown);
	}

    public void OnReceiveClicked()
    {
        ServerConnection.Instance.ReceiveHourlyFreechip();
    }
}
