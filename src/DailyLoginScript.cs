/*
 * Requests the daily-login table from the server and rebuilds the day cells each time the reply
 * event arrives. Every entry in the reply is stored by day number in mapDailyLogin and pushed to
 * its DailyLoginItemScript. The receive button and eventReceiveChipToday reflect whether today's
 * gift is still unclaimed. Clicking the button asks the server to claim. The claim-confirmed event
 * plays the chip fall and asks for the table again, so the cells refresh through the same path.
 * GUI listeners are registered only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class DailyLoginScript : MonoBehaviour
{
    /// <summary>
    /// Keyed by numDay; a newer reply overwrites the entry for the same day.
    /// </summary>
    private Dictionary<int, DailyGiftEntity> mapDailyLogin;

    public List<Transform> dailyItemList;
    public GameObject buttonReceive;
	
	public UnityEventBool eventReceiveChipToday;
	

    void Start()
    {
        // The map is created here, before the first info request goes out.
        mapDailyLogin = new Dictionary<int, DailyGiftEntity>();
        ServerConnection.Instance.GetDailyLoginInfo();
    }

    private void OnEnable()
    {
        RegisterGUIEvent();
    }

    private void OnDisable()
    {
        UnRegisterGUIEvent();
    }

    public void RegisterGUIEvent()
    {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_FREECHIP_DAILY_LOGIN, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_DAILY_LOGIN_RECEIVED, OnGUINotify);
    }

    public void UnRegisterGUIEvent()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_FREECHIP_DAILY_LOGIN, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_DAILY_LOGIN_RECEIVED, OnGUINotify);
    }

    private void OnGUINotify(string guiEventType, System.Object value)
    {
        if (guiEventType.Equals(GUIEvent.GUI_FREECHIP_DAILY_LOGIN))
        {
            ISFSObject objAll = (ISFSObject)value;
            ISFSArray ret = objAll.GetSFSArray("ret");
            // The "today" value from the reply is compared with each entry's numDay to mark the
            // current day.
            int today = objAll.GetInt("today");

            // An empty or missing array leaves the cells and the button as they were.
            if (ret == null || ret.Size() == 0)
            {
                return;
            }
            for (int i = 0; i < ret.Size(); i++)
            {
                ISFSObject objSub = ret.GetSFSObject(i);
                int numDay = objSub.GetInt("numDay");
                int chip = objSub.GetInt("chip");
                int chipBonus = objSub.GetInt("chipBonus");
                bool isRecv = objSub.GetBool("isRecv");

                bool isToday = false;
                if (today == numDay)
                {
                    isToday = true;
                }

                DailyGiftEntity ent = new DailyGiftEntity(numDay, chip, chipBonus, isRecv, isToday);
                if (mapDailyLogin.ContainsKey(numDay))
                {
                    mapDailyLogin[numDay] = ent;

                }
                else
                {
                    mapDailyLogin.Add(numDay, ent);
                }
            }

            if (mapDailyLogin.Count > 0)
            {
                foreach (KeyValuePair<int, DailyGiftEntity> pair in mapDailyLogin)
                {
                    // Day numbers are 1-based, so numDay 1 fills dailyItemList[0]. Every numDay
                    // must fall between 1 and the list's length.
                    dailyItemList[pair.Key - 1].GetComponent<DailyLoginItemScript>().InitDailyLoginItem(pair.Value);
                }

                // If today has no entry in the map, the button and the event are left untouched.
                if (mapDailyLogin.ContainsKey(today))
                {
                    // The button is shown only while today's gift is unclaimed, and the event
                    // receives the same flag.
                    buttonReceive.SetActive(!mapDailyLogin[today].isRecv);
                    eventReceiveChipToday.Invoke(!mapDailyLogin[today].isRecv);
                    if (buttonReceive.activeSelf)
                    {
                        buttonReceive.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            ServerConnection.Instance.ReceiveDailyLogin();
                        });
                    }
                }
            }
        }

        else if (guiEventType.Equals(GUIEvent.GUI_DAILY_LOGIN_RECEIVED))
        {
            ISFSObject objAll = (ISFSObject)value;
            long moneyRecv = objAll.GetLong("moneyRecv");
            long curMoney = objAll.GetLong("curMoney");

            FreechipScript.Instance.ShowChipFall();
            // Requests the table again; its reply comes back through GUI_FREECHIP_DAILY_LOGIN and
            // redraws the cells and the button.
            ServerConnection.Instance.GetDailyLoginInfo();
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

    public void ShowChipFallAnim()
    {
        FreechipScript.Instance.ShowChipFall();
    }

}
