/*
 * One mail row's view: texts and attachment set by others, and a selected mark that DisplaySelect
 * and HideSelect switch on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItemScript : MonoBehaviour
{
    public GameObject attachment;
    public Text textChip;
    public Text textMailContent;
    public Text textFromUser;
    public Text textTime;
    // Shown while this row is the selected mail.
    public GameObject selectedMark;

    public bool IsHasAttach { get; set; }

    public void DisplaySelect()
    {
        selectedMark.SetActive(true);
    }

    public void HideSelect()
    {
        selectedMark.SetActive(false);
    }
}
