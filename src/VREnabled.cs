/*
 * Shows and toggles the stored VR mode setting, which TutorialScript and ServerClass read to
 * choose panels and enable Cardboard VR.
 */
using UnityEngine;
using UnityEngine.UI;

public class VREnabled : MonoBehaviour {
    public bool VRMode;
    public Text thisText;

    // Use this for initialization
    void Start () {
        // A missing key reads as 0, so VR mode starts off.
        VRMode = (PlayerPrefs.GetInt("VRMode") == 0) ? false : true;
    }
	
	// Update is called once per frame
	void Update () {
        if (VRMode == false)
        {
            thisText.text = "VR Mode: OFF";
        }

        else if (VRMode == true)
        {
            thisText.text = "VR Mode: ON";
        }
    }

    public void ChangeState()
    {
        VRMode = !VRMode;
        // Stored as 1 or 0; the other readers treat any non-zero value as on.
        PlayerPrefs.SetInt("VRMode", (VRMode == true) ? 1 : 0);
    }
}
