using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Handles connecting, joining rooms, spawning, respawning and mushroom scoring.
/// </summary>
public class ServerClass : Photon.MonoBehaviour {
    public Mesh mesh;
    public GameObject UI;
    GameObject mushroom;
    public GameObject loadingcam;

    private GameObject myPlayer;

    SpawnPoint[] spawnSpots;

    MushroomSpawn[] spawnMushroomSpots;
    void Awake()
    {
        if (Advertisement.isSupported)
        {
            // The second argument turns test mode off.
            Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
        }

        else
        {
            Debug.Log("Platform not supported");
        }
    }

	// Use this for initialization
    void Start()
    {
        mushroom = GameObject.FindGameObjectWithTag("MushroomCollectable");
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        spawnSpots = FindObjectsOfType<SpawnPoint>();
        spawnMushroomSpots = FindObjectsOfType<MushroomSpawn>();
        // "Player" is used when no name has been saved.
        PhotonNetwork.playerName = PlayerPrefs.GetString("Username", "Player");
    }

    public void Connect()
    {
        UI.GetComponent<UIFunction>().loadingScreen();

        //Play Ad just after connected
        if (Advertisement.isSupported)
        {
            if (Advertisement.isReady())
            {
                var options = new ShowOptions();
                // The connect happens in the callback whatever the ad's result: finished, skipped
                // or failed.
                options.resultCallback = result =>
                {
                    // Only clients using the same version string are matched together.
                    PhotonNetwork.ConnectUsingSettings("Testing2.0");
                };
                Advertisement.Show(null, options);
            }
            else
            {
                PhotonNetwork.ConnectUsingSettings("Testing2.0");
            }
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings("Testing2.0");
        }
    }

    public void ConnectSingleplayer()
    {
        // No lobby is joined when offline, so the lobby step is called by hand.
        PhotonNetwork.offlineMode = true;
        OnJoinedLobby();
    }

    void OnDestroy()
    {
        PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
    }


    void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
        // A null name lets the server generate one.
        PhotonNetwork.CreateRoom(null);
    }

    void OnJoinedRoom()
    {
        SpawnMyPlayer();
        UI.SetActive(false);
    }

    public void SpawnMyPlayer()
    {
        // Find returns only active objects, so after the first hide this check skips it.
        if (GameObject.Find("ModelDemo"))
        {
            GameObject.Find("ModelDemo").SetActive(false);
        }

        // Set player's spawning point and if it is a good one
        // Instantiating the CardboardMain with adding the size of the player and if you want to see first person mode. This will be public to unity.
        SpawnPoint spawnSpot = spawnSpots[Random.Range(0, spawnSpots.Length)];
        // The prefab name is "CardboardMain" plus the stored model index. For example, model 3
        // gives "CardboardMain3", and with nothing stored it is "CardboardMain0".
        myPlayer = PhotonNetwork.Instantiate("CardboardMain" + PlayerPrefs.GetInt("PlayerModel").ToString(), 
                                                spawnSpot.transform.position, spawnSpot.transform.rotation, 0);

        //Here are the player stuff we set to active
        loadingcam.SetActive(false);
        // Only the instance spawned here gets its camera, input and movement enabled. Copies made
        // by other clients keep the prefab's settings.
        myPlayer.GetComponent<Cardboard>().enabled = true;

        myPlayer.GetComponent<Cardboard>().VRModeEnabled = (PlayerPrefs.GetInt("VRMode") == 0) ? false : true;

        myPlayer.GetComponent<CharacterController>().enabled = true;
        myPlayer.GetComponent<Autowalk>().enabled = true;
        myPlayer.GetComponentInChildren<roatey>().enabled = true;
        myPlayer.GetComponentInChildren<rotatechar>().enabled = true;
        myPlayer.transform.Find("Head").gameObject.SetActive(true);
        myPlayer.transform.Find("Model").Find("MicroMale").gameObject.SetActive(false);

        // SpawnMushroom acts only for the master, so a client joining as non-master adds no
        // mushroom.
        SpawnMushroom(myPlayer.GetPhotonView().owner);
    }

    //To leave the room when player has died
    public void killandrespawn(PhotonPlayer player)
    {
        // Objects are destroyed while still in the room. Connect may play an ad again, then joins
        // a random room and spawns anew.
        PhotonNetwork.DestroyPlayerObjects(player);
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        Connect();

    }

    //To give the player score when he has collected a mushroom
    public void mushroomcollected(PhotonPlayer player, PhotonView mushroom)
    {
        player.AddScore(1);
        // The master created the mushroom, so its removal is requested there.
        photonView.RPC("MasterDestroyMushroom", PhotonTargets.MasterClient, mushroom.viewID);
    }

    public void SpawnMushroom(PhotonPlayer player)
    {
        if (player.isMasterClient == true)
        {
            // Set Mushroom's spawning point and if it is a good one
            // Instantiating the Mushroom.
            MushroomSpawn spawnMushroomSpot = spawnMushroomSpots[Random.Range(0, spawnMushroomSpots.Length)];
            PhotonNetwork.Instantiate("MushroomCollectable", spawnMushroomSpot.transform.position,
                spawnMushroomSpot.transform.rotation, 0);
        }
    }

    //To destroy the collected mushroom and spawn a new one
    [PunRPC]
    public void MasterDestroyMushroom(int mushroomid)
    {
        PhotonView mushroomView = PhotonView.Find(mushroomid);
        // A stale or reused id is ignored. When two players collect the same mushroom, the second
        // request finds nothing and no extra mushroom is spawned.
        if (mushroomView == null || !mushroomView.gameObject.CompareTag("MushroomCollectable"))
        {
            return;
        }
        PhotonNetwork.Destroy(mushroomView);
        // Only the master passes the check inside SpawnMushroom, so exactly one replacement
        // appears.
        foreach (PhotonPlayer playa in PhotonNetwork.playerList)
        {
            SpawnMushroom(playa);
        }
    }
}
