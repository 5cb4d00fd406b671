/*
 * Fills three scroll views, one per bet level, from the table-list response. onSetItemScroll reads
 * the arrays keyed "1", "2" and "3", getListQuickPlayInfo turns each array into
 * QuickPlayInfoEntity objects, and onSetByLevel shows one item per bet in that level's scroll
 * view. Items are cached per level by their required money and reused across updates instead of
 * being rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using Sfs2X.Entities.Data;

public class ListRoomLevelManager : MonoBehaviour {

    public GameObject scrollRoomLevel1;
    public GameObject scrollRoomLevel2;
    public GameObject scrollRoomLevel3;

    public GameObject itemQuickBetPrefab;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// One cache per level, each keyed by moneyReq; entries are never removed, only hidden.
    /// </summary>
    private Dictionary<long, GameObject> mapMoneyWithItemBetLevel1 = new Dictionary<long, GameObject>();
    private Dictionary<long, GameObject> mapMoneyWithItemBetLevel2 = new Dictionary<long, GameObject>();
    private Dictionary<long, GameObject> mapMoneyWithItemBetLevel3 = new Dictionary<long, GameObject>();

    public void onSetItemScroll(SFSObject dataObject)
    {
        Debug.Log("Set Item Scroll");

        SFSObject quickPlayInfo = (SFSObject)dataObject.GetSFSObject("data");
        SFSObject listBet = (SFSObject)quickPlayInfo.GetSFSObject("listTableBetByRanking");

        //level 1
        SFSArray listBetLevel1 = (SFSArray)listBet.GetSFSArray("1");
        List<QuickPlayInfoEntity> lstPlayInfoLevel1 = getListQuickPlayInfo(listBetLevel1);
        onSetByLevel(mapMoneyWithItemBetLevel1, scrollRoomLevel1, lstPlayInfoLevel1);
        //level 2
        SFSArray listBetLevel2 = (SFSArray)listBet.GetSFSArray("2");
        List<QuickPlayInfoEntity> lstPlayInfoLevel2 = getListQuickPlayInfo(listBetLevel2);
        onSetByLevel(mapMoneyWithItemBetLevel2, scrollRoomLevel2, lstPlayInfoLevel2);
        //level 3
        SFSArray listBetLevel3 = (SFSArray) listBet.GetSFSArray("3");
        List<QuickPlayInfoEntity> lstPlayInfoLevel3 = getListQuickPlayInfo(listBetLevel3);
        onSetByLevel(mapMoneyWithItemBetLevel3, scrollRoomLevel3, lstPlayInfoLevel3);
    }

	private void onSetByLevel(Dictionary<long, GameObject> mapMoneyWithItem, GameObject scrollView, List<QuickPlayInfoEntity> listQuickPlayInfo){
		// Items are parented to the scroll view's first child, so it must exist.
		Transform content = scrollView.transform.GetChild(0);
        // A bet that this update no longer lists stays hidden.
        foreach (GameObject old in mapMoneyWithItem.Values)
        {
            old.SetActive(false);
        }

        foreach (QuickPlayInfoEntity quickPlayInfo in listQuickPlayInfo)
        {
            GameObject item = null;
            // A first update with bets 100 and 500 creates two items. A second update with 500 and
            // 1000 hides 100, reuses the 500 item and creates one for 1000, which leaves three
            // objects with two active. A bet listed twice in one update reuses the same item, so
            // the later entry's info is the one shown.
            if (mapMoneyWithItem.ContainsKey(quickPlayInfo.moneyReq))
            {
                item = mapMoneyWithItem[quickPlayInfo.moneyReq];
            }else
            {
                item = Instantiate(itemQuickBetPrefab);
                item.transform.SetParent(content, false);
                mapMoneyWithItem.Add(quickPlayInfo.moneyReq, item);
            }

            item.SetActive(true);
            ItemQuickPlayController itemController = item.GetComponent<ItemQuickPlayController>();
            itemController.onSetInfoQuickPlay(quickPlayInfo);
        }
    }

    private List <QuickPlayInfoEntity> getListQuickPlayInfo(SFSArray listBet)
    {
        List<QuickPlayInfoEntity> result = new List<QuickPlayInfoEntity>();

        // Entries are converted in array order, and each element is cast to SFSObject before its
        // fields are read.
        for (int i = 0; i < listBet.Size(); ++i)
        {
            SFSObject sfsTableBetInfo = (SFSObject)listBet.GetElementAt(i);
            QuickPlayInfoEntity quickPlayInfo = new QuickPlayInfoEntity(sfsTableBetInfo);
            result.Add(quickPlayInfo);
        }

        return result;
    }
}
