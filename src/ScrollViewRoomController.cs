using UnityEngine;

public class ScrollViewRoomController : MonoBehaviour {

    public Animator animatorControll;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void onShowScrollAnimation()
    {
        animatorControll.SetBool("isstartshow", true);
    }
}
