/*
 * Shows the player's chip balance and animates later changes over 20 frames. Balances arrive
 * through the GUI_USER_VARIABLE_UPDATE_MONEY event. The first one sets the text at once, and later
 * ones count up from the amount currently shown. currentChip follows the shown value while the
 * coroutine runs, so a balance arriving mid-animation continues from there.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class MoneyBarScript : MonoBehaviour
{
    public TextMeshProUGUI textCurrentChip;
    private double currentChip;
    /// <summary>
    /// While this is true, the next balance is written directly with no count-up.
    /// </summary>
    private bool isFirstShow = true;
    private Coroutine countUp;

    private void OnEnable()
    {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, OnUpdateMoney);
    }

    public void Start()
    {
        // OnEnable runs before Start, so this bar's listener is already registered when the stored
        // profile money is broadcast.
        if (LocalDataManager.Instance.UserProfile != null)
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, LocalDataManager.Instance.UserProfile.money);
    }

    private void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, OnUpdateMoney);
    }

    private void OnUpdateMoney(string guiEventType, object value)
    {
        // The value must be a boxed double; a boxed int or float makes this unboxing cast throw.
        double newChip = (double)value;
        if (isFirstShow == false)
        {
            UpdateChip(newChip);
        }
        else
        {
            isFirstShow = false;
            SetCurrentChip(newChip);
        }
    }


    private IEnumerator UpdateTextChip(double lastChip, double targetChip, TextMeshProUGUI textChip)
    {
        int countChange = 20;
        // The step is truncated toward zero. For example, from 1000 to 1050 the step is (int)2.5 =
        // 2, so the text reaches 1040 after 20 steps.
        int stepChip = (int)((targetChip - lastChip) / countChange);
        double shownChip = lastChip;

        while (countChange > 0)
        {
            shownChip += stepChip;
            textChip.text = TextUtils.FormatChips(shownChip);
            currentChip = shownChip;
            countChange--;

            // Each step waits for the end of a frame, so the count-up lasts about 20 frames.
            yield return new WaitForEndOfFrame();
        }
        // The final write makes the text land exactly on the target despite the truncated steps,
        // e.g. 1040 becomes 1050.
        textChip.text = TextUtils.FormatChips(targetChip);
        currentChip = targetChip;
    }

    public void UpdateChip(double lastChip, double targetChip)
    {
        // With no text assigned, nothing runs and currentChip stays unchanged.
        if (textCurrentChip != null)
        {
            // A newer balance takes over from the count-up under way, from the amount shown.
            if (countUp != null)
            {
                StopCoroutine(countUp);
            }
            countUp = StartCoroutine(UpdateTextChip(lastChip, targetChip, textCurrentChip));
        }

    }

    public void UpdateChip(double targetChip)
    {
        UpdateChip(currentChip, targetChip);
    }

    public void SetCurrentChip(double chip)
    {
        textCurrentChip.text = TextUtils.FormatChips(chip);
        currentChip = chip;
    }
}
