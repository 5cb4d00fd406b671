/*
 * Builds the create-table popup from a list of money amounts and reports the chosen amount and
 * player count through a callback. OnCreateData maps each amount to a money sprite, fills the
 * MustyItemScript slots, selects the first one that has a sprite, and wires each slot's button to
 * move the tick. The player-count buttons are set up once, on the first call. onClickCreateTable
 * needs a prior OnCreateData, because it reads the two current selections that the data pass sets.
 * An Animator bool named "isShow" drives showing and hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CreateTableController : MonoBehaviour {
    public Animator aniController;
    /// <summary>
    /// Slots that receive money amounts, filled from the end of the incoming data.
    /// </summary>
    public List<MustyItemScript> listMusty;
    public List<Sprite> listSpriteMoney;
    public List<ItemPlayNumScript> listNumPlay;
    /// <summary>
    /// Slot that holds the tick; each slot's click handler moves the tick from this slot to the
    /// clicked one.
    /// </summary>
    private MustyItemScript mustySelectCurrent;

    private Action<int, int> createCallback;
    private ItemPlayNumScript itemPlayNumCurrent;

    /// <summary>
    /// Maps a money amount to its index in listSpriteMoney. Amounts missing from this map get no
    /// sprite and cannot be selected.
    /// </summary>
    private Dictionary<long, int> mapMoneyWithSpriteIndex = new Dictionary<long, int>() {
        {100, 0},
        {   500, 1},
        {  1000 , 2},
        {   5000, 3},
        {   10000, 4},
        {  50000, 5},
        {   100000, 6},
        {   500000, 7},
        {   1000000, 8},
        {   5000000, 9},
    };

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void onShowCreateTable() {
        // Checks the bool first, so the Animator is written only when the value actually changes.
        if(!aniController.GetBool("isShow")) {
            aniController.SetBool("isShow", true);
        }
    }

    public void onHideCreateTable() {
        if(aniController.GetBool("isShow")) {
            aniController.SetBool("isShow", false);
        }
    }

    public void onClickShowPopupCreate() {
        onShowCreateTable();
    }

    public void OnCreateData(List<int> data) {
        if (data != null) {
            // Clears every slot and removes its click listeners first, so listeners added later in
            // this call do not pile up across calls.
            foreach (MustyItemScript item in listMusty) {
                item.onDisableMusty();
            }

            // Player-count buttons are configured only once; itemPlayNumCurrent stays non-null
            // afterwards, so later calls skip this block.
            if(itemPlayNumCurrent == null) {
                bool isFirst = false;
                // Counts rise by 2 per button, so three buttons get 5, 7 and 9, and the first
                // button starts ticked.
                int numPlayCurrent = 5;
                foreach (ItemPlayNumScript itemNum in listNumPlay) {
                    if(!isFirst) {
                        isFirst = true;
                        itemNum.imgTicSelect.enabled = true;
                        itemPlayNumCurrent = itemNum;
                    } else {
                        itemNum.imgTicSelect.enabled = false;
                    }
                    
                    itemNum.NumPlayer = numPlayCurrent;
                    itemNum.GetComponent<Button>().onClick.AddListener(() => {
                        itemPlayNumCurrent.imgTicSelect.enabled = false;
                        itemNum.imgTicSelect.enabled = true;
                        itemPlayNumCurrent = itemNum;
                    });

                    numPlayCurrent += 2;
                }
            }

            // Keeps only the last listMusty.Count amounts: with 12 amounts and 10 slots, start is
            // 2 and data[2..11] fill slots 0..9. With fewer amounts than slots, start is 0 and the
            // extra slots stay cleared.
            int start = data.Count - listMusty.Count;
            if(start < 0) {
                start = 0;
            }

            bool isFirstItemTable = false;
            for(int i = start; i< data.Count; i++) {
                // The button is enabled even for an amount with no sprite, but that slot stays
                // hidden and has no click handler.
                listMusty[i - start].bt_item.interactable = true;
                // The int amount widens to long for the lookup; an amount such as 2000 is skipped.
                if (mapMoneyWithSpriteIndex.ContainsKey(data[i])) {
                    int indexSpriteInList = mapMoneyWithSpriteIndex[data[i]];
                    int moneyChild = data[i];
                    if(indexSpriteInList >= 0 && indexSpriteInList < listSpriteMoney.Count) {
                        listMusty[i - start].onSetMoneySprite(listSpriteMoney[indexSpriteInList]);
                        // The first amount that gets a sprite becomes the default selection, and
                        // its tick is shown.
                        if (!isFirstItemTable) {
                            listMusty[i - start].onEnableMusty(true);
                            mustySelectCurrent = listMusty[i - start];
                            isFirstItemTable = true;
                        } else {
                            listMusty[i - start].onEnableMusty(false);
                        }

                        // Captured in a local, so each lambda refers to its own slot and not to
                        // the loop index.
                        MustyItemScript mustyItem = listMusty[i - start];
                        mustyItem.MoneyMusty = moneyChild;
                        listMusty[i-start].bt_item.onClick.AddListener(() => {
                            mustySelectCurrent.imgTicSelect.enabled = false;
                            mustyItem.imgTicSelect.enabled = true;
                            mustySelectCurrent = mustyItem;
                        });
                    }
                }
            }
        }
    }

    public void SetCreateTableCallback(Action<int, int> callback) {
        this.createCallback = callback;
    }

    public void onClickCreateTable() {
        if (createCallback != null) {
            // Passes (money, player count), for example (1000, 7); both selections must already
            // exist.
            createCallback(mustySelectCurrent.MoneyMusty, itemPlayNumCurrent.NumPlayer);
        }
    }
}
