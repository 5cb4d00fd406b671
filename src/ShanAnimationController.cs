/*
 * Plays one-off table animations by creating a prefab and scheduling its destruction after a time
 * set for each animation. It keeps a single waiting animation alive until told to stop. Instance
 * is set in Awake, so calls through it only work after this component has woken.
 */
using UnityEngine;

public class ShanAnimationController : MonoBehaviour
{
    public static ShanAnimationController Instance;

    public GameObject startGamePrefab;

    public GameObject meWinPrefab;

    public GameObject meLosePrefab;

    public GameObject meDrawPrefab;

    public GameObject waitingGamePrefab;
    /// <summary>
    /// The only live waiting animation, or null; startAniWaiting replaces it and stopAniWaiting
    /// clears it.
    /// </summary>
    private GameObject waitingInstance = null;


    public GameObject chipFailPrefab;

    public float timeStartGame = 1.5f;

    public float timeMeWin = 2f;

    public float timeMeLose = 2f;

    public float timeMeDraw = 2f;

    public float timeChipFail = 2f;


    public AudioClip soundChipFail;

    void Awake()
    {


        Instance = this;

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void startAniStartGame()
    {
        // Unlike the win, lose and draw animations, this one keeps the prefab's own position
        // instead of being moved to the origin.
        GameObject aniGameInstance = Instantiate(startGamePrefab);
        Destroy(aniGameInstance, timeStartGame);
    }

    public void startAniMeWin()
    {
        GameObject aniGameInstance = Instantiate(meWinPrefab);
        aniGameInstance.transform.position = Vector3.zero;
        Destroy(aniGameInstance, timeMeWin);
    }
    public void startAniMeLose()
    {
        GameObject aniGameInstance = Instantiate(meLosePrefab);
        aniGameInstance.transform.position = Vector3.zero;
        Destroy(aniGameInstance, timeMeLose);
    }

    public void startAniMeDraw()
    {
        GameObject aniGameInstance = Instantiate(meDrawPrefab);
        aniGameInstance.transform.position = Vector3.zero;
        Destroy(aniGameInstance, timeMeDraw);
    }


    public void startAniWaiting()
    {

        // Destroying any existing one first means repeated calls never stack waiting animations.
        if (waitingInstance != null)
        {
            Destroy(waitingInstance);
        }

        waitingInstance = Instantiate(waitingGamePrefab);
    }

    public void stopAniWaiting()
    {

        if (waitingInstance != null)
        {
            Destroy(waitingInstance);
            waitingInstance = null;
        }
    }

    public void startAniChipFail()
    {

        GameObject aniGameInstance = Instantiate(chipFailPrefab);

        // The sound plays alongside the animation and is not tied to how long it lasts.
        AudioAllManager.Instance.playSoundOneShot(soundChipFail);

        Destroy(aniGameInstance, timeChipFail);
    }
}
