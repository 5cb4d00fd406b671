/*
 * Plays one-shot sound effects while audio is enabled, each on a temporary object spawned from
 * soundActionPrefab; the static Instance points at the most recently awakened manager.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;
using Sfs2X.Requests;

public class AudioAllManager : MonoBehaviour {

    public static AudioAllManager Instance;
    private bool isAudioOn = true;

    public bool IsAudioOn{
        get{
            return isAudioOn;
        }
        set{
            this.isAudioOn = value;
        }
    }
    public GameObject soundActionPrefab;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        isAudioOn = LocalDataManager.Instance.HasSound;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void playSoundOneShot(AudioClip clipSound){
        if (isAudioOn){
            // The prefab must carry an AudioSource, and each call gets its own object and source.
            GameObject soundAction = Instantiate(soundActionPrefab);
            AudioSource audioSource = soundAction.GetComponent<AudioSource>();
            audioSource.PlayOneShot(clipSound);
            // The object is removed after 5 seconds, so a longer clip stops there.
            Destroy(soundAction, 5);   
        }
    }
}
