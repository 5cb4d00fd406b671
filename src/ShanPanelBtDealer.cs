/*
 * The dealer's card buttons: show-3-card (0), get-more-card (1) and show-all (2). ChoseButton is
 * the lit button, -1 for none; lighting one button puts out the others.
 */
using UnityEngine;

public class ShanPanelBtDealer : MonoBehaviour
{
    public GameObject btShow3Card;
    public GameObject btGetMoreCard;
    public GameObject btShowAll;

    public GameObject lightShow3Card;
    public GameObject lightGetMoreCard;
    public GameObject lightShowAll;

    /// <summary>
    /// -1 until a light is set; Reset and each of the three off methods bring it back to -1.
    /// </summary>
    private int choseButton = -1;

    public int ChoseButton { get => choseButton; }

    /// <summary>
    /// Showing or hiding the buttons leaves the lights and ChoseButton as they are.
    /// </summary>
    public void onShowGetMoreCard()
    {
        btShow3Card.SetActive(true);
        btGetMoreCard.SetActive(true);
        btShowAll.SetActive(true);
    }

    public void onHideGetMoreCard()
    {
        btShow3Card.SetActive(false);
        btGetMoreCard.SetActive(false);
        btShowAll.SetActive(false);
    }

    public void onHideShow3Card()
    {
        btShow3Card.SetActive(false);
    }

    public void onLightShow3Card()
    {
        setLight(0);
    }

    /// <summary>
    /// Each off method puts out all three lights, not only its own, since setLight(-1) clears them
    /// all.
    /// </summary>
    public void onLightOfShow3Card()
    {
        setLight(-1);
    }

    public void onLightOnGetMoreCard()
    {
        setLight(1);
    }

    public void onLightOfGetMoreCard()
    {
        setLight(-1);
    }

    public void onLightShowAll()
    {
        setLight(2);
    }

    public void onLightOfShowAll()
    {
        setLight(-1);
    }

    public void Reset()
    {
        setLight(-1);
    }

    /// <summary>
    /// Lights only the button whose index matches; -1 or any other value outside 0 to 2 leaves all
    /// off. Example: setLight(1) lights lightGetMoreCard, puts out the other two and makes
    /// ChoseButton 1.
    /// </summary>
    private void setLight(int button)
    {
        choseButton = button;
        lightShow3Card.SetActive(button == 0);
        lightGetMoreCard.SetActive(button == 1);
        lightShowAll.SetActive(button == 2);
    }
}
