/*
 * Runs a mail popup. It asks the server for the player's mail, rebuilds a list of item buttons
 * from the received MailEntity list, and shows one mail's sender, time and note in a detail area.
 * Results come back through GUIManager events that are registered only while the component is
 * enabled. A list event feeds SetData, and a money-mail event makes it request the mail list
 * again. SetData selects the first mail, and OnClickMail keeps that mail's safeId so the receive
 * button can send it to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MailScript : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this, so the field points at the most recently awoken mail panel.
    /// </summary>
    public static MailScript Instance;
    private System.Action<int> receiveCallback;

    public Transform transformListMail;
    public GameObject mailItemPrefab;


    public Text fromUserDetail, timeDetail, mailContentDetail;
    public GameObject receiveBtn;

    private int safeIdCurrent;


    public RectTransform leftBoxContent;


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The close button is wired before the first request, and mail is requested again each
        // time ShowEmailPopup runs.
        onInitMail();
        ServerConnection.Instance.GetMail();
    }

    void OnEnable()
    {
        // Each registration here is paired with a removal in OnDisable, so the handler is attached
        // only while the component is enabled.
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_REVEIVED_LIST_MAIL, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_REVEIVED_MONEY_MAIL, OnGUINotify);
    }

    void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_REVEIVED_LIST_MAIL, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_REVEIVED_MONEY_MAIL, OnGUINotify);
    }


    public void onInitMail()
    {
        // This needs a descendant named ButtonClose that carries a Button component.
        Button closeButton = TransformDeepChildExtension.FindDeepChild(this.transform, "ButtonClose").GetComponent<Button>();
        closeButton.onClick.AddListener(() =>
        {
            OnClickCloseBtn();
        });
    }

    public void ShowEmailPopup()
    {
        this.GetComponent<PopopAnimController>().OnShow();
        ServerConnection.Instance.GetMail();
    }

    public void CloseEmailPopup()
    {
        this.GetComponent<PopopAnimController>().OnHide();
    }

    private void OnClickCloseBtn()
    {
        Debug.Log("Close Mail");
        CloseEmailPopup();
    }

    private void OnGUINotify(string guiEventType, object value)
    {
        if (guiEventType.Equals(GUIEvent.GUI_REVEIVED_LIST_MAIL))
        {
            Debug.Log("Get List Mail (GUINotify)");
            // The value must be a List<MailEntity> or null; any other type makes this cast throw
            // InvalidCastException.
            this.SetData((List<MailEntity>)value);
        }
        else if (guiEventType.Equals(GUIEvent.GUI_REVEIVED_MONEY_MAIL))
        {
            Debug.Log("Get Received Money Mail (GUINotify)");
            // Claiming money does not edit the shown list locally; the whole list is fetched
            // again.
            ServerConnection.Instance.GetMail();
        }
    }

    public void SetData(List<MailEntity> listMailEntity)
    {
        Debug.Log("Set Data, lisMailEntity: " + listMailEntity?.Count);

        //remove old item
        foreach (Transform child in transformListMail)
        {
            // Every existing row under the list is destroyed before the new rows are built.
            GameObject.Destroy(child.gameObject);
        }

        // This value is only logged; the content position is reset further down regardless.
        Vector3 originalContentPos = leftBoxContent.localPosition;
        Debug.Log("OriContent: " + originalContentPos);

        if (listMailEntity != null && listMailEntity.Count > 0)
        {
            GameObject firstItem = null;
            bool hasFirstItem = false;
            foreach (MailEntity ent in listMailEntity)
            {
                GameObject item = Instantiate(mailItemPrefab);

                if (!hasFirstItem)
                {
                    firstItem = item;
                    hasFirstItem = true;
                }

                MailItemScript mailItemScript = item.GetComponent<MailItemScript>();

                // A mail with money above zero shows the chip attachment and hides the note text.
                // A mail with money 0 shows its note, passed through FormatName with 30.
                if (ent.money > 0.0f)
                {
                    mailItemScript.attachment.SetActive(true);
                    mailItemScript.textChip.text = TextUtils.FormatMoneyWithAbbreviateNumber(ent.money) + " Chip";
                    mailItemScript.textMailContent.gameObject.SetActive(false);
                    mailItemScript.IsHasAttach = true;

                }
                else
                {
                    mailItemScript.attachment.SetActive(false);
                    mailItemScript.textChip.gameObject.SetActive(false);
                    mailItemScript.textMailContent.gameObject.SetActive(true);
                    mailItemScript.textMailContent.text = TextUtils.FormatName(ent.note, 30);
                    mailItemScript.IsHasAttach = false;
                }

                // Since C# 5 a foreach variable is fresh on each pass, so each button's lambda
                // keeps its own ent and item.
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    this.OnClickMail(ent, item.GetComponent<MailItemScript>());
                });

				mailItemScript.textFromUser.text = TextUtils.FormatName(ent.fromUser, 17);
                mailItemScript.textTime.text = ent.time;

                item.transform.SetParent(transformListMail, false);
            }
            Debug.Log("Reset View Mail");
            // firstItem was set on the first pass and cannot be null here, because Count is above
            // zero. Opening the first mail fills the detail area at once.
            this.OnClickMail(listMailEntity[0], firstItem.GetComponent<MailItemScript>());

            // Setting anchoredPosition to (0, 0) returns the left list content to its anchor after
            // a refresh.
            leftBoxContent.anchoredPosition = new Vector2(0, 0);

        }
        else
        {
            // A null or empty list clears the detail texts and hides the receive button.
            ResetDetail();
        }
    }

    private void OnClickMail(MailEntity ent, MailItemScript mailItemScript)
    {
        Debug.Log("On Click Mail");
        // The previous highlight is cleared through LeftBoxMailController before this item is
        // highlighted.
        LeftBoxMailController.Instance.ResetSelect();
        fromUserDetail.text = TextUtils.FormatName(ent.fromUser, 17); 
        timeDetail.text = ent.time;
        mailContentDetail.text = ent.note;
        mailItemScript.DisplaySelect();
        safeIdCurrent = ent.safeId;
        // IsHasAttach was set in SetData, so the receive button shows only for mails whose money
        // was above zero.
        if (mailItemScript.IsHasAttach)
        {
            receiveBtn.SetActive(true);
        }
        else
        {
            receiveBtn.SetActive(false);
        }
    }

    public void OnClickReceive()
    {
        // This sends the id of the last mail opened. If no mail has been opened yet, it sends the
        // field's default of 0.
        ServerConnection.Instance.SendGetSafe(safeIdCurrent);
        Debug.Log("GetSafe");
    }

    private void ResetDetail()
    {
        // safeIdCurrent is left unchanged here; only the texts and the button are reset.
        fromUserDetail.text = string.Empty;
        timeDetail.text = string.Empty;
        mailContentDetail.text = string.Empty;
        receiveBtn.SetActive(false);
    }
}
