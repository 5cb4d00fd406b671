/*
 * Shows or hides loadingPanel. Unless isRepeatForever is set, it counts down ConstantData.TIMEOUT
 * seconds of scaled frame time while the panel is active, then hides the panel and invokes
 * eventLoadingTimeOut. Every ShowLoading call resets the countdown.
 */
using Sfs2X.Entities.Data;
using drasaria.data;
using UnityEngine;
using UnityEngine.Events;

public class LoadingScript : MonoBehaviour {

    public GameObject loadingPanel;
    private float timeOut = ConstantData.TIMEOUT;
    public static LoadingScript Instance;

    public UnityEventCommon eventLoadingTimeOut;

    public bool isRepeatForever = false;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {

	}

	void Update () {
        if (!isRepeatForever && loadingPanel.activeSelf)
        {
            timeOut -= Time.deltaTime;
            // The event fires once per countdown, because the panel is deactivated in the same
            // step and the countdown stops.
            if (timeOut < 0)
            {
                loadingPanel.SetActive(false);
                eventLoadingTimeOut.Invoke();
            } 
        }
    }

    public void ShowLoading(bool isShow) {
        timeOut = ConstantData.TIMEOUT;
        loadingPanel.SetActive(isShow);
        transform.SetAsLastSibling();
    }
}
