/*
 * Hosts the freechip popup and its channel tabs. Awake publishes the instance as a static
 * Instance, which other scripts use for ShowChipFall. Start wires every tab under
 * "ContentPanelChannels" so that toggling a tab shows or hides that channel's panel. When the
 * popup's show animation ends, the panel of the tab that is on is set to its shown state, and the
 * channel list is scrolled to the top and animated in.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;
using UnityEngine.UI;

public class FreechipScript : MonoBehaviour {
    public enum FreechipChannel
    {
		Default,
        DailyLogin,
		Hourly,
        Giftcode,
    }

	public static FreechipScript Instance;

    public GameObject chipFallPrefab;

	// Use this for initialization
	void Awake () {
		// Set in Awake, so scripts using Instance in their own Start or later find it assigned.
		Instance = this;
	}


	// Use this for initialization
	void Start () {
		Transform contentTrans = transform.FindDeepChild("ContentPanelChannels");
		// Every child of the panel must carry a FreechipChannelItem; tabs are wired only if the
		// panel is active and has children.
		if(contentTrans.gameObject.activeSelf == true && contentTrans.childCount > 0)
		{
			foreach (Transform child in contentTrans )
			{
				child.GetComponent<FreechipChannelItem>().SetOnValueChangeCallback((FreechipScript.FreechipChannel chanel, bool isOn) => {
					FreechipChanelChange(chanel, isOn);
				});
			}
		}
	}

    public void ShowFreechipPanel() {
        GetComponent<PopopAnimController>().OnShow();

    }

    public void HideFreechipPanel() {
        GetComponent<PopopAnimController>().OnHide();
    }

    public void EndPopupAnim(int animState, int popupState) {
        CommonData.PopupState state = (CommonData.PopupState)popupState;

        if (state == CommonData.PopupState.OnShow) {
            Transform contentTrans = transform.FindDeepChild("ContentPanelChannels");
            foreach (Transform child in contentTrans)
            {
                // Only the tab whose toggle is on gets its panel set straight to state 1 (shown).
                if (child.GetComponent<Toggle>().isOn) {
                    if(GetTransformPanel(
                        child.GetComponent<FreechipChannelItem>().chanel) != null)
                    {
                        GetTransformPanel(
                            child.GetComponent<FreechipChannelItem>().chanel
                        ).GetComponent<Animator>().SetInteger("State", (int)FreechipContentAnim.FreechipContentState.End);
                    }
                }
            }
            // A normalized vertical position of 1 is the top of the scroll view.
            transform.FindDeepChild("ScrollviewChannels").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            transform.FindDeepChild("ScrollviewChannels").GetComponent<Animator>().SetInteger("State", (int)FreechipContentAnim.FreechipContentState.End);
        }
        else if (state == CommonData.PopupState.OnHide) {
        }
    }

    public void StartPopupAnim(int animState, int popupState) {

        CommonData.PopupState state = (CommonData.PopupState)popupState;
        if (state == CommonData.PopupState.OnHide) {
        }

    }

    void FreechipChanelChange(FreechipScript.FreechipChannel channel, bool isOn)
    {
		Transform panel = GetTransformPanel(channel);
		if(panel != null)
		{
			// Turning a tab on plays the panel's show state, and turning it off plays the hide
			// state.
			if (isOn) {
				panel.GetComponent<FreechipContentAnim>().Show();
			}
			else {
				panel.GetComponent<FreechipContentAnim>().Hide();
			}
		}
    }

    Transform GetTransformPanel(FreechipScript.FreechipChannel channel) {
		if (channel == FreechipScript.FreechipChannel.DailyLogin) {
			return transform.FindDeepChild("PanelDailyLogin");
		} else if (channel == FreechipScript.FreechipChannel.Hourly) {
			return transform.FindDeepChild("PanelHourly");
		}
		else if (channel == FreechipScript.FreechipChannel.Giftcode) {
			return transform.FindDeepChild("PanelGiftcode");
		}
        // Default, and any other channel, has no panel, so callers check for null.
        return null;
    }


    public void ShowChipFall()
    {
        GameObject fallObject = Instantiate(chipFallPrefab);
        // Passing false keeps the prefab's local layout under this transform. The object is
        // destroyed 2 seconds later.
        fallObject.transform.SetParent(this.transform, false);
        Destroy(fallObject, 2f);
    }
}
