/*
 * Shows a playing card as a sprite: the face chosen by cardIndex from faces, or the shared back,
 * plus sorting order, visibility and a dark or normal tint. The renderer is fetched in Awake, so
 * the other methods work only after it has run.
 */
using UnityEngine;

public class CardModel : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    public Sprite[] faces;
    public Sprite cardBack;
    public int cardIndex;
    public int sortingOrder;
    public bool isFaceUp;
    public bool isMoveDone;
    public Color colorNormal;
    public Color colorDark;

    /// <summary>
    /// Draws from the isFaceUp field, which ToggleFace(bool) does not update.
    /// </summary>
    public void ToggleFace()
    {
        if (isFaceUp)
        {
            // cardIndex must lie within the faces array.
            spriteRenderer.sprite = faces[cardIndex];
        }
        else
        {
            spriteRenderer.sprite = cardBack;
        }
    }

    public void ToggleFace(bool isShowFace)
    {
        if (isShowFace)
        {
            spriteRenderer.sprite = faces[cardIndex];
        }
        else
        {
            spriteRenderer.sprite = cardBack;
        }
    }

    public void setSortingOrder(int sortOrder){
        spriteRenderer.sortingOrder = sortOrder;
    }

    public void hideShowSpriteRenderer(bool isEnable){
        spriteRenderer.enabled = isEnable;
    }

    public void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void changeColorCard(bool isDark){
        if (isDark)
        {
            spriteRenderer.color = colorDark;
        }
        else {
            spriteRenderer.color = colorNormal;
        }
    }

    public SpriteRenderer getSpriteRenderer(){
        return spriteRenderer;
    }

   
}
