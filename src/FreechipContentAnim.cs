/*
 * Drives a channel content panel through an Animator integer named "State": 0 is the default, 1
 * shows the panel and 2 hides it. The On* methods are for animation events. They forward a phase
 * value and the current State to the start and end events.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FreechipContentAnim:MonoBehaviour {
	public enum FreechipContentState {
		Start = 0,
		End = 1,

	}

	public UnityEventIntInt eventStartAnim;
	public UnityEventIntInt eventEndAnim;



	public void Show() {
		GetComponent<Animator>().SetInteger("State",(int)FreechipContentState.End);
	}

	public void Hide() {
		// End + 1 gives the value 2, which is used as the hide state.
		GetComponent<Animator>().SetInteger("State",(int)FreechipContentState.End + 1);
	}

	public void Default() {
		GetComponent<Animator>().SetInteger("State",(int)FreechipContentState.Start);
	}



	public void OnStartShowAnim() {
		eventStartAnim.Invoke((int)FreechipContentState.Start, GetComponent<Animator>().GetInteger("State"));
	}

	public void OnEndShowAnim() {
		eventEndAnim.Invoke((int)FreechipContentState.End, GetComponent<Animator>().GetInteger("State"));
	}

	public void OnEndHideAnim() {
		// Resets State to 0 before invoking, so listeners of the hide end receive 0 as the current
		// state.
		GetComponent<Animator>().SetInteger("State",(int)FreechipContentState.Start);
		eventEndAnim.Invoke((int)FreechipContentState.Start, GetComponent<Animator>().GetInteger("State"));
	}

	public void OnStartHideAnim() {
		eventStartAnim.Invoke((int)FreechipContentState.End, GetComponent<Animator>().GetInteger("State"));
	}
}
