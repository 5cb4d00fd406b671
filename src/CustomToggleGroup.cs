/*
 * Extends ToggleGroup with an OnChange event that fires with the active toggle whenever one of the
 * direct child toggles is switched on. Switching a toggle off does not fire the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class CustomToggleGroup : ToggleGroup
{
	public delegate void ChangedEventHandler (Toggle newActive);
	public event ChangedEventHandler OnChange;

	protected override void Start ()
	{
		// Only direct children are scanned; toggles nested deeper are not hooked.
		foreach (Transform child in gameObject.transform) {
			Toggle toggle = child.gameObject.GetComponent<Toggle> ();
			if (toggle != null) {
				toggle.onValueChanged.AddListener ((bool isSelected) => {
					// When the group swaps toggles, one switches off and another switches on, so
					// returning on false leaves one notification per change.
					if (!isSelected)
						return;
					Toggle selected = Active();
					DoOnChange(selected);
				});
			}
		}
	}

	public Toggle Active() {
		// Returns the first active toggle, or null if none is on.
		return ActiveToggles().FirstOrDefault();
	}

	protected virtual void DoOnChange(Toggle newactive) {
		// Copies the delegate before the null check, so the event cannot become null between the
		// check and the call.
		ChangedEventHandler handler = OnChange;// For thread safety
		if (handler != null) {
			handler(newactive);
		}
	}
}
