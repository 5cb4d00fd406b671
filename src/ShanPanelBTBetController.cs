/*
 * The bet panel: shows and hides itself and labels its bet buttons with the amounts setMoneyView
 * gives (min, medium and big from the quick-bet list, all-in from the bet limit). Picking one of
 * them sets the raise amount, which starts at the table bet; the raise button confirms it.
 */
using TMPro;
using UnityEngine;

public class ShanPanelBTBetController : MonoBehaviour
{
    public TextMeshProUGUI textMinDeck;
    public TextMeshProUGUI textMediumDeck;
    public TextMeshProUGUI textBigDeck;
    public TextMeshProUGUI textAllIn;

    private long moneyMinDeck;
    private long moneyMediumDeck;
    private long moneyBigDeck;
    private long moneyAllIn;
    private long moneySelectRaise;
    private bool isbtRiseSummit;

    public long MoneyMinDeck { get => moneyMinDeck; }
    public long MoneyMediumDeck { get => moneyMediumDeck; }
    public long MoneyBigDeck { get => moneyBigDeck; }
    public long MoneyAllIn { get => moneyAllIn; }
    public long MoneySelectRaise { get => moneySelectRaise; }
    public bool IsbtRiseSummit { get => isbtRiseSummit; }

    /// <summary>
    /// A new showing starts with the raise not confirmed.
    /// </summary>
    public void onShowPannelBet()
    {
        isbtRiseSummit = false;
        gameObject.SetActive(true);
    }

    public void onHidePanelBet()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// listQuickBet must hold at least three amounts.
    /// </summary>
    public void setMoneyView(long moneyDeck, ShanQuickBet shanQuickBet)
    {
        moneyMinDeck = shanQuickBet.listQuickBet[0];
        moneyMediumDeck = shanQuickBet.listQuickBet[1];
        moneyBigDeck = shanQuickBet.listQuickBet[2];
        moneyAllIn = shanQuickBet.maxBet;
        moneySelectRaise = moneyDeck;

        textMinDeck.text = ShanUtils.getStringViewMoneyShort(moneyMinDeck);
        textMediumDeck.text = ShanUtils.getStringViewMoneyShort(moneyMediumDeck);
        textBigDeck.text = ShanUtils.getStringViewMoneyShort(moneyBigDeck);
        textAllIn.text = ShanUtils.getStringViewMoneyShort(moneyAllIn);
    }

    public void onClickBetMin()
    {
        moneySelectRaise = moneyMinDeck;
    }

    public void onClickBetMedium()
    {
        moneySelectRaise = moneyMediumDeck;
    }

    public void onClickBetBig()
    {
        moneySelectRaise = moneyBigDeck;
    }

    public void onClickAllIn()
    {
        moneySelectRaise = moneyAllIn;
    }

    public void onClickRaiseSummit()
    {
        isbtRiseSummit = true;
    }
}
