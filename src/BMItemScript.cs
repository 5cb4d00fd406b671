/*
 * Fills one purchasable chip package row and forwards clicks on its buy button. InitItem writes
 * the price, chip amount, promotion text and an icon from the package data, and the owner
 * registers a single parameterless click callback. After a click the button is disabled and a
 * coroutine re-enables it half a second later, which throttles repeated taps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class BMItemScript : MonoBehaviour
{

    void Update()
    {

    }

    public Action itemClickCallback;
    public void InitItem(LocalDataManager.BMChanel chanel, int index, BomMauItemEntity ent)
    {
        string priceText = string.Empty;
        // Only the store channel formats usd as a price. Other channels show the same field with
        // chip formatting. Both are followed by the upper-cased currency code.
        if (chanel == LocalDataManager.BMChanel.GOOGLEPLAY)
        {
            priceText = string.Format("{0} {1}", TextUtils.FormatPrice(ent.usd), ent.currency.ToUpper());
        }
        else
        {
            priceText = string.Format("{0} {1}", TextUtils.FormatChips(ent.usd), ent.currency.ToUpper());
        }
        transform.FindDeepChild("TextPrice").GetComponent<Text>().text = priceText;
        transform.FindDeepChild("TMP.TextChip").GetComponent<TextMeshProUGUI>().text = TextUtils.FormatChips(ent.chip);
        // Shows the old chip amount followed by the bonus percent in a highlight colour. For
        // example, oldChip 100000 and plus 20 gives the formatted 100000 and then +20%.
        string promoteText = string.Format("{0} <color=#FEE17B>+{1}%</color>", TextUtils.FormatChips(ent.oldChip), ent.plus);
        transform.FindDeepChild("TMP.TextPromote").GetComponent<TextMeshProUGUI>().text = promoteText;
        // The index picks the icon and is clamped to the sprite list, so rows past the end reuse
        // the last icon. For example, with 5 sprites an index of 7 becomes 4.
        if (index < 0)
        {
            index = 0;
        }
        else if (index > CommonData.Instance.bmChipIconSprites.Count - 1)
        {
            index = CommonData.Instance.bmChipIconSprites.Count - 1;
        }
        transform.FindDeepChild("ImageChip").GetComponent<Image>().sprite = CommonData.Instance.bmChipIconSprites[index];
    }

    public void OnBuyButtonClicked()
    {
        if (itemClickCallback != null)
        {
            // The callback is optional and runs before the button is disabled; the throttle
            // applies either way.
            itemClickCallback();
        }
        transform.FindDeepChild("ButtonBuy").GetComponent<Button>().interactable = false;
        StartCoroutine(Reactivate());
    }

    IEnumerator Reactivate()
    {
        yield return new WaitForSeconds(0.5f);
        transform.FindDeepChild("ButtonBuy").GetComponent<Button>().interactable = true;
    }

    public void SetOnItemCkicked(Action callback)
    {
        this.itemClickCallback = callback;
    }
}
