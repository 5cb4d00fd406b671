/*
 * Keeps the last woken instance in Instance and puts out the selection mark of every mail row
 * under content, skipping children without MailItemScript.
 */
using UnityEngine;

public class LeftBoxMailController : MonoBehaviour
{
    public static LeftBoxMailController Instance;
    // The list the mail rows are put in (MailScript.transformListMail).
    public Transform content;

    void Awake()
    {
        Instance = this;
    }

    public void ResetSelect()
    {
        foreach (Transform child in content)
        {
            MailItemScript item = child.GetComponent<MailItemScript>();
            if (item != null)
            {
                item.HideSelect();
            }
        }
    }
}
