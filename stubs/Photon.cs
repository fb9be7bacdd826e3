// Replacement for the Photon Unity Networking client (PUN): rooms, players, scores, instantiation,
// RPCs and view sync, offline in this process, else through the relay in stubs/relay.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => ViewOf(transform);
		static PhotonView ViewOf(Transform t) => t == null ? null : t.GetComponent<PhotonView>() ?? ViewOf(t.parent);
	}
}

public class PunRPC : Attribute { }
public enum PhotonTargets { MasterClient }
public enum ConnectionState { Disconnected, Connecting, Connected }
/// <summary>
/// This carries nothing, where PUN's PhotonMessageInfo gives the sender, time stamp and view.
/// </summary>
public struct PhotonMessageInfo { }

public class PhotonStream
{
	internal List<object> values = [];
	int next;
	public bool isWriting;
	public void SendNext(object value) => values.Add(value);
	public object ReceiveNext() => values[next++];
}

public static class PhotonExtensions
{
	public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public class PhotonPlayer
{
	public int ID = -1;
	internal string nick = "";
	internal int score;

	public string name { get => nick; set { nick = value; PhotonNetwork.Sync(this); } }
	public bool isMasterClient => ID == PhotonNetwork.masterId;
	public int GetScore() => score;
	public void AddScore(int value) { score += value; PhotonNetwork.Sync(this); }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	internal static Dictionary<int, PhotonView> views = [];
	int id;
	internal int ownerId;
	public Component observed;

	public int viewID { get => id; set { id = value; views[value] = this; } }
	public PhotonPlayer owner => PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId);
	/// <summary>
	/// This compares owner IDs only. PUN also counts a view whose owner is not in the room, such as
	/// a scene view, as the master client's.
	/// </summary>
	public bool isMine => ownerId == PhotonNetwork.player.ID;
	public static PhotonView Find(int viewID) => views.GetValueOrDefault(viewID);
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) => PhotonNetwork.Rpc(PhotonNetwork.masterId, this, methodName, parameters);
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) => PhotonNetwork.Rpc(targetPlayer.ID, this, methodName, parameters);

	void OnDestroy() => views.Remove(id);
}

public static class PhotonNetwork
{
	public static PhotonPlayer player = new();
	public static bool offlineMode;
	public static Dictionary<string, Func<GameObject>> prefabs = [];
	internal static int masterId;
	static List<PhotonPlayer> others = [];
	static bool inRoom;
	static int lastViewId;
	static string version;
	static ConnectionState state;
	static TcpClient client;
	static StreamWriter writer;
	static Thread reading;
	static ConcurrentQueue<string> inbox;

	static PhotonNetwork() => Engine.pump = Pump;

	public static string playerName { get => player.name; set => player.name = value; }
	public static PhotonPlayer[] playerList => others.Append(player).OrderBy(p => p.ID).ToArray();
	public static ConnectionState connectionState => offlineMode ? ConnectionState.Connected : state;

	public static void ConnectUsingSettings(string gameVersion)
	{
		version = gameVersion;
		var settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PhotonServerSettings")).Split();
		try { client = new TcpClient(settings[0], int.Parse(settings[1])); }
		catch (SocketException e)
		{
			Debug.Log("Could not connect to the Photon server: " + e.Message);
			return;
		}
		writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
		var reader = new StreamReader(client.GetStream());
		var queue = inbox = new();
		reading = new Thread(() =>
		{
			try { for (string line; (line = reader.ReadLine()) != null;) queue.Enqueue(line); }
			catch (IOException) { }
		}) { IsBackground = true };
		reading.Start();
		state = ConnectionState.Connecting;
	}

	public static void JoinRandomRoom()
	{
		if (offlineMode) Handle(new[] { "joined", "1", "1" });
		else Send("join\t" + version);
	}

	/// <summary>
	/// The name is ignored, and the relay keys rooms only by game version, where PUN creates a room
	/// of that name.
	/// </summary>
	public static void CreateRoom(string roomName) => Send("create\t" + version);

	/// <summary>
	/// The group argument is ignored, where PUN uses it as the interest group of the object's
	/// network messages.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		int id = player.ID * 1000 + ++lastViewId;
		Send($"o\tI\t{id}\t{player.ID}\t{prefabName}\t{Encode(position)}\t{Encode(rotation)}");
		return Spawn(prefabName, position, rotation, id, player.ID);
	}

	/// <summary>
	/// There is no owner check: any client removes the object and sends the removal on, where PUN
	/// allows this only for the owner or the master client.
	/// </summary>
	public static void Destroy(PhotonView view)
	{
		Send("o\tD\t" + view.viewID);
		GameObject.Destroy(view.gameObject);
	}

	public static void DestroyPlayerObjects(PhotonPlayer owner)
	{
		foreach (var view in ViewsOf(owner.ID)) Destroy(view);
	}

	// Leaving clears this client's copies of the room's objects, so a rejoin does not double them.
	public static void LeaveRoom()
	{
		Send("leave");
		inRoom = false;
		others.Clear();
		masterId = 0;
		foreach (var view in PhotonView.views.Values.Where(v => v.ownerId != 0).ToList()) GameObject.Destroy(view.gameObject);
	}

	// Done when it returns: the relay has seen this client leave.
	public static void Disconnect()
	{
		if (inRoom) LeaveRoom();
		if (client != null)
		{
			client.Client.Shutdown(SocketShutdown.Send);
			reading.Join(2000);
			client.Close();
		}
		client = null;
		writer = null;
		inbox = null;
		state = ConnectionState.Disconnected;
	}

	static IEnumerable<PhotonView> ViewsOf(int owner) => PhotonView.views.Values.Where(v => v.ownerId == owner).ToList();

	static void Send(string line)
	{
		if (!offlineMode) writer?.WriteLine(line);
	}

	internal static void Sync(PhotonPlayer p)
	{
		if (inRoom) Send($"o\tP\t{p.ID}\t{p.nick}\t{p.score}");
	}

	internal static void Rpc(int target, PhotonView view, string method, object[] args)
	{
		if (target == player.ID) Invoke(view, method, args);
		else Send($"{target}\tR\t{view.viewID}\t{method}" + EncodeAll(args));
	}

	// The [PunRPC] method whose parameters take the values, with an optional last PhotonMessageInfo.
	static void Invoke(PhotonView view, string method, object[] args)
	{
		bool Fits(ParameterInfo[] p) => (p.Length == args.Length || p.Length == args.Length + 1 && p[^1].ParameterType == typeof(PhotonMessageInfo))
			&& args.Select((a, i) => p[i].ParameterType.IsInstanceOfType(a)).All(b => b);
		foreach (var script in view.gameObject.components)
			foreach (var m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == method && m.IsDefined(typeof(PunRPC)) && Fits(m.GetParameters()))
				{
					m.Invoke(script, m.GetParameters().Length > args.Length ? args.Append(new PhotonMessageInfo()).ToArray() : args);
					return;
				}
		Debug.LogError($"No [PunRPC] {method} on PhotonView {view.viewID} takes {args.Length} values");
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int id, int owner)
	{
		var go = prefabs[prefabName]();
		go.transform.position = position;
		go.transform.rotation = rotation;
		var view = go.GetPhotonView();
		view.ownerId = owner;
		view.viewID = id;
		return go;
	}

	static void Serialize(PhotonView view, PhotonStream stream) =>
		((UnityEngine.MonoBehaviour)view.observed).Call("OnPhotonSerializeView", stream, new PhotonMessageInfo());

	// At the end of each frame: this client's views are sent, then what had come in is handled.
	static void Pump()
	{
		// Owned views are sent every frame, where PUN serializes at sendRateOnSerialize, 10 times
		// a second by default.
		foreach (var view in ViewsOf(player.ID).Where(v => inRoom && !offlineMode && v.observed != null))
		{
			var stream = new PhotonStream { isWriting = true };
			Serialize(view, stream);
			Send($"o\tV\t{view.viewID}" + EncodeAll(stream.values));
		}
		var queue = inbox;
		for (int n = queue?.Count ?? 0; n > 0 && queue == inbox && queue.TryDequeue(out var line); n--)
		{
			try { Handle(line.Split('\t')); }
			catch (Exception e) { Debug.LogError(e.InnerException ?? e); }
		}
	}

	static void Handle(string[] a)
	{
		int Int(int i) => int.Parse(a[i]);
		object[] Values(int from) => a.Skip(from).Select(Decode).ToArray();
		switch (a[0])
		{
			case "lobby":
				state = ConnectionState.Connected;
				GameObject.Broadcast("OnJoinedLobby");
				break;
			case "fail":
				GameObject.Broadcast("OnPhotonRandomJoinFailed");
				break;
			case "joined":
				player.ID = Int(1);
				masterId = Int(2);
				inRoom = true;
				Sync(player);
				GameObject.Broadcast("OnJoinedRoom");
				break;
			case "M":
				masterId = Int(1);
				break;
			case "L":
				others.RemoveAll(p => p.ID == Int(1));
				foreach (var view in ViewsOf(Int(1))) GameObject.Destroy(view.gameObject);
				break;
			case "P":
				var p = playerList.FirstOrDefault(x => x.ID == Int(1));
				if (p == null) others.Add(p = new PhotonPlayer { ID = Int(1) });
				p.nick = a[2];
				p.score = Int(3);
				break;
			case "I":
				Spawn(a[3], (Vector3)Decode(a[4]), (Quaternion)Decode(a[5]), Int(1), Int(2));
				break;
			case "D":
				if (PhotonView.Find(Int(1)) is PhotonView gone) GameObject.Destroy(gone.gameObject);
				break;
			case "R":
				if (PhotonView.Find(Int(1)) is PhotonView target) Invoke(target, a[2], Values(3));
				break;
			case "V":
				if (PhotonView.Find(Int(1)) is PhotonView seen && seen.observed != null)
					Serialize(seen, new PhotonStream { values = Values(2).ToList() });
				break;
		}
	}

	// Values keep their types on the way: i int, f float, v Vector3, q Quaternion, s string.
	static string Encode(object value) => value switch
	{
		int i => "i" + i,
		float f => FormattableString.Invariant($"f{f}"),
		Vector3 v => FormattableString.Invariant($"v{v.x},{v.y},{v.z}"),
		Quaternion q => FormattableString.Invariant($"q{q.x},{q.y},{q.z},{q.w}"),
		_ => "s" + value,
	};

	static string EncodeAll(IEnumerable<object> values) => string.Concat(values.Select(v => "\t" + Encode(v)));

	static object Decode(string text)
	{
		if (text[0] == 'i') return int.Parse(text[1..]);
		if (text[0] == 's') return text[1..];
		var n = text[1..].Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
		return text[0] == 'f' ? n[0] : text[0] == 'v' ? new Vector3(n[0], n[1], n[2]) : (object)new Quaternion(n[0], n[1], n[2], n[3]);
	}
}
