/*
 * A player's card buttons: cancel (0) and get-more-card (1). ChoseButton is the lit button, -1
 * for none; lighting one button puts out the other.
 */
using UnityEngine;

public class ShanPanelBtUserNormal : MonoBehaviour
{
    public GameObject btCancel;
    public GameObject btGetMoreCard;

    public GameObject lightCancel;
    public GameObject lightGetMoreCard;

    private int choseButton = -1;

    public int ChoseButton { get => choseButton; }

    public void onShowGetMoreCard()
    {
        btCancel.SetActive(true);
        btGetMoreCard.SetActive(true);
    }

    public void onHideGetMoreCard()
    {
        btCancel.SetActive(false);
        btGetMoreCard.SetActive(false);
    }

    public void onLightOnCancel()
    {
        setLight(0);
    }

    public void onLightOnGetMoreCard()
    {
        setLight(1);
    }

    public void onLightOffGetMoreCard()
    {
        setLight(-1);
    }

    public void Reset()
    {
        setLight(-1);
    }

    private void setLight(int button)
    {
        choseButton = button;
        lightCancel.SetActive(button == 0);
        lightGetMoreCard.SetActive(button == 1);
    }
}
