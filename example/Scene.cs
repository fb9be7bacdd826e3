// The host's part: builds the objects, Inspector values and prefabs that the game's scripts look up,
// in place of the engine's scene files.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public static void Build()
	{
		// These are ten player prefabs, CardboardMain0 to CardboardMain9. The prefab variable is
		// declared inside the loop, so each factory keeps its own name.
		for (int i = 0; i < 10; i++)
		{
			var prefab = "CardboardMain" + i;
			PhotonNetwork.prefabs[prefab] = () => Player(prefab);
		}
		PhotonNetwork.prefabs["MushroomCollectable"] = Mushroom;

		var scripts = New("_SCRIPTS");
		var server = scripts.AddComponent<ServerClass>();
		// View 1 is registered at once, so PhotonView.Find(1) and incoming RPCs for view 1 reach
		// this object. Its owner stays 0, so LeaveRoom does not destroy it.
		scripts.AddComponent<PhotonView>().viewID = 1;

		var ui = New("UI");
		var normal = New("Normal Statup", ui);
		var toggle = New("VRToggle", normal);
		toggle.AddComponent<VREnabled>().thisText = toggle.AddComponent<Text>();
		// Hidden objects start inactive, so GameObject.Find, and with it Host's press and type,
		// cannot reach them until a script shows them.
		var first = New("First Time Statup", ui, false);
		var tutorial = New("Tutorial", ui, false);
		var steps = tutorial.AddComponent<TutorialScript>();
		steps.Tutorial1 = New("Tutorial1", tutorial);
		steps.Tutorial2a = New("Tutorial2a", tutorial, false);
		steps.Tutorial2b = New("Tutorial2b", tutorial, false);
		steps.Tutorial3 = New("Tutorial3", tutorial, false);
		steps.Tutorial4 = New("Tutorial4", tutorial, false);
		New("Loading...", ui, false);
		var display = New("ModelDisplay");
		for (int i = 1; i <= 9; i++) New(i.ToString(), display, false);
		var menu = ui.AddComponent<UIFunction>();
		menu.ModelDisplay = display;
		menu.Username = New("Username", first).AddComponent<InputField>();
		menu.Stats = New("Stats", ui).AddComponent<Text>();
		var startup = ui.AddComponent<FirstTimeStatup>();
		startup.NormalStatup = normal;
		startup.FirstStatup = first;
		startup.Tutorial = tutorial;

		New("ModelDemo");
		var loadingCam = New("LoadingCam", tag: "MainCamera");
		loadingCam.AddComponent<Camera>();
		server.UI = ui;
		server.loadingcam = loadingCam;
		var list = New("PlayerList");
		list.AddComponent<TextMesh>();
		list.AddComponent<PlayerList>();
		foreach (var x in new[] { -4f, 0f, 4f })
		{
			New("SpawnPoint").AddComponent<SpawnPoint>().transform.position = new Vector3(x, 2, 0);
			New("MushroomSpawn").AddComponent<MushroomSpawn>().transform.position = new Vector3(x, 2, 6);
		}
	}

	/// <summary>
	/// Tag and active state are set before the caller adds scripts, so an Awake already sees them.
	/// With no parent, the object is a root.
	/// </summary>
	static GameObject New(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent?.transform;
		go.SetActive(active);
		return go;
	}

	static GameObject Player(string name)
	{
		var root = New(name, tag: "Player");
		var view = root.AddComponent<PhotonView>();
		// A disabled controller is left out of Physics.Touching and Raycast, so an idle copy
		// neither touches nor is hit.
		root.AddComponent<CharacterController>().enabled = false;
		var walk = root.AddComponent<Autowalk>();
		// Disabled scripts get no Start or Update from Engine.Frame until something enables them.
		walk.enabled = false;
		walk.shooting = root;
		walk.speed = 3;
		walk.walkWhenTriggered = true;
		walk.thresholdAngle = 20;
		walk.freezeYPosition = true;
		walk.yOffset = 2;
		root.AddComponent<Cardboard>().enabled = false;
		var shoot = root.AddComponent<ShootingScript>();
		// For views this client owns, Pump calls this script's OnPhotonSerializeView to write, and
		// feeds it what others send.
		view.observed = root.AddComponent<NetworkCharactar>();
		root.AddComponent<AudioSource>();

		// Head starts inactive, so its camera is not Camera.main and its head tracking does not
		// run until it is activated.
		var head = New("Head", root, false, "MainCamera");
		head.AddComponent<Camera>();
		head.AddComponent<CardboardHead>();
		head.AddComponent<StereoController>();
		var model = New("Model", root, tag: "Player");
		model.AddComponent<rotatechar>().enabled = false;
		model.AddComponent<Animator>();
		model.AddComponent<Collider>();
		New("MicroMale", model);
		New("Body", model).AddComponent<roatey>().enabled = false;
		var nametag = New("Nametag", root);
		// The nametag sits one unit above the player's root, in its local space.
		nametag.transform.localPosition = new Vector3(0, 1, 0);
		nametag.AddComponent<TextMesh>();
		nametag.AddComponent<Nametag>();
		shoot.player = root;
		shoot.model = model;
		return root;
	}

	static GameObject Mushroom()
	{
		var root = New("MushroomCollectable", tag: "MushroomCollectable");
		root.AddComponent<PhotonView>();
		// PlayClipAtPoint prints the clip's name.
		root.AddComponent<MushroomCollectable>().impact = new AudioClip { name = "MushroomImpact" };
		root.AddComponent<Collider>();
		return root;
	}
}
