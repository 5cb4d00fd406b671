/*
 * Toggles a notice panel through the Animator bool isShow and hides it again 2 seconds after each
 * show. Setting Notice stores the string and writes it into the message text. moveMenu slides the
 * panel from one position to another, waits showTime seconds, slides it back and then destroys the
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelNotice : MonoBehaviour
{
    public GameObject panel;
    public Vector3 hidePosition;
    public Transform transformPos;
    public Text message;

    private string notice;
    public string Notice
    {
        get
        {
            return notice;
        }

        set
        {
            notice = value;
            message.text = notice;
        }
    }

    public List<Text> listChangeFont;

    public Animator animaControll;

    public float speed = 0.5f;

    public int showTime = 3;

    IEnumerator ienuWaitHide;

    // Use this for initialization
    void Start()
    {
        // Making the panel the last sibling draws it above the other children of its parent.
        panel.transform.SetAsLastSibling();
    }

    public void showHidePanel()
    {
        if (ienuWaitHide != null)
        {
            // A pending auto-hide is cancelled so that repeated calls do not leave several hide
            // timers running.
            StopCoroutine(ienuWaitHide);
        }

        if (animaControll.GetBool("isShow"))
        {
            animaControll.SetBool("isShow", false);
        }
        else
        {
            animaControll.SetBool("isShow", true);
            // The auto-hide delay here is a fixed 2 seconds rather than showTime.
            ienuWaitHide = waitToHide(2f);
            StartCoroutine(ienuWaitHide);
        }
    }



    IEnumerator waitToHide(float timeWait)
    {
        yield return new WaitForSeconds(timeWait);
        // Calling the toggle again after the wait finds isShow true and hides the panel.
        showHidePanel();
    }

    IEnumerator moveMenu(Vector3 from, Vector3 to)
    {
        float time = 0;
        while (time <= 1f)
        {
            time += Time.deltaTime;
            // speed is overwritten each step and acts as the maximum distance from the start
            // point. For example, after 0.5 s with a 0.02 s frame it is 25 units.
            speed = time / Time.deltaTime;
            Vector3 nextPosition = Vector3.MoveTowards(from, to, speed);
            panel.transform.position = nextPosition;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(showTime);
        time = 0;
        while (time <= 1f)
        {
            time += Time.deltaTime;
            speed = time / Time.deltaTime;
            Vector3 nextPosition = Vector3.MoveTowards(to, from, speed);
            panel.transform.position = nextPosition;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForFixedUpdate();
        // The panel object itself is destroyed, not this component's GameObject.
        Destroy(panel);
    }
}
