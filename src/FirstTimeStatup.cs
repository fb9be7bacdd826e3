/*
 * Decides at launch whether to show the tutorial or connect to the game server. The choice rests
 * on a stored flag, and a new user is marked as seen once the tutorial is opened.
 */
using UnityEngine;

public class FirstTimeStatup : MonoBehaviour {
    public GameObject NormalStatup;
    public GameObject FirstStatup;
    public GameObject Tutorial;
    bool VRMode;

    // 0 for new user, 1 for old users
    int firstRun = 1;

    // Use this for initialization
    void Start () {
        NormalStatup.SetActive(true);
        // A missing key reads as 0, so a fresh install counts as a new user.
        firstRun = PlayerPrefs.GetInt("firsttime");
	}

    public void clearAllData()
    {
        // Only the stored value changes here; firstRun keeps its current value until Start runs
        // again.
        PlayerPrefs.SetInt("firsttime", 0);
        Debug.Log("Melons");
    }

    public void isitthefirstlaunch()
    {
        if (firstRun == 0)
        {
            firstrun();
            Debug.Log("Potato");

        }

        else
        {
            GameObject.Find("_SCRIPTS").GetComponent<ServerClass>().Connect();
        }
    }

    void firstrun()
    {
        GetComponent<UIFunction>().mainMenu = true;
        firstRun = 1;
        // Saving 1 before the tutorial shows means later launches go straight to Connect.
        PlayerPrefs.SetInt("firsttime", firstRun);
        Tutorial.SetActive(true);
        NormalStatup.gameObject.SetActive(false);
        FirstStatup.gameObject.SetActive(false);

    }
}
