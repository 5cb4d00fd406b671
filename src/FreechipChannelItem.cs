/*
 * Forms one channel tab in the freechip popup: a Toggle tagged with a FreechipChannel. When it
 * changes, the tab reports (channel, isOn) to a registered callback and swaps its name image
 * between the on and off sprites.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class FreechipChannelItem : MonoBehaviour
{
	public Toggle toggleButton;
	public GameObject imgName;
	public FreechipScript.FreechipChannel chanel;
	public GameObject reddotIcon;
	public Sprite  OnTextSprt;
	public Sprite  OffTextSprt;

	private Action<FreechipScript.FreechipChannel, bool> toggleChangeCallback;

	void Start ()
	{
		// The new bool value is ignored; ToggleValueChanged reads isOn from the toggle itself.
		toggleButton.onValueChanged.AddListener ((bool a) => {
			ToggleValueChanged(toggleButton);
		});
	}

	public void SetIsOn(bool isOn) {
		if(toggleButton != null) {
			toggleButton.isOn = isOn;
		}
	}

	public void SetToggleGroup(CustomToggleGroup customGroup) {
		// Joining the group lets the group turn other tabs off when this one turns on.
		toggleButton.group = customGroup;
	}

	public void SetOnValueChangeCallback(Action<FreechipScript.FreechipChannel, bool> callback) {
		toggleChangeCallback = callback;
	}

	void  ToggleValueChanged(Toggle change)
	{
		if (toggleChangeCallback != null) {
			// The callback runs before the sprite swap. It receives this tab's channel and the
			// toggle's new state.
			toggleChangeCallback (chanel, change.isOn);
		}

        
        if(change.isOn) {
            imgName.GetComponent<Image>().sprite = OnTextSprt;
        } else {
            imgName.GetComponent<Image>().sprite = OffTextSprt;
        }
	}

}
