/*
 * Plays the click clip once on the assigned AudioSource, but only while
 * LocalDataManager.Instance.HasSound is true.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioSource buttonSFXAudioSource;
    public AudioClip audioButtonClick;
		
  public SoundManager () {}

	public void PlaySoundClicked()
	{    
		if(LocalDataManager.Instance.HasSound)
		{
			buttonSFXAudioSource.PlayOneShot(audioButtonClick);
		}
	}

	/// <summary>
	/// Also stays silent when isActive is false.
	/// </summary>
	public void PlaySoundClicked(bool isActive)
	{    
		if(LocalDataManager.Instance.HasSound)
		{
			if(isActive)
			{
				buttonSFXAudioSource.PlayOneShot(audioButtonClick);
			}
		}
	}
}
