/*
 * Pairs a card GameObject with a face-up flag that starts false.
 */
using UnityEngine;

public class CardView{
    public CardView(GameObject card){
        this.Card = card;
        this.IsFaceUp = false;
    }

    public GameObject Card { get; private set; }

    public bool IsFaceUp { get; set; }
    

   
}
