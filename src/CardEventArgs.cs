/*
 * Event data carrying a card index, which defaults to 0 and is set only at construction.
 */
using System;

public class CardEventArgs : EventArgs{
    public CardEventArgs()
    {
        this.CardIndex = 0;
    }

    public CardEventArgs(int cardIndex){
        this.CardIndex = cardIndex;
    }

    public int CardIndex { get; private set; }
}
