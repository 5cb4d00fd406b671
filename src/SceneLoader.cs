using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	
	private static bool IsSceneLoader = false;

	[HideInInspector]
	public bool start = false;
	[HideInInspector]
	public float fadeSpeed;
	[HideInInspector]
	public string fadeScene;
	[HideInInspector]
	public Color fadeColor;
	[HideInInspector]
	public bool isFadeIn = false;
	private CanvasGroup myCanvas;
	public Image bg;
    public bool loading = false;
    public Texture loadingTexture;
    public float rotAngle = 0f;
    private float lastTime;
    private bool startedLoading = false;

    public Camera _cam;
    public float size = 125.0f;
    public float rotSpeed = 300.0f;

    private static readonly float DEFAULT_ALPHA = 1f;
    [HideInInspector]
    public float alpha = DEFAULT_ALPHA;

	public static void LoadScene(string scene, Color col, float speed)
	{
		if (IsSceneLoader) //Check if we're using the scene loader
		{
			//Create a game object so that we can add the scene loader
			GameObject sceneLoader = new GameObject("SceneLoader");
			//Add a canvas to the game object because we can only use the scene loader in UGUI
			Canvas canvas = sceneLoader.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			canvas.worldCamera = Camera.main;
			//Add components
			sceneLoader.AddComponent<SceneLoader>();
			sceneLoader.AddComponent<CanvasGroup>();
			sceneLoader.AddComponent<Image>();
			//Get the scene loader and set the variables on it
			SceneLoader sl = sceneLoader.GetComponent<SceneLoader>();
			sl.fadeSpeed = speed;
			sl.fadeScene = scene;
			sl.fadeColor = col;
			sl.start = true;
			sl.StartLoader();
		}
		else
		{
			//If not, load scene normally
			SceneManager.LoadScene(scene);
		}
	}

	public static void LoadScene(string scene)
	{
		LoadScene(scene, Color.white, ConstantData.FADING_TIME);
	}

    void Start()
    {
		if (IsSceneLoader)
        {
            loadingTexture = Resources.Load<Texture>("Textures/Loading/loading3");
            bg.sprite = Resources.Load<Sprite>("Textures/Loading/bg");
        }
    }

    void Update()
    {
        if (loading)
            rotAngle += rotSpeed * Time.deltaTime;
    }

    void OnGUI()
    {
		if (loading && IsSceneLoader)
        {
            Vector2 GUIPivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
            GUIUtility.RotateAroundPivot(rotAngle % 360, GUIPivotPoint);
            GUI.DrawTexture(new Rect((Screen.width - size) / 2, (Screen.height - size) / 2, size, size), loadingTexture);
        }
    }

	void StartLoader() {
		//This object will persist across scenes
		DontDestroyOnLoad(gameObject);
		//Make sure we have a canvas group and an image on this object
		if (transform.GetComponent<CanvasGroup> ())
		{
			myCanvas = transform.GetComponent<CanvasGroup>();
		}
		if (transform.GetComponentInChildren<Image> ())
		{
			bg = transform.GetComponent<Image>();
			bg.color = fadeColor;
		}
		//If we do, then start loading
		if (myCanvas && bg) {
			myCanvas.alpha = DEFAULT_ALPHA;
			StartCoroutine (LoadScene ());
		}
	}

	void OnEnable() {
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable() {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		StartCoroutine (LoadScene ());
		loading = false;
		isFadeIn = true;
	}

	float NewAlpha(float delta, int to, float currAlpha) {
		switch (to)
		{
		case 0: //fade in to scene
			currAlpha -= fadeSpeed * delta;
			if (currAlpha <= 0) {
				currAlpha = 0;
			}
			break;
		case 1: //fade out to next scene
			currAlpha += fadeSpeed * delta;
			if (currAlpha >= 1) {
				currAlpha = 1;
			}
			break;
		default:
			break;
		}
		return currAlpha;
	}

    IEnumerator LoadScene()
    {
        while (!start)
        {
            yield return null;
        }
        lastTime = Time.time;
        float coDelta = lastTime;
        while (true) {
            coDelta = Time.time - lastTime; //delta to account for frame rate independence
			if (!isFadeIn) {
				alpha = NewAlpha (coDelta, 1, alpha);
				if (alpha == 1 && !startedLoading)
                {
                    startedLoading = true;
					SceneManager.LoadScene(fadeScene);
                }
			} else {
				alpha = NewAlpha (coDelta, 0, alpha);
				if (alpha == 0) {
					break;
				}
			}
            lastTime = Time.time; //immediately reset lastTime for next frame's check
            myCanvas.alpha = alpha;
            yield return null;
        }
        Destroy(gameObject);
        yield return null;
    }
}
