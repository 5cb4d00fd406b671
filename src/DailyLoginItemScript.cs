/*
 * Shows one day cell of the daily-login reward grid: its day label, its chip amount, and a today
 * highlight or a received mark taken from a DailyGiftEntity.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyLoginItemScript : MonoBehaviour
{
    public GameObject dayItem;
    public GameObject highlight;
    public GameObject imageChecked;
    public Text textDay;
    public TextMeshProUGUI textChip;


    private void SetIsReceived(bool isToday, bool isRev)
    {
        // Only today's cell gets the highlight. Any received day, today or not, gets the check
        // image and a gray tint of (125,125,125). Nothing is switched off here, so a cell keeps
        // these marks from earlier calls.
        if (isToday)
        {
            highlight.SetActive(true);
            if (isRev)
            {
                imageChecked.SetActive(true);
                dayItem.GetComponent<Image>().color = new Color32(125, 125, 125, 255);
            }
        }
        else
        {
            if (isRev)
            {
                imageChecked.SetActive(true);
                dayItem.GetComponent<Image>().color = new Color32(125, 125, 125, 255);
            }
        }
    }

    public void InitDailyLoginItem(DailyGiftEntity ent)
    {
        // The label uses the localized "Day" text followed by the day number, for example "Day 3".
        textDay.text = LanguageHelper.GetText(LanguageHelper.DAY, "Day") + " " + ent.numDay;
        textChip.text = TextUtils.FormatMoney(ent.chip);
        SetIsReceived(ent.isToday, ent.isRecv);
    }
}
