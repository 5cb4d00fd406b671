/*
 * Detects a right swipe of a press that ShanStackCardNewController begins with onTouchDown.
 * SwipeRight compares the current pointer (the first touch, else the mouse) with where the press
 * began, so it holds in the frame the held press first passes minSwipeDistance to the right; the
 * press then ends, so one swipe counts once.
 */
using UnityEngine;

public class SwipeShanController : MonoBehaviour
{
    public static SwipeShanController Instance;

    /// <summary>
    /// In screen pixels.
    /// </summary>
    public float minSwipeDistance = 50f;

    private bool isTouching;
    private Vector2 posTouchDown;

    /// <summary>
    /// Read once a frame by ShanStackCardNewController.Update, after it has handled this frame's
    /// press and release.
    /// </summary>
    public bool SwipeRight
    {
        get
        {
            if (isTouching && getPointerPosition().x - posTouchDown.x > minSwipeDistance)
            {
                isTouching = false;
                return true;
            }
            return false;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void onTouchDown(Vector2 posTouch)
    {
        posTouchDown = posTouch;
        isTouching = true;
    }

    public void onTouchUp()
    {
        isTouching = false;
    }

    private Vector2 getPointerPosition()
    {
        if (Input.touches.Length > 0)
        {
            return Input.touches[0].position;
        }
        return Input.mousePosition;
    }
}
