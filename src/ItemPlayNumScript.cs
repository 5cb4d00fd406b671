using UnityEngine;
using UnityEngine.UI;

public class ItemPlayNumScript : MonoBehaviour {

    public Image imgTicSelect;

    private int numPlayer;
    public int NumPlayer
    {
        get
        {
            return numPlayer;
        }

        set
        {
            numPlayer = value;
        }
    }


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
