/*
 * Switches between three tabs, each made of a segment object and a list object. JuniorClick,
 * SeniorClick and MillionairClick each clear all three flags, set their own, and call
 * UpdateContent, which activates that tab's pair and deactivates the other two.
 */
using UnityEngine;
using UnityEngine.UI;
using drasaria.data;

public class LrSilderController : MonoBehaviour {
    public GameObject jrSegment;
    public GameObject srSegment;
    public GameObject mrSegment;
    public GameObject jrList;
    public GameObject srList;
    public GameObject mrList;
    /// <summary>
    /// After any click handler, exactly one flag is true. UpdateContent checks them in the order
    /// jrBool, srBool, mrBool, so the first true flag wins.
    /// </summary>
    bool jrBool, srBool, mrBool;

	// Use this for initialization
	void Start () {
        ResetBool();
        UpdateContent();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void ResetBool()
    {
        jrBool = false;
        srBool = false;
        mrBool = false;
    }

    public void UpdateContent()
    {
        if (jrBool)
        {
            jrSegment.SetActive(true);
            jrList.SetActive(true);
            srSegment.SetActive(false);
            srList.SetActive(false);
            mrSegment.SetActive(false);
            mrList.SetActive(false);
        }
        else if (srBool)
        {
            jrSegment.SetActive(false);
            jrList.SetActive(false);
            srSegment.SetActive(true);
            srList.SetActive(true);
            mrSegment.SetActive(false);
            mrList.SetActive(false);
        }
        else if (mrBool)
        {
            jrSegment.SetActive(false);
            jrList.SetActive(false);
            srSegment.SetActive(false);
            srList.SetActive(false);
            mrSegment.SetActive(true);
            mrList.SetActive(true);
        }
        else
        {
            //Default : Junior Ranking Selected
            Debug.Log ("All's False");
            // With no flag set, as after Start's ResetBool, jrBool is set and the method runs once
            // more, which makes the jr tab the default. The second call always takes the first
            // branch, so the recursion stops there.
            jrBool = true;
            UpdateContent();
        }
    }

    public void JuniorClick()
    {
        ResetBool();
        jrBool = true;
        UpdateContent();
    }

    public void SeniorClick()
    {
        ResetBool();
        srBool = true;
        UpdateContent();
    }

    public void MillionairClick()
    {
        ResetBool();
        mrBool = true;
        UpdateContent();
    }
}
