/*
 * Shows a loading overlay by moving this object into view, and hides it by moving it far off to
 * (0, 10000, 0), so the GameObject stays active and can keep running its timeout coroutine. Each
 * ShowLoading(true) restarts a real-time countdown of ConstantData.TIMEOUT seconds. If the overlay
 * is still showing when the countdown ends, it is hidden and the callback from SetOnLoadingTimeout
 * runs. ShowLoading(false) stops the countdown first, so the callback does not fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AssemblyCSharp;

public class LoadingController : MonoBehaviour {

    private IEnumerator processTimeout;
    private Action loadingTimeout = null;
    private readonly UnityEngine.Vector3 originalPos = new UnityEngine.Vector3(0, 10000, 0);
    private bool IsShowing { get; set; }

    void Start () {
        OnHide();
    }



    public void SetOnLoadingTimeout(Action callback)
    {
        loadingTimeout = callback;
    }

    // Update is called once per frame
    void Update () {
    }

    public void ShowLoading(bool isShow) {
        if (isShow) {
            if (processTimeout != null)
            {
                StopCoroutine(processTimeout);
            }
            processTimeout = StartShowLoading();
            StartCoroutine(processTimeout);
        } else {
            if (processTimeout != null)
            {
                StopCoroutine(processTimeout);
            }
            OnHide();
        }
    }


    private void OnHide() {
        transform.localPosition = originalPos;
        IsShowing = false;
    }

    private IEnumerator StartShowLoading()
    {
        if (IsShowing == false)
        {
            OnShow();
        }
        // The wait uses real time, so the timeout still elapses while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(ConstantData.TIMEOUT);
        if (IsShowing == true)
        {
            if (processTimeout != null)
            {
                StopCoroutine(processTimeout);
            }
            OnHide();
            if (loadingTimeout != null)
            {
                loadingTimeout();
            }
        }
    }

    private void OnShow()
    {
        transform.SetAsLastSibling();
        transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
        IsShowing = true;
    }
}
