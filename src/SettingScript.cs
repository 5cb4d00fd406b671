/*
 * Lets the player turn sound on or off and log out from a settings popup. Each sound path writes
 * SWITCH_ON or SWITCH_OFF to PlayerPrefs under KEY_MUSIC and sets
 * LocalDataManager.Instance.HasSound to match, so the stored preference and the in-memory flag
 * stay in step. The switch's Animator "State" integer shows the setting: 1 when sound is on, 2
 * when it is off. Showing and hiding go through the PopopAnimController on the same GameObject,
 * and StartPopupAnim sets the switch visual as the popup opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SettingScript : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake; if several instances wake, the last one wins.
    /// </summary>
    public static SettingScript Instance;

    public GameObject soundSwitch;

    /// <summary>
    /// Cleared by OnSoundSwitchClicked and set again by WaitToReTouch 0.2 seconds later, so taps
    /// inside that window are ignored.
    /// </summary>
    private bool canClicked = true;
    void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {




    }

    private void OnToggleSwitchChanged(Toggle newActive)
    {
        SetActiveToggle(newActive);
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void OnLogoutClicked()
    {

        // The logout listener is registered before the request is sent, so a handler is in place
        // when the logout event comes back.
        ServerConnection.Instance.sfs.AddEventListener(Sfs2X.Core.SFSEvent.LOGOUT, ServerConnection.Instance.OnLogout);
        ServerConnection.Instance.sfs.Send(new Sfs2X.Requests.LogoutRequest());
    }

    public void ShowPopupWithAnim()
    {
        GetComponent<PopopAnimController>().OnShow();

    }


    public void HidePopupWithAnim()
    {
        GetComponent<PopopAnimController>().OnHide();

    }

    //再生終了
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


    //animation
    public void StartPopupAnim(int animState, int popupState)
    {

        // Only the OnShow state acts: it sets the switch animation from the stored HasSound so the
        // popup opens showing the current setting.
        CommonData.PopupState state = (CommonData.PopupState)popupState;

        if (state == CommonData.PopupState.OnShow)
        {


            if (LocalDataManager.Instance.HasSound)
            {
                soundSwitch.GetComponent<Animator>().SetInteger("State", 1);
            }
            else
            {
                soundSwitch.GetComponent<Animator>().SetInteger("State", 2);
            }
        }
        else if (state == CommonData.PopupState.OnHide)
        {

        }
    }

    /// <summary>
    /// Takes a bool instead of a toggle, then stores and mirrors the setting the same way as the
    /// other paths.
    /// </summary>
    public void OnToggleSoundChange(bool isActive)
    {
        int switch_type = ConstantData.SWITCH_OFF;
        if (isActive)
        {
            switch_type = ConstantData.SWITCH_ON;
        }

        PlayerPrefs.SetInt(ConstantData.KEY_MUSIC, switch_type);

        if (switch_type == ConstantData.SWITCH_ON)
        {
            LocalDataManager.Instance.HasSound = true;
        }
        else
        {
            LocalDataManager.Instance.HasSound = false;
        }
    }

    /// <summary>
    /// Picks the setting from the toggle's GameObject name; any name other than "ToggleOn" or
    /// "ToggleOff" keeps the SWITCH_OFF default and turns sound off.
    /// </summary>
    private void SetActiveToggle(Toggle newActive)
    {
        int switch_type  = ConstantData.SWITCH_OFF;
        if (newActive.name.Equals("ToggleOff"))
        {
            switch_type = ConstantData.SWITCH_OFF;
        }
        else if (newActive.name.Equals("ToggleOn"))
        {
            switch_type = ConstantData.SWITCH_ON;
        }
        PlayerPrefs.SetInt(ConstantData.KEY_MUSIC, switch_type);

        if (switch_type == ConstantData.SWITCH_ON)
        {
            LocalDataManager.Instance.HasSound = true;
        }
        else
        {
            LocalDataManager.Instance.HasSound = false;
        }
    }


    public void OnSoundSwitchClicked()
    {
        if (canClicked)
        {

            // Flips the current setting: with HasSound true, the switch goes to State 2,
            // SWITCH_OFF is stored, and HasSound becomes false.
            bool hasSound  = LocalDataManager.Instance.HasSound;

            int switch_type = ConstantData.SWITCH_OFF;


            if (hasSound)
            {

                soundSwitch.GetComponent<Animator>().SetInteger("State", 2);

                switch_type = ConstantData.SWITCH_OFF;
            }
            else
            {

                soundSwitch.GetComponent<Animator>().SetInteger("State", 1);

                switch_type = ConstantData.SWITCH_ON;
            }

            PlayerPrefs.SetInt(ConstantData.KEY_MUSIC, switch_type);

            if (switch_type == ConstantData.SWITCH_ON)
            {
                LocalDataManager.Instance.HasSound = true;
            }
            else
            {
                LocalDataManager.Instance.HasSound = false;
            }

            canClicked = false;

            StartCoroutine(WaitToReTouch());

        }
    }


    /// <summary>
    /// Waits 0.2 seconds of scaled game time, then lets the sound switch respond to taps again.
    /// </summary>
    IEnumerator WaitToReTouch()
    {
        yield return new WaitForSeconds(0.2f);
        canClicked = true;

    }

}
