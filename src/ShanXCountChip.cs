/*
 * Sets the chip's sprite to the 3x or 5x image.
 */
using UnityEngine;

public class ShanXCountChip : MonoBehaviour
{

    public Sprite X3Sprite;

    public Sprite X5Sprite;

    public SpriteRenderer spriteRendererView;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setXCountChipView(int xCount)
    {
        // Only 3 and 5 have sprites; any other value leaves the current sprite in place.
        if (xCount == 3)
        {
            spriteRendererView.sprite = X3Sprite;
        }
        else if (xCount == 5)
        {
            spriteRendererView.sprite = X5Sprite;
        }


    }
}
