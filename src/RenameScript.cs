/*
 * Rename popup that shows and hides through PopopAnimController and forwards its OK button to
 * ProfileScript.OnClickOkBtn; hiding also clears profileScript.currentChangeNameStatus.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class RenameScript : MonoBehaviour {
	public ProfileScript profileScript;

	public void ShowPopupWithAnim() {
		Debug.Log("Show Popup Rename");
		this.GetComponent<PopopAnimController>().OnShow();
	}

	public void HidePopupWithAnim() {
		this.profileScript.currentChangeNameStatus = false;
		this.GetComponent<PopopAnimController>().OnHide();
	}

	public void OnClickOkBtn() {
		this.profileScript.OnClickOkBtn();
	}



}
