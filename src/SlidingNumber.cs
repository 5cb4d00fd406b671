/*
 * Shows a number on its text, counting from the number shown to the new one in 20 frames as
 * MoneyBarScript does. A new number stops a count still running and counts on from where it was.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class SlidingNumber : MonoBehaviour
{
    public TextMeshProUGUI textNumber;

    private long shownNumber;
    private IEnumerator countNumber;

    public void SetNumber(long number)
    {
        if (countNumber != null)
        {
            StopCoroutine(countNumber);
        }
        countNumber = countTo(number);
        StartCoroutine(countNumber);
    }

    private IEnumerator countTo(long targetNumber)
    {
        int countChange = 20;
        long startNumber = shownNumber;
        for (int i = 1; i <= countChange; i++)
        {
            shownNumber = startNumber + (targetNumber - startNumber) * i / countChange;
            textNumber.text = TextUtils.FormatMoney(shownNumber);
            yield return new WaitForEndOfFrame();
        }
    }
}
