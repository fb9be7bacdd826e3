using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One phone in this process, with the example's scene and typed lines.
public static class Phone
{
	// A new start of the app, on a new phone or on the last one (keeping its PlayerPrefs).
	public static void Launch(bool newPhone = true)
	{
		Engine.Quit();
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.player = new PhotonPlayer();
		ShootingScript.health = 100;
		Cardboard.orientation = Quaternion.identity;
		Input.axes.Clear();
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

	public static void Seconds(float seconds) => Frames((int)(seconds * 60));
	public static GameObject Find(string name) => GameObject.Find(name);
	public static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;
	public static GameObject Me => UnityEngine.Object.FindObjectsOfType<Autowalk>().Single(a => a.enabled).gameObject;
	public static MushroomCollectable[] Mushrooms => UnityEngine.Object.FindObjectsOfType<MushroomCollectable>();

	public static GameObject SinglePlayer()
	{
		Launch();
		Do("press _SCRIPTS ConnectSingleplayer");
		return Me;
	}

	public static StringWriter Capture()
	{
		var output = new StringWriter();
		Console.SetOut(output);
		return output;
	}
}
