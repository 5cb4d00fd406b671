/*
 * Creates popups from two prefabs and parents them under this object. Each method fills in the new
 * popup's texts and callback before attaching it. Instance gives other code access to whichever
 * manager awoke last.
 */
using System;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;
    public GameObject popupNoticePrefab;
    public GameObject commonPopupPrefab;

    void Awake()
    {
        Instance = this;
    }

    public void ShowNoticePopup(string title, string message, System.Action callback)
    {
        GameObject item = Instantiate(popupNoticePrefab);
        item.GetComponent<PopupNoticeScript>().SetTitle(title);
        item.GetComponent<PopupNoticeScript>().SetMessage(message);
        item.GetComponent<PopupNoticeScript>().SetOnCallback(callback);
        // Passing false keeps the prefab's local position, rotation and scale under the manager
        // instead of its world placement.
        item.transform.SetParent(this.transform, false);
    }

    /// <summary>
    /// Button labels default to "Cancel" and "OK" when the caller passes none.
    /// </summary>
    public void ShowCommonPopup(string title, string message, System.Action<PopupCommonScript.EventType> callback, string negativeLabel = "Cancel", string positiveLabel = "OK")
    {
        GameObject item = Instantiate(commonPopupPrefab);
        item.GetComponent<PopupCommonScript>().SetTitle(title);
        item.GetComponent<PopupCommonScript>().SetMessage(message);
        item.GetComponent<PopupCommonScript>().SetEventCallback(callback);
        item.GetComponent<PopupCommonScript>().SetNegativeLabel(negativeLabel);
        item.GetComponent<PopupCommonScript>().SetPositiveLabel(positiveLabel);
        item.GetComponent<PopupCommonScript>().SetEventCallback(callback);
        item.transform.SetParent(this.transform, false);
    }
}
