/*
 * Steps through the tutorial panels in order. Stage2 hides the first panel and shows the Cardboard
 * or phone version of the second, based on the stored VR setting. Mushroom hides both second
 * panels and shows the third, and Enjoy replaces the third with the fourth.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour {


    public GameObject Tutorial1;
    public GameObject Tutorial2a;
    public GameObject Tutorial2b;
    public GameObject Tutorial3;
    public GameObject Tutorial4;
    bool VRMode;


    public void Stage2()
    {
        // A missing key reads as 0, so the phone panel is the default.
        VRMode = (PlayerPrefs.GetInt("VRMode") == 0) ? false : true;
        if (VRMode == false)
        {
            Phone();
        }

        else if (VRMode == true)
        {
            Cardboard();
        }

        
    }

    public void Cardboard()
    {
        Tutorial1.SetActive(false);
        Tutorial2a.SetActive(true);
    }

    public void Phone()
    {
        Tutorial1.SetActive(false);
        Tutorial2b.SetActive(true);
    }

    public void Mushroom()
    {
        Tutorial2b.SetActive(false);
        Tutorial2a.SetActive(false);
        Tutorial3.SetActive(true);
    }

    public void Enjoy()
    {
        Tutorial3.SetActive(false);
        Tutorial4.SetActive(true);
    }
}
