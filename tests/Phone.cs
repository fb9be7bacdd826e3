/*
 * Simulates one phone inside the test process. Launch resets the static network, health,
 * orientation and input state and rebuilds the scene. Do applies each line and then runs one 1/60
 * s frame. Frames and Seconds advance simulated time only, while Until and Live also wait in real
 * time for network traffic. Players are told apart by their Autowalk: the enabled one belongs to
 * this phone and disabled ones are remote. All of this state is static, so the assembly attribute
 * turns off parallel test runs.
 */
global using Object = UnityEngine.Object;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One phone in this process, with the example's scene and typed lines.
public static class Phone
{
	// A new start of the app, on a new phone or on the last one (keeping its PlayerPrefs).
	public static void Launch(bool newPhone = true)
	{
		// The old session is quit and disconnected before the statics are reset, so nothing from
		// the previous test carries over.
		Engine.Quit();
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.player = new PhotonPlayer();
		ShootingScript.health = 100;
		Cardboard.orientation = Quaternion.identity;
		Input.axes.Clear();
		// A fresh temp file starts PlayerPrefs empty; leaving the path alone reuses the previous
		// launch's prefs.
		if (newPhone) PlayerPrefs.path = Path.GetTempFileName();
		Scene.Build();
		Frames(1);
	}

	public static void Do(params string[] lines)
	{
		foreach (var line in lines)
		{
			Host.Apply(line);
			Host.Frame(1 / 60f);
		}
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Frame(1 / 60f);
	}

	/// <summary>
	/// The frame count is truncated, so 0.5 gives 30 frames and 1.5 gives 90.
	/// </summary>
	public static void Seconds(float seconds) => Frames((int)(seconds * 60));
	public static GameObject Find(string name) => GameObject.Find(name);
	public static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;
	/// <summary>
	/// Single throws unless exactly one Autowalk is enabled, so this fails when there is no local
	/// player or more than one.
	/// </summary>
	public static GameObject Me => Object.FindObjectsOfType<Autowalk>().Single(a => a.enabled).gameObject;
	public static MushroomCollectable[] Mushrooms => Object.FindObjectsOfType<MushroomCollectable>();
	public static string List => Find("PlayerList").GetComponent<TextMesh>().text;
	public static float Speed(GameObject player) => player.GetComponentInChildren<Animator>().GetFloat("Speed");
	public static GameObject[] Others => Object.FindObjectsOfType<Autowalk>().Where(a => !a.enabled).Select(a => a.gameObject).ToArray();

	// Runs frames in real time until the condition holds (ten seconds at most).
	public static void Until(Func<bool> condition)
	{
		// The loop stops after 600 tries, each a 15 ms sleep plus a frame. The final assertion
		// checks the condition again, so a timeout fails the test.
		for (int i = 0; i < 600 && !condition(); i++)
		{
			Thread.Sleep(15);
			Frames(1);
		}
		Assert.True(condition());
	}

	public static void Live(float seconds)
	{
		// Live relies on Until's cap, so it only suits spans well inside that cap.
		var end = DateTime.Now.AddSeconds(seconds);
		Until(() => DateTime.Now > end);
	}

	/// <summary>
	/// Online and Remote both use these lines, so both phones join the same way.
	/// </summary>
	public static string[] Connect(string name) => ["press UI backToCreate", "type Username " + name, "press UI OnChangeName", "press _SCRIPTS Connect"];

	public static GameObject Online(string name)
	{
		Launch();
		Do(Connect(name));
		// The menu object disappears once the player is in the room.
		Until(() => !Find("UI"));
		return Me;
	}

	public static GameObject SinglePlayer()
	{
		Launch();
		Do("press _SCRIPTS ConnectSingleplayer");
		return Me;
	}

	public static StringWriter Capture()
	{
		var output = new StringWriter();
		// Console output goes to this writer for the rest of the test, until another Capture
		// replaces it.
		Console.SetOut(output);
		return output;
	}
}
