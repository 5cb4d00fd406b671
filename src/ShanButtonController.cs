/*
 * Sends card-action calls to either the dealer panel or the normal player panel according to
 * IsDealer, and passes bet calls and amounts through to the bet controller. Two flags remember
 * whether the card buttons or the bet buttons are showing, so the game-state handlers only hide
 * what was shown. IsDealer must be set before these calls, because every routed method reads it at
 * the moment it is called.
 */
using TMPro;
using UnityEngine;

public class ShanButtonController : MonoBehaviour
{
    public ShanPanelBtDealer shanPanelBtDealer;

    public ShanPanelBtUserNormal shanPanelBtUserNormal;

    public ShanPanelBTBetController shanPanelBTBetController;

    public SlidingNumber viewMoneyBank;

    private bool isDealer;

    /// <summary>
    /// Set by onShowGetMoreCard and cleared by onHideGetMoreCard; onHideGetMoreCardPlayer and
    /// onHideGetMoreCardDealer leave it unchanged.
    /// </summary>
    private bool isShowBTCard;

    /// <summary>
    /// Set and cleared only by onShowButonBet and onHideButtonBet.
    /// </summary>
    private bool isShowBTBet;


    public bool IsDealer { get => isDealer; set => isDealer = value; }

    void Start()
    {
    }

    void Update()
    {

    }

    public void onShowButonBet()
    {
        shanPanelBTBetController.onShowPannelBet();


        isShowBTBet = true;

    }
    public void onHideButtonBet()
    {
        shanPanelBTBetController.onHidePanelBet();
        isShowBTBet = false;

    }

    public bool isBtRaiseIsBetSummit()
    {
        return shanPanelBTBetController.IsbtRiseSummit;
    }

    public long getMoneyRaiseSelect()
    {

        return shanPanelBTBetController.MoneySelectRaise;

    }

    public long getMoneyBtMin()
    {

        return shanPanelBTBetController.MoneyMinDeck;

    }

    public long getMoneyBtMedium()
    {
        return shanPanelBTBetController.MoneyMediumDeck;
    }
    public long getMoneyBtBig()
    {

        return shanPanelBTBetController.MoneyBigDeck;
    }

    public long getMoneyMax()
    {
        return shanPanelBTBetController.MoneyAllIn;
    }

    /// <summary>
    /// moneyDeck and the quick-bet presets go to the bet panel, which supplies the amounts the
    /// getters above return.
    /// </summary>
    public void setButtonBet(long moneyDeck, ShanQuickBet shanQuickBet)
    {
        shanPanelBTBetController.setMoneyView(moneyDeck, shanQuickBet);
    }

    public int getIndexButtonSelect()
    {

        // Reads the chosen button from whichever panel matches the current role.
        if (isDealer)
        {
            return shanPanelBtDealer.ChoseButton;
        }

        return shanPanelBtUserNormal.ChoseButton;


    }


    public void onShowGetMoreCard()
    {
        if (isDealer)
        {
            shanPanelBtDealer.onShowGetMoreCard();
        }
        else
        {
            shanPanelBtUserNormal.onShowGetMoreCard();
        }
        isShowBTCard = true;
    }

    public void onHideGetMoreCard()
    {
        if (isDealer)
        {
            shanPanelBtDealer.onHideGetMoreCard();
        }
        else
        {
            shanPanelBtUserNormal.onHideGetMoreCard();
        }

        isShowBTCard = false;

    }

    /// <summary>
    /// Hides the player panel's buttons whatever IsDealer is.
    /// </summary>
    public void onHideGetMoreCardPlayer()
    {

        shanPanelBtUserNormal.onHideGetMoreCard();

    }

    public void onHideGetMoreCardDealer()
    {
        shanPanelBtDealer.onHideGetMoreCard();
    }

    public void onHideShow3Card()
    {
        if (isDealer)
        {
            shanPanelBtDealer.onHideShow3Card();
        }
    }


    /// <summary>
    /// Works as a toggle: if the panel's chosen button is already 1, the light goes off; otherwise
    /// it goes on. The methods below follow the same pattern with 0 for show-3-card and 2 for
    /// show-all.
    /// </summary>
    public void onLightOnGetMoreCard()
    {

        if (isDealer)
        {


            if (shanPanelBtDealer.ChoseButton == 1)
            {
                shanPanelBtDealer.onLightOfGetMoreCard();
            }
            else
            {
                shanPanelBtDealer.onLightOnGetMoreCard();
            }

        }
        else
        {

            if (shanPanelBtUserNormal.ChoseButton == 1)
            {

                shanPanelBtUserNormal.onLightOffGetMoreCard();
            }
            else
            {
                shanPanelBtUserNormal.onLightOnGetMoreCard();
            }
        }
    }

    public void onLightOnShow3Card()
    {

        // Does nothing for a non-dealer.
        if (isDealer)
        {

            if (shanPanelBtDealer.ChoseButton == 0)
            {
                shanPanelBtDealer.onLightOfShow3Card();
            }
            else
            {
                shanPanelBtDealer.onLightShow3Card();
            }
        }
    }

    public void onLightOnShowCancel()
    {

        // Only the player panel is asked to light cancel; for the dealer this does nothing.
        if (!isDealer)
        {
            shanPanelBtUserNormal.onLightOnCancel();

        }

    }

    public void onLightOnShowAll()
    {
        if (isDealer)
        {

            if (shanPanelBtDealer.ChoseButton == 2)
            {
                shanPanelBtDealer.onLightOfShowAll();
            }
            else
            {
                shanPanelBtDealer.onLightShowAll();
            }
        }
    }


    /// <summary>
    /// Hides the card buttons only when they are showing and the new state is STATE_MSG_SHOWDOWN;
    /// in other states they stay.
    /// </summary>
    public void onHideBtCardChangeState(int gameState)
    {
        if (isShowBTCard)
        {

            //state hide
            if (gameState == ShanUtils.STATE_MSG_SHOWDOWN)
            {
                onHideGetMoreCard();
            }
        }
    }

    /// <summary>
    /// Same rule for the bet buttons, which are hidden at STATE_MSG_DEALCARDS.
    /// </summary>
    public void onHideBtChipChangeState(int gameState)
    {
        if (isShowBTBet)
        {

            //state hide
            if (gameState == ShanUtils.STATE_MSG_DEALCARDS)
            {
                onHideButtonBet();
            }
        }
    }


    /// <summary>
    /// Hides the bet buttons whatever the state, as long as they are showing.
    /// </summary>
    public void onHideBtChipChangeState()
    {
        if (isShowBTBet)
        {


            onHideButtonBet();

        }
    }

    public void onViewMoneyBank(long moneyBank)
    {

        viewMoneyBank.SetNumber(moneyBank);
    }

    /// <summary>
    /// Resets both panels, not just the one for the current role.
    /// </summary>
    public void resetButtonSelect()
    {
        shanPanelBtDealer.Reset();
        shanPanelBtUserNormal.Reset();
    }
}
