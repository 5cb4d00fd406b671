/*
 * Reads one player's end-of-round result from a SmartFoxServer object into public fields, and
 * marks the entity as failed instead of throwing when the data doesn't fit.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEndInfoEntity
{

    public int playerId;
    public int pointCard;
    public List<int> listCardIndex;
    public long money;
    public bool isPlayerWin;
    public int countNhanWin;
    public bool isDealer;

    public long bankMoney;

    public long betMoney;

    public bool isError;

    public PlayerEndInfoEntity(SFSObject dataInfo)
    {
        // Stays true unless every read below succeeds. Fields read before a failure keep their
        // values, so callers need to check isError first.
        isError = true;
        try
        {
            playerId = dataInfo.GetInt("playerId");
            pointCard = dataInfo.GetInt("total");
            SFSArray playerCardsArray = (SFSArray)dataInfo.GetSFSArray("playerCards");
            // Without a playerCards array, listCardIndex stays null rather than empty.
            if (playerCardsArray != null)
            {
                listCardIndex = new List<int>();
                for (int i = 0; i < playerCardsArray.Size(); i++)
                {
                    // If this cast fails, control lands in the catch and isError stays true.
                    SFSObject cardInfo = (SFSObject)playerCardsArray.GetElementAt(i);
                    int cardIndex = cardInfo.GetInt("value");
                    listCardIndex.Add(cardIndex);
                }

            }

            money = dataInfo.GetLong("money");
            bankMoney = dataInfo.GetLong("bankMoney");
            isPlayerWin = dataInfo.GetBool("isPlayerWin");
            countNhanWin = dataInfo.GetInt("multipleWinTimes");
            isDealer = dataInfo.GetBool("isDealer");
            betMoney = dataInfo.GetLong("playerBetMoney");
            isError = false;
        }
        catch (Exception)
        {
            isError = true;

        }
    }
}
