/*
 * Table sound effects, played through AudioAllManager so they follow the sound setting.
 */
using UnityEngine;

public class ShanAudioManager : MonoBehaviour
{
    public static ShanAudioManager Instance;

    public AudioClip soundFlipCard;

    void Awake()
    {
        Instance = this;
    }

    public void startSoundActionFlipCardOneShot()
    {
        AudioAllManager.Instance.playSoundOneShot(soundFlipCard);
    }
}
