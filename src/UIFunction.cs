/*
 * Drives the start menu. Each frame it shows the connection state, keeps a copy of the username
 * text, and shows the preview of the chosen player model unless the main menu is up. Other methods
 * change the name, step the model number between 1 and 9, and switch between the child panels by
 * name. The stored model number is what ServerClass uses to pick the prefab when spawning the
 * player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFunction : Photon.MonoBehaviour {

    int id;
    public bool mainMenu;

    public GameObject ModelDisplay;

    public InputField Username;
    public Text Stats;
    public Text WhoShot;
    string NewUsername;
    string CurrentStat;

	// Use this for initialization
	void Start () {
        mainMenu = true;
        PhotonNetwork.player.name = PlayerPrefs.GetString("Username");
        Username.text = PhotonNetwork.playerName;
        // A missing PlayerModel key reads as 0 and maps to model 1, so id starts in the range 1 to
        // 9.
        if (PlayerPrefs.GetInt("PlayerModel") == 0)
        {
            id = 1;
        }

        else
        {
            id = PlayerPrefs.GetInt("PlayerModel");
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // Kept so OnChangeName applies the text from the last frame.
        NewUsername = Username.text;
        CurrentStat = PhotonNetwork.connectionState.ToString();
        Stats.text = CurrentStat;


        // Only the child whose name equals id, for example "3", is shown, and only outside the
        // main menu; every other child is hidden each frame.
        foreach (Transform child in ModelDisplay.transform)
        { 
            if (mainMenu)
            {
                child.gameObject.SetActive(false);
            }

            else if (child.name == id.ToString())
            {
                child.gameObject.SetActive(true);
            }

            else
            {
                child.gameObject.SetActive(false);
            }
        }
	}

    public void OnChangeName()
    {
        PhotonNetwork.playerName = NewUsername;
    }

    public void AddModel()
    {
        // Stops at 9 and saves only when id changes; TakeawayModel stops at 1 but saves on every
        // call.
        if (id < 9)
        {
            id += 1;
            PlayerPrefs.SetInt("PlayerModel", id);
        }
    }

    public void TakeawayModel()
    {
        if (id > 1)
        {
            id -= 1;
        }
        PlayerPrefs.SetInt("PlayerModel", id);
    }

    public void backToMain()
    {
        transform.Find("Normal Statup").gameObject.SetActive(true);
        transform.Find("First Time Statup").gameObject.SetActive(false);
        transform.Find("Loading...").gameObject.SetActive(false);
        foreach (Transform child in ModelDisplay.transform)
        {
            mainMenu = true;
            child.gameObject.SetActive(false);
        }
        
    }

    public void backToCreate()
    {
        // Clearing mainMenu lets Update show the chosen model preview.
        mainMenu = false;
        transform.Find("Normal Statup").gameObject.SetActive(false);
        transform.Find("First Time Statup").gameObject.SetActive(true);
        transform.Find("Loading...").gameObject.SetActive(false);
    }

    /// <summary>
    /// This also hides the Tutorial panel, which backToMain and backToCreate leave as it is.
    /// </summary>
    public void loadingScreen()
    {
        mainMenu = true;
        transform.Find("Normal Statup").gameObject.SetActive(false);
        transform.Find("First Time Statup").gameObject.SetActive(false);
        transform.Find("Tutorial").gameObject.SetActive(false);
        transform.Find("Loading...").gameObject.SetActive(true);
    }
}
