// Stand-in for the Photon game server, on loopback: rooms by game version, actors, their names and
// scores, the master, instantiated objects kept for late joiners, and events passed on.
using System.Net;
using System.Net.Sockets;

// The settings file holds the host and the port.
var port = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PhotonServerSettings")).Split()[1];
var rooms = new List<Room>();
var listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
listener.Start();
Console.WriteLine("Relay listening on " + listener.LocalEndpoint);
while (true)
{
	var tcp = listener.AcceptTcpClient();
	new Thread(() => Serve(tcp)).Start();
}

void Serve(TcpClient tcp)
{
	var me = new Actor(new StreamWriter(tcp.GetStream()) { AutoFlush = true });
	var reader = new StreamReader(tcp.GetStream());
	me.Send("lobby");
	try
	{
		for (string line; (line = reader.ReadLine()) != null;)
			lock (rooms) Handle(me, line);
	}
	catch (IOException) { }
	lock (rooms) Leave(me);
	tcp.Close();
}

void Handle(Actor me, string line)
{
	var a = line.Split('\t');
	var room = me.room;
	switch (a[0])
	{
		case "join":
			// The first room of that version is taken however many are in it, where the Photon
			// server skips full or closed rooms.
			room = rooms.FirstOrDefault(r => r.version == a[1]);
			if (room == null) me.Send("fail");
			else Join(me, room);
			break;
		case "create":
			rooms.Add(room = new Room(a[1]));
			Join(me, room);
			break;
		case "leave":
			Leave(me);
			break;
		default:
			if (room == null) return;
			// "o" sends to the others, a number to that actor.
			var ev = line[(a[0].Length + 1)..];
			if (a[1] == "I") room.cache.Add((int.Parse(a[2]), int.Parse(a[3]), ev));
			if (a[1] == "D") room.cache.RemoveAll(c => c.view == int.Parse(a[2]));
			if (a[1] == "P") room.players[int.Parse(a[2])] = ev;
			foreach (var to in room.actors)
				if (a[0] == "o" ? to != me : to.id.ToString() == a[0]) to.Send(ev);
			break;
	}
}

void Join(Actor me, Room room)
{
	me.room = room;
	me.id = ++room.lastId;
	room.actors.Add(me);
	me.Send($"joined\t{me.id}\t{room.actors[0].id}");
	foreach (var ev in room.players.Values.Concat(room.cache.Select(c => c.ev))) me.Send(ev);
}

void Leave(Actor me)
{
	var room = me.room;
	if (room == null) return;
	me.room = null;
	var master = room.actors[0];
	room.actors.Remove(me);
	room.cache.RemoveAll(c => c.owner == me.id);
	room.players.Remove(me.id);
	if (room.actors.Count == 0) rooms.Remove(room);
	foreach (var to in room.actors)
	{
		to.Send("L\t" + me.id);
		if (master == me) to.Send("M\t" + room.actors[0].id);
	}
}

class Room(string version)
{
	public string version = version;
	public int lastId;
	public List<Actor> actors = [];
	public List<(int view, int owner, string ev)> cache = [];
	public Dictionary<int, string> players = [];
}

class Actor(StreamWriter writer)
{
	public Room room;
	public int id;

	public void Send(string line)
	{
		try { writer.WriteLine(line); }
		catch (IOException) { }
	}
}
