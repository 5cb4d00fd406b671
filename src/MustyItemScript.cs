/*
 * Represents one money slot in the create-table popup: a checkbox, a selection tick, a money
 * image, a button and the amount it stands for. CreateTableController clears slots with
 * onDisableMusty, then shows and selects them with onEnableMusty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MustyItemScript : MonoBehaviour {

    public Image imgCheckBox;
    public Image imgTicSelect;
    public Image imgMoneyMusty;
    public Button bt_item;

    private int moneyMusty;
    public int MoneyMusty
    {
        get
        {
            return moneyMusty;
        }

        set
        {
            moneyMusty = value;
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Hides all three images and removes every click listener, so the controller can attach a
    /// fresh handler without duplicates.
    /// </summary>
    public void onDisableMusty() {
        imgCheckBox.enabled = false;
        imgTicSelect.enabled = false;
        imgMoneyMusty.enabled = false;
        bt_item.onClick.RemoveAllListeners();
    }

    public void onSetMoneySprite(Sprite spriteMoney) {
        imgMoneyMusty.sprite = spriteMoney;
    }

    /// <summary>
    /// The checkbox and money image always show; the tick shows only when isSelect is true.
    /// </summary>
    public void onEnableMusty(bool isSelect) {
        imgCheckBox.enabled = true;
        imgTicSelect.enabled = isSelect;
        imgMoneyMusty.enabled = true;
    }
}
