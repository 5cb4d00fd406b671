/*
 * Holds one table-bet entry read from an SFSObject. moneyReq is the key ListRoomLevelManager uses
 * to cache items.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using Sfs2X.Entities.Data;

public class QuickPlayInfoEntity {
	public int type;
	public int totalUser ;
	public long moneyReq;


    public QuickPlayInfoEntity(SFSObject sfsTableBetInfo)
    {
		type = sfsTableBetInfo.GetInt("tableRank");
        totalUser = sfsTableBetInfo.GetInt("ccu");
        moneyReq = sfsTableBetInfo.GetLong("tabletBet");
    }
}
