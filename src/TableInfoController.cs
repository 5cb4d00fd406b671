/*
 * Fills two labels when the table screen starts: the joined room's number and a bet amount. Each
 * label starts with a caption from the localized text map when that map is ready and has the key,
 * otherwise with the English default. The bet is either the room's moneyReq variable or an amount
 * derived from the player's own balance, depending on isShowMoneyTrue.
 */
using UnityEngine;
using UnityEngine.UI;
using static LanguageHelper;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;

public class TableInfoController : MonoBehaviour
{
    public Text txTableId;
    public Text txTableAmount;
    public bool isShowMoneyTrue = true;

    private string str_tx_table_info_id = "Room No.";
    private string str_tx_table_info_amount = "Table Bet";

    void Start()
    {
        if (TextLanguageManager.IsInitialized)
        {
            if (TextLanguageManager.MapText.ContainsKey(ROOM_NO))
            {
                str_tx_table_info_id = TextLanguageManager.MapText[ROOM_NO];
            }
            if (TextLanguageManager.MapText.ContainsKey(ROOM_BET))
            {
                str_tx_table_info_amount = TextLanguageManager.MapText[ROOM_BET];
            }

        }


        // Without a connection, both labels keep the text set in the editor.
        if (ServerConnection.Instance.sfs != null)
        {

            Sfs2X.SmartFox sfs = ServerConnection.Instance.sfs;
            Room room = sfs.LastJoinedRoom;
            int roomId = room.Id;
            txTableId.text = str_tx_table_info_id + ": " + roomId;

            if (isShowMoneyTrue)
            {
                int moneyReq= (int)((Variable)room.GetVariable("moneyReq")).Value;
                txTableAmount.text = str_tx_table_info_amount + ": " + ShanUtils.getStringViewMoneyShort(moneyReq);
            } else
            {
                double money = (double)((Variable)sfs.MySelf.GetVariable(ConstantData.USER_VARIABLE_MONEY)).Value;
                // The balance is divided by 1000 and rounded before the table rule is applied. For
                // example, 12,345,678 becomes 12345.678 and then 12346.
                money = money / 1000;
                long moneyUser = (long)Mathf.Round((float)money);
                moneyUser = GameConstant.getMoneyTabelReq(moneyUser);
                txTableAmount.text = str_tx_table_info_amount + ": " + ShanUtils.getStringViewMoneyShort(moneyUser);
            }
           
        }
    }

    void Update()
    {

    }
}
