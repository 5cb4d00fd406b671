/*
 * Runs the preload screen. It mirrors loadingPercent into a slider, shows a connection-error
 * notice on request, and sets the sound preference on first launch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreloadDataScript : MonoBehaviour
{
    public Slider loadingBar;
    public float loadingPercent;
    public GameObject popNoticePrefab;

    private void Start()
    {
        loadingPercent = 0f;
        SetDefaultSound();
    }

    private void Update()
    {
        // While loadingPercent is 0 the slider keeps its own value; only positive progress is
        // written.
        if (loadingPercent > 0)
            loadingBar.value = loadingPercent;
    }

    public void ShowErrorConnectionPopup()
    {
        // The popup gets no parent and no callback, so its OK button only closes it.
        GameObject popupNotice = Instantiate(popNoticePrefab);
        popupNotice.GetComponent<PopupNoticeScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
        popupNotice.GetComponent<PopupNoticeScript>().SetMessage(LanguageHelper.GetText("connection_error", "Cannot connect to the server. Please try again later."));
    }

    /// <summary>
    /// thiết lập âm thanh mặc định là on
    /// </summary>
    private void SetDefaultSound()
    {
        // GetInt returns the default -1 when the key has never been saved, so music is stored as
        // on only on the first run.
        if (PlayerPrefs.GetInt(ConstantData.KEY_MUSIC, -1) == -1)
            PlayerPrefs.SetInt(ConstantData.KEY_MUSIC, ConstantData.SWITCH_ON);

        // HasSound is true only when the stored value equals SWITCH_ON.
        if (PlayerPrefs.GetInt(ConstantData.KEY_MUSIC, 1) == ConstantData.SWITCH_ON)
            LocalDataManager.Instance.HasSound = true;
        else
            LocalDataManager.Instance.HasSound = false;
    }
}
