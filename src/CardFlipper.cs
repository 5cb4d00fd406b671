/*
 * Animates a card flip by scaling x along an animation curve and swapping to the end sprite
 * halfway. It then sets the CardModel on the same object face up at an index, or face down.
 */
using System.Collections;
using UnityEngine;

public class CardFlipper : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    CardModel cardModel;
    Coroutine flip;

    public AnimationCurve animationCurve;
    public float duration = 0.5f;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        cardModel = GetComponent<CardModel>();
    }

    public void FlipCard(Sprite startImage, Sprite endImage, int cardIndex)
    {
        if (flip != null)
        {
            StopCoroutine(flip);
        }
        flip = StartCoroutine(Flip(startImage, endImage, cardIndex));
    }

    IEnumerator Flip(Sprite startImage, Sprite endImage, int cardIndex)
    {
        spriteRenderer.sprite = startImage;
        float time = 0f;

        while (time < 1f)
        {
            // The curve is sampled before time advances, so the first step uses its value at 0.
            // Time runs from 0 to 1 in steps of Time.deltaTime / duration, taking about 0.5 s at
            // the default duration.
            float scale = animationCurve.Evaluate(time);
            time += Time.deltaTime / duration;
            Vector3 localScale = transform.localScale;
            localScale.x = scale;
            transform.localScale = localScale;

            if (time >= 0.5f)
            {
                spriteRenderer.sprite = endImage;
            }
            yield return new WaitForFixedUpdate();
        }
        // -1 keeps the card face down; any other index becomes the card shown face up.
        if (cardIndex == -1){
            cardModel.ToggleFace(false);
        }else{
            cardModel.cardIndex = cardIndex;
            cardModel.ToggleFace(true);
        }
    }
}
