/*
 * Drives a popup through the Animator integer "State" and reports animation phases through two
 * UnityEvents that carry the phase and the current State. OnShow and OnHide write the state, and
 * the four On...Anim methods raise the events. OnEndHideAnim first puts State back to 0 and then
 * reports.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PopopAnimController : MonoBehaviour {

    public UnityEventIntInt eventStartAnim;
    public UnityEventIntInt eventEndAnim;

    public enum AnimState {
        Start=0,
        End=1
    }

    public void OnShow() {
        // Moving the popup to last sibling draws it above its siblings as it opens.
        this.transform.SetAsLastSibling();
        this.GetComponent<Animator>().SetInteger("State",(int)CommonData.PopupState.OnShow);
    }

    public void OnHide()
    {
        this.GetComponent<Animator>().SetInteger("State",(int)CommonData.PopupState.OnHide);
    }

    public void OnStartShowAnim()
    {
        this.eventStartAnim.Invoke((int)AnimState.Start,this.GetComponent<Animator>().GetInteger("State"));
    }

    public void OnEndShowAnim()
    {
        this.eventEndAnim.Invoke((int)AnimState.End,this.GetComponent<Animator>().GetInteger("State"));
    }

    public void OnEndHideAnim() {
        // AnimState.Start is 0, so the event receives 0 as both arguments.
        this.GetComponent<Animator>().SetInteger("State",(int)AnimState.Start);
        this.eventEndAnim.Invoke((int)AnimState.Start,this.GetComponent<Animator>().GetInteger("State"));
    }

    public void OnStartHideAnim()
    {
        this.eventStartAnim.Invoke((int)AnimState.End,this.GetComponent<Animator>().GetInteger("State"));
    }
}
