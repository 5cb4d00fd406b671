/*
 * Drives the profile popup. It fills name, id, vip, money and avatar from
 * LocalDataManager.Instance.UserProfile, builds a selectable avatar list, and sends avatar and
 * name changes through ServerConnection. While the component is enabled it listens for avatar and
 * name update events to refresh the header; while the popup is shown it also listens for name
 * updates to refresh the rename controls. Renaming is a two-step flow with RenameScript: the
 * rename button sets currentChangeNameStatus, SetNameView opens the rename popup, and that popup's
 * OK button calls OnClickOkBtn here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine.UI;
using Sfs2X.Requests;

public class ProfileScript : MonoBehaviour {
    public GameObject pfUserIDTxt;
    public GameObject pfUserVipTxt;
    public TextMeshProUGUI pfUserMoneyTxt;
    public GameObject pfAvtPn;

    /// <summary>
    /// Assigned in Awake, so each new instance replaces the previous one.
    /// </summary>
    public static ProfileScript Instance;

    /** Rename **/
    public GameObject pfRenameBtn;
    public GameObject pfUserNameTxt;

    public GameObject pfListAvtItemContent;
    public GameObject pfAvtItemPrefab;

    /// <summary>
    /// True once the rename button is pressed; SetNameView opens the rename popup only while this
    /// is true and a free rename is allowed. It is reset by SetupData, OnClickOkBtn and
    /// RenameScript.HidePopupWithAnim.
    /// </summary>
    public bool currentChangeNameStatus;

    /// <summary>
    /// Avatar type picked in the list. OnClickSetAvtBtn compares it with the stored profile to
    /// decide whether to send an update.
    /// </summary>
    private int currentAvtSelected;

    public GameObject renameScript;

    public InputField rnUserRenameIp;

    public GameObject popupNotice;
    public GameObject canvasMain;

    public GameObject avatarTop;
    public TextMeshProUGUI usernameTop;

    void Awake()
    {
        Instance = this;

    }

    // Use this for initialization
    void OnEnable()
    {
        // Paired with the removals in OnDisable, so the header handlers run only while this
        // component is enabled.
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_AVT, UpdateUserAvatar);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, UpdateUserName);
    }

    // Update is called once per frame
    void Update () {
    }

    private void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_AVT, UpdateUserAvatar);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, UpdateUserName);
    }

    /// <summary>
    /// Ignores its arguments and reloads the header avatar from the stored profile.
    /// </summary>
    public void UpdateUserAvatar(string guiEventType, object value) {
        if (avatarTop != null)
        {
            avatarTop.GetComponent<ZhipaiAvatarScript>().LoadAvatar(LocalDataManager.Instance.UserProfile.avatar,
                LocalDataManager.Instance.UserProfile.avatarType);
        } else
        {
            Debug.Log("Avartop is Null");
        }
    }

    public void UpdateUserName(string guiEventType, object value) {
        if (usernameTop != null) {
            // Uses the stored profile's full name, passing 30 as the length argument; the popup's
            // own name label passes 15.
            usernameTop.text =
                TextUtils.FormatName(LocalDataManager.Instance.UserProfile.fullName, 30);
        }
        else
        {
            Debug.Log("UsernameTop is null");
        }
    }

    public void HidePopupWithAnim() {
        this.GetComponent<PopopAnimController>().OnHide();
        // Removes the listener that ShowPopupWithAnim adds, so Show and Hide are meant to be
        // called in pairs.
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, UpdatedUserNameCallBack);
        Debug.Log("CCNS: " + currentChangeNameStatus);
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

        if (state == CommonData.PopupState.OnShow)
        {

        }
        else if (state == CommonData.PopupState.OnHide)
        {
        }
    }

    /// <summary>
    /// Stores on or off in PlayerPrefs under KEY_MUSIC and mirrors the same choice into
    /// LocalDataManager.HasSound.
    /// </summary>
    public void OnToggleSoundChange(bool isActive) {
        int soundValue = ConstantData.SWITCH_OFF;
        if (isActive) {
            soundValue = ConstantData.SWITCH_ON;
        }
        PlayerPrefs.SetInt(ConstantData.KEY_MUSIC, soundValue);

        if (soundValue == ConstantData.SWITCH_ON)
        {
            LocalDataManager.Instance.HasSound = true;
        }
        else {
            LocalDataManager.Instance.HasSound = false;
        }
    }

    public void ShowPopupWithAnim() {
        Debug.Log("Show Popup");
        this.GetComponent<PopopAnimController>().OnShow();
        // Moves the avatar list content 10 world units down from wherever it currently is each
        // time the popup is shown.
        pfListAvtItemContent.transform.position = new Vector3(pfListAvtItemContent.transform.position.x,
            pfListAvtItemContent.transform.position.y - 10,
            pfListAvtItemContent.transform.position.z);

        this.UpdateData();

        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, UpdatedUserNameCallBack);
    }

    public void UpdatedUserNameCallBack(string guiEventType, object value) {
        SetNameView();
    }

    public void UpdateData() {
        this.SetupData();
    }

    /// <summary>
    /// Resets the rename status first so that SetNameView does not reopen the rename popup, then
    /// fills every field from the stored profile.
    /// </summary>
    private void SetupData() {
        currentAvtSelected = 0;
        currentChangeNameStatus = false;
        this.SetNameView();
        this.SetName(LocalDataManager.Instance.UserProfile.fullName);
        this.SetUserId(LocalDataManager.Instance.UserProfile.userId);
        this.SetUserVip(LocalDataManager.Instance.UserProfile.vip);
        this.SetUserMoney(LocalDataManager.Instance.UserProfile.money);
        this.currentAvtSelected = LocalDataManager.Instance.UserProfile.avatarType;
        this.SetUserAvatar(LocalDataManager.Instance.UserProfile.avatar, currentAvtSelected);
        this.SetAvatarItemList(CommonData.Instance.avatarSprites, currentAvtSelected);
    }

    public void SetUserAvatar(string avatar, int avatarType) {
        pfAvtPn.GetComponent<ZhipaiAvatarScript>().LoadAvatar(avatar, avatarType);
        currentAvtSelected = avatarType;

    }

    /// <summary>
    /// If a free rename is no longer allowed, the rename popup and button are hidden. Otherwise the
    /// button is shown, and the popup opens only after the rename button was pressed.
    /// </summary>
    private void SetNameView() {
        if (!LocalDataManager.Instance.UserProfile.isFreeUpdateName) {
            Debug.Log("Rename Completed");
            if (renameScript != null)
            {
                renameScript.GetComponent<RenameScript>().HidePopupWithAnim();
                pfRenameBtn.SetActive(false);
            }
            else {
                Debug.Log("RenameScript is Null");
            }
        }
        else {
            pfRenameBtn.SetActive(true);
            if (currentChangeNameStatus) {
                if (renameScript != null)
                {
                    Debug.Log("Renaming.....");
                    renameScript.GetComponent<RenameScript>().ShowPopupWithAnim();
                }
                else {
                    Debug.Log("RenameScript is Null");
                }
            }
            else {
                Debug.Log("Not yet Rename");
            }
        }
    }

    public void SetName(string name) {
        pfUserNameTxt.GetComponent<Text>().text = TextUtils.FormatName(name, 15);
    }

    public void SetUserId(int userId) {
        pfUserIDTxt.GetComponent<Text>().text = TextUtils.FormatName(userId.ToString(), 15);
    }

    public void SetUserVip(int userVip) {
        pfUserVipTxt.GetComponent<Text>().text = TextUtils.FormatName(userVip.ToString(), 15);
    }

    public void SetUserMoney(double money) {
        pfUserMoneyTxt.text = TextUtils.FormatMoneyWithAbbreviateNumber((float)money);
    }

    /// <summary>
    /// Destroys the existing items, then creates one item per non-null sprite. Index keeps the
    /// sprite's list position, so skipped nulls do not shift the indices, and the item whose index
    /// equals currentAvatarType is highlighted.
    /// </summary>
    public void SetAvatarItemList(List<Sprite> avatars, int currentAvatarType) {
        Debug.Log("Set Avatar");
        if (avatars != null) {
            Debug.Log("Count: " + avatars.Count);
            foreach (Transform child in pfListAvtItemContent.transform) {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < avatars.Count; i++)
            {
                if (avatars[i] != null)
                {
                    GameObject item = Instantiate(pfAvtItemPrefab);
                    var avtItemScript = item.GetComponent<ZhipaiAvatarItemScript>();
                    avtItemScript.pfAvtItemImg.sprite = avatars[i];
                    avtItemScript.Index = i;
                    avtItemScript.onAvatarItemEvent = (int idx) =>
                    {
                        // Clicking an item only previews it and records the choice; nothing is
                        // sent until OnClickSetAvtBtn.
                        this.SetUserAvatar(string.Empty, idx);
                    };

                    item.transform.SetParent(pfListAvtItemContent.transform, false);

                    if (i == currentAvatarType)
                    {
                        item.GetComponent<ZhipaiAvatarItemScript>().SetCurrentAvatar();
                        item.GetComponent<ZhipaiAvatarItemScript>().pfAvtItemHightLight.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /***Handle***/

    public void OnClickSetAvtBtn() {
        // Sends an update only when the picked type differs from the stored profile's avatarType.
        if (currentAvtSelected != LocalDataManager.Instance.UserProfile.avatarType)
        {
            Debug.Log("Different Avatar");
            ServerConnection.Instance.SocketSendUpdateUserAvt(currentAvtSelected);
            Debug.Log("CCNS: " + currentChangeNameStatus);
        }
    }

    public void OnClickRenameBtn() {
        Debug.Log("Current Change: ");
        this.currentChangeNameStatus = true;
        SetNameView();
    }

    public void OnClickOkBtn() {
        currentChangeNameStatus = false;
        // Empty input sends nothing; the input text stays in the field either way.
        if (!string.IsNullOrEmpty(rnUserRenameIp.text)) {
            ServerConnection.Instance.SocketSendUpdateUserName(rnUserRenameIp.text);
        }       
    }

    /// <summary>
    /// Shows the name typed in the input field rather than the stored one, clears the field, then
    /// re-evaluates the rename controls.
    /// </summary>
    public void UpdateWhenUsernameValid() {
        SetName(rnUserRenameIp.text);
        rnUserRenameIp.text = string.Empty;
        this.SetNameView();
    }

    public void UpdateWhenUsernameInvalid(int code, string msg)
    {
        Debug.Log("Error: " + code);
        Debug.Log("Error Msg: " + msg);
        // Creates a notice popup under canvasMain with a localized title and the localized error
        // text for the code.
        GameObject popupObject = Instantiate(popupNotice);
        popupObject.GetComponent<PopupNoticeScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
        popupObject.GetComponent<PopupNoticeScript>().SetMessage(LanguageHelper.GetErrText(code, msg));
        popupObject.transform.SetParent(canvasMain.transform, false);
    }
}
