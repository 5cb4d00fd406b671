/*
 * Shows one channel as a selectable tab: a toggle whose changes are passed to a registered
 * callback with the channel id, and whose look switches between a logo image and a text label.
 * InitChanelItem stores the id and name and sets the unselected look. Start wires the toggle so
 * every change runs ToggleValueChanged, which first notifies the callback and then restyles. The
 * on and off sprites are private and are not set anywhere in this class, so they stay null and the
 * text-label branches are the ones that run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BMChanelItem : MonoBehaviour
{
    public Toggle toggleButton;
    public GameObject channelLogo;
    public GameObject channelName;
    /// <summary>
    /// Called with the channel id, an always-empty name and the new isOn value. It is null until
    /// SetOnValueChangeCallback runs, and until then changes only restyle the item.
    /// </summary>
    private Action<int, string, bool> toggleChangeCallback;
    private Sprite chanelSpriteOn;
    private Sprite chanelSpriteOff;
    private string chanelDisplayName;

    public int ChanelId { get; set; }

    void Start()
    {
        // The listener ignores its bool argument and reads isOn from the toggle itself. It is only
        // added in Start, so a SetIsOn call made before Start changes the toggle without reaching
        // the callback.
        toggleButton.onValueChanged.AddListener((a) =>
        {
            ToggleValueChanged(toggleButton);
        });
    }

    public void SetIsOn(bool isOn)
    {
        if (toggleButton != null)
        {

            // Setting isOn through the property fires onValueChanged only when the value actually
            // changes, so this both notifies the callback and restyles. Setting the same value
            // again does nothing.
            toggleButton.isOn = isOn;
        }
    }

    public void SetToggleGroup(CustomToggleGroup customGroup)
    {
        toggleButton.group = customGroup;
    }

    public void SetOnValueChangeCallback(Action<int, string, bool> callback)
    {
        this.toggleChangeCallback = callback;
    }

    void ToggleValueChanged(Toggle change)
    {

        if (toggleChangeCallback != null)
        {
            // The callback runs before the restyle, for both the on and the off case.
            toggleChangeCallback(ChanelId, string.Empty, change.isOn);
        }
        if (change.isOn)
        {
            if (chanelSpriteOn != null)
            {

                channelLogo.SetActive(true);
                channelName.SetActive(false);
                channelLogo.GetComponent<Image>().sprite = chanelSpriteOn;
            }
            else
            {
                channelLogo.SetActive(false);
                channelName.SetActive(true);
                // Dark brown marks the selected label.
                channelName.GetComponent<Text>().color = new Color32(116, 47, 17, 255);
            }
        }
        else
        {
            if (chanelSpriteOff != null)
            {
                channelLogo.SetActive(true);
                channelName.SetActive(false);
                channelLogo.GetComponent<Image>().sprite = chanelSpriteOff;
            }
            else
            {
                channelLogo.SetActive(false);
                channelName.SetActive(true);
                // White restores the unselected label.
                channelName.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
            }
        }
    }

    public void InitChanelItem(BomMauChanelInfo ent)
    {

        this.ChanelId = ent.ChanelId;
        this.chanelDisplayName = ent.DisplayName;
        // The initial look is always the off state: the name label when there is no off sprite,
        // otherwise the logo.
        if (chanelSpriteOff == null)
        {
            channelName.SetActive(true);
            channelName.GetComponent<Text>().text = ent.DisplayName;
        }
        else
        {
            channelLogo.SetActive(true);
            channelLogo.GetComponent<Image>().sprite = chanelSpriteOff;
        }
    }
}
