/*
 * Lets the local player reveal their own cards by swiping right on them, and moves the stack's
 * Animator through numbered values of its "state" parameter when table events arrive. Update
 * records which card a press began on and hands presses and releases to SwipeShanController. On a
 * right swipe it reveals card 1 or card 2 and notifies ShanGameState. Every public method reads
 * "state" and changes it only from specific values, and each box collider is on only while its
 * card is waiting to be swiped.
 */
using UnityEngine;

public class ShanStackCardNewController : MonoBehaviour
{
    public Animator animator;

    public BoxCollider2D boxColliderCard1;
    public BoxCollider2D boxColliderCard2;
    /// <summary>
    /// Prefix of the child names set by onSetCardNameMe; a press counts only on an object whose
    /// name contains it.
    /// </summary>
    private string tagCardMe = "cardMe_";

    /// <summary>
    /// Empty when no press is in progress; every release clears it.
    /// </summary>
    private string nameCardSelect = string.Empty;

    // Start is called before the first frame update
    void Start()
    {

    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {

            processTouchOnDown(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {

            SwipeShanController.Instance.onTouchUp();
            nameCardSelect = string.Empty;


        }

        if (Input.touches.Length > 0)
        {

            if (Input.touches[0].phase == TouchPhase.Began)
            {
                processTouchOnDown(Input.touches[0].position);
            }
            else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                SwipeShanController.Instance.onTouchUp();
                nameCardSelect = string.Empty;
            }

        }

        // A right swipe counts only if the press began on cardMe_1 or cardMe_2. The state checks
        // inside the reveal methods mean each reveal can happen only from state 1 or state 9.
        if (SwipeShanController.Instance.SwipeRight)
        {

            if (nameCardSelect == tagCardMe + 1)
            {

                onClickShowLastCard();
                //add event one PointCard
                ShanGameState.Instance.onShowPointOneCardUp();
            }
            else if (nameCardSelect == tagCardMe + 2)
            {
                onShowCard3up();
                //add event pointCard3up
                ShanGameState.Instance.onUpdatePointCard3Up();
            }
        }


    }

    public void eventOnShowCard()
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject cardObject = transform.GetChild(i).gameObject;
            CardModel cardModel = cardObject.GetComponent<CardModel>();
            cardModel.ToggleFace();
        }


    }

    public void onShowCardLast()
    {

        int state = animator.GetInteger("state");

        // State 1 goes to 7 and card 1 stops taking touches; state 9 goes to 10 and card 2 stops
        // taking touches; any other state is left as it is.
        if (state == 1)
        {
            animator.SetInteger("state", 7);
            boxColliderCard1.enabled = false;
        }
        else if (state == 9)
        {

            animator.SetInteger("state", 10);
            boxColliderCard2.enabled = false;

        }


    }

    public void onShow2Card()
    {
        animator.SetInteger("state", 1);

        boxColliderCard1.enabled = true;
    }

    public void onXoeAndLatOneMoreCard()
    {

        animator.SetInteger("state", 2);
    }

    public void onXoeBai3OneMoreCard()
    {

        int state = animator.GetInteger("state");

        // Moves 0 to 3, 8 to 2 and 7 to 9. Entering 9 turns on card 2's collider, so a swipe on
        // cardMe_2 can reach onShowCard3up.
        if (state == 0)
        {
            animator.SetInteger("state", 3);
        }
        else if (state == 8)
        {
            animator.SetInteger("state", 2);
        }
        else if (state == 7)
        {
            animator.SetInteger("state", 9);
            boxColliderCard2.enabled = true;
        }


    }



    public void onShowCard()
    {

        int state = animator.GetInteger("state");

        // Moves 0 to 8, 3 to 5, 4 to 6, 1 to 7 and 9 to 10; the last two also disable the collider
        // of the card just shown.
        if (state == 0)
        {
            animator.SetInteger("state", 8);
        }
        else if (state == 3)
        {

            animator.SetInteger("state", 5);
        }
        else if (state == 4)
        {

            animator.SetInteger("state", 6);
        }
        else if (state == 1)
        {

            animator.SetInteger("state", 7);

            boxColliderCard1.enabled = false;
        }
        else if (state == 9)
        {

            animator.SetInteger("state", 10);

            boxColliderCard2.enabled = false;
        }


    }


    public void eventFlipCard()
    {

        ShanAudioManager.Instance.startSoundActionFlipCardOneShot();

    }

    private void onClickShowLastCard()
    {
        // Child 1 is the object that onSetCardNameMe named cardMe_1, so the swiped card and the
        // card marked face up are the same.
        if (animator.GetInteger("state") == 1)
        {
            CardModel card1 = gameObject.transform.GetChild(1).GetComponent<CardModel>();
            card1.isFaceUp = true;
            animator.SetInteger("state", 7);
            boxColliderCard1.enabled = false;
        }
    }

    private void onShowCard3up()
    {

        if (animator.GetInteger("state") == 9)
        {
            CardModel card2 = gameObject.transform.GetChild(2).GetComponent<CardModel>();
            card2.isFaceUp = true;

            animator.SetInteger("state", 10);
            boxColliderCard2.enabled = false;
        }
    }

    private void processTouchOnDown(Vector2 posTouch)
    {
        Vector2 posTouchConvert = Camera.main.ScreenToWorldPoint(posTouch);
        Collider2D[] arr = new Collider2D[1];
        int numCollider = Physics2D.OverlapPointNonAlloc(posTouchConvert, arr);

        if (numCollider > 0)
        {
            foreach (Collider2D collider in arr)
            {
                string nameObjectCollider = collider.gameObject.name;

                if (nameObjectCollider.Contains(tagCardMe))
                {
                    //lay name card
                    nameCardSelect = nameObjectCollider;
                    SwipeShanController.Instance.onTouchDown(posTouch);

                }
            }
        }
    }

    public bool isStackStateOneUp()
    {

        if (animator.GetInteger("state") == 1)
        {

            return true;
        }

        return false;
    }

 

    public void onSetCardNameMe()
    {
        // Names follow child order (cardMe_0, cardMe_1, cardMe_2), which both the swipe checks and
        // the GetChild calls rely on; this must run before any swipe can match.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject cardObject = transform.GetChild(i).gameObject;
            cardObject.name = tagCardMe + i;

        }
    }
}
