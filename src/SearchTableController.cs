/*
 * Shows and hides a table search popup through the Animator bool "isShow", and turns the typed
 * table id into an int for the callback set by SetOnSearchCallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SearchTableController : MonoBehaviour
{

    public Animator aniControll;
    public Text inputFieldTableId;

    private Action<int> _callback;
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    public void onClickShowPopUpSearch()
    {
        this.onShowPopupSearch();
    }

    public void onClickClosePopupSearch()
    {
        this.onHidePopupSearch();
    }

    private void onShowPopupSearch()
    {
        // The current value is checked first, so the bool is written only when it actually
        // changes.
        if (!aniControll.GetBool("isShow"))
        {
            aniControll.SetBool("isShow", true);
        }
    }
    private void onHidePopupSearch()
    {
        if (aniControll.GetBool("isShow"))
        {
            aniControll.SetBool("isShow", false);
        }
    }

    public void SetOnSearchCallback(Action<int> callback)
    {
        this._callback = callback;

    }

    public void onClickSearchTable()
    {
        // Empty or non-numeric text such as "4a" is ignored. Input "42" passes 42 to the callback,
        // and the field is cleared only when a callback is set.
        if (inputFieldTableId != null && !string.IsNullOrEmpty(inputFieldTableId.text))
        {
            int tableId;
            if (!int.TryParse(inputFieldTableId.text, out tableId))
            {
                return;
            }
            if (this._callback != null)
            {
                this.inputFieldTableId.text = string.Empty;
                this._callback(tableId);
            }
        }
    }
}
