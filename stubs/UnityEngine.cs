// Stand-in for the Unity engine (UnityEngine): not the engine, only the objects, components,
// math, sphere physics, PlayerPrefs and frame loop that the game's scripts and the example
// call, with Unity's left-handed axes (y up, z forward).
using System.Collections;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
	public virtual string name { get; set; }
	/// <summary>
	/// This tests only for null, so a destroyed object still counts as true, where Unity treats a
	/// destroyed object as false and equal to null.
	/// </summary>
	public static implicit operator bool(Object o) => o != null;

	public static T[] FindObjectsOfType<T>() where T : Component =>
		GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
	internal static List<GameObject> all = [];
	internal List<Component> components = [];
	public Transform transform;
	public string tag = "Untagged";
	public bool activeSelf = true;

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		all.Add(this);
	}

	public GameObject gameObject => this;
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public void SetActive(bool value) => activeSelf = value;
	public bool CompareTag(string value) => tag == value;
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public T GetComponentInChildren<T>() where T : Component =>
		!activeInHierarchy ? null : GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

	/// <summary>
	/// Awake runs here at once, also on an inactive object, where Unity waits until the object is
	/// first active.
	/// </summary>
	public T AddComponent<T>() where T : Component, new()
	{
		var component = new T { gameObject = this };
		components.Add(component);
		(component as MonoBehaviour)?.Run("Awake");
		return component;
	}

	public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

	public void SendMessage(string method)
	{
		if (!Send(method)) Debug.LogError("SendMessage " + method + " has no receiver on " + name);
	}

	internal bool Send(string method, params object[] args)
	{
		bool found = false;
		foreach (var script in components.OfType<MonoBehaviour>().ToList()) found |= script.Call(method, args);
		return found;
	}

	internal static void Broadcast(string method)
	{
		foreach (var g in all.ToList()) if (g.activeInHierarchy) g.Send(method);
	}

	/// <summary>
	/// The object and its children are removed at once, where Unity's Object.Destroy waits until
	/// the end of the current frame.
	/// </summary>
	internal static void Destroy(GameObject g)
	{
		foreach (var child in g.transform.children.ToList()) Destroy(child.gameObject);
		g.transform.parent = null;
		if (all.Remove(g)) foreach (var script in g.components.OfType<MonoBehaviour>()) script.Run("OnDestroy");
	}
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool started;

	// Unity calls a script's messages by name, private ones too.
	internal bool Call(string method, params object[] args)
	{
		var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		m?.Invoke(this, args);
		return m != null;
	}

	// As in Unity, an exception in a script is logged and the frame goes on.
	internal void Run(string method)
	{
		try { Call(method); }
		catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
	}
}

public class Transform : Component, IEnumerable
{
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	internal List<Transform> children = [];
	Transform parentTransform;

	public Transform parent
	{
		get => parentTransform;
		// The setter keeps the local position and rotation, so the world pose moves with the new
		// parent; Unity's parent setter keeps the world pose instead.
		set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
	}

	Vector3 parentPosition => parent?.position ?? default;
	Quaternion parentRotation => parent?.rotation ?? Quaternion.identity;
	/// <summary>
	/// Scale is not modelled: world position is the parent's position plus the rotated local
	/// offset, where Unity also applies the parents' scale.
	/// </summary>
	public Vector3 position { get => parentPosition + parentRotation * localPosition; set => localPosition = Quaternion.Inverse(parentRotation) * (value - parentPosition); }
	public Quaternion rotation { get => parentRotation * localRotation; set => localRotation = Quaternion.Inverse(parentRotation) * value; }

	public Vector3 eulerAngles => rotation.eulerAngles;
	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
	public Vector3 forward => rotation * new Vector3(0, 0, 1);
	public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
	public void Translate(Vector3 translation) => position += rotation * translation;
	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
	public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
	public static Vector3 zero => default;
	public float magnitude => ((N.Vector3)this).Length();
	public Vector3 normalized => magnitude > 1e-5f ? N.Vector3.Normalize(this) : zero;
	public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
	public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
	public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Math.Clamp(t, 0, 1));
	public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static implicit operator N.Quaternion(Quaternion q) => new(q.x, q.y, q.z, q.w);
	public static implicit operator Quaternion(N.Quaternion q) => new(q.X, q.Y, q.Z, q.W);
	public static Quaternion identity => N.Quaternion.Identity;

	// Unity's order: z, then x, then y.
	public static Quaternion Euler(Vector3 e) => N.Quaternion.CreateFromYawPitchRoll(e.y * MathF.PI / 180, e.x * MathF.PI / 180, e.z * MathF.PI / 180);

	public Vector3 eulerAngles
	{
		get
		{
			float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
			return new Vector3(
				Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
				Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
				Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		}
	}

	public static Quaternion Inverse(Quaternion q) => N.Quaternion.Inverse(q);
	public static Quaternion operator *(Quaternion a, Quaternion b) => (N.Quaternion)a * (N.Quaternion)b;
	public static Vector3 operator *(Quaternion q, Vector3 v) => N.Vector3.Transform(v, q);
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Lerp(a, b, Math.Clamp(t, 0, 1));
}

// The frame loop that the engine runs; the example drives it.
public static class Engine
{
	internal static Action pump;
	internal static List<string> gui = [];
	public static string[] labels = [];

	static IEnumerable<MonoBehaviour> Scripts(List<GameObject> objects) => objects
		.Where(g => GameObject.all.Contains(g) && g.activeInHierarchy)
		.SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(s => s.enabled);

	public static void Frame(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		var objects = GameObject.all.ToList();
		foreach (var s in Scripts(objects)) if (!s.started) { s.started = true; s.Run("Start"); }
		foreach (var s in Scripts(objects)) if (s.started) s.Run("Update");
		gui.Clear();
		foreach (var s in Scripts(objects)) s.Run("OnGUI");
		labels = gui.ToArray();
		pump?.Invoke();
	}

	public static void Quit()
	{
		foreach (var g in GameObject.all.Where(g => g.transform.parent == null).ToList()) GameObject.Destroy(g);
	}
}

public static class Time { public static float deltaTime; }

public static class Input
{
	public static Dictionary<string, float> axes = [];
	/// <summary>
	/// The set value is returned as is, where Unity smooths keyboard axes over time.
	/// </summary>
	public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Random
{
	static System.Random random = new();
	public static int Range(int min, int max) => random.Next(min, max);
}

public static class Screen { public static int sleepTimeout; }

public static class SleepTimeout { public const int NeverSleep = -1; }

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
	public static void LogError(object message) => Console.WriteLine("Error: " + message);
	/// <summary>
	/// This draws nothing, where Unity draws the ray in the editor.
	/// </summary>
	public static void DrawRay(Vector3 start, Vector3 dir) { }
}

public static class GUILayout
{
	public static void Label(string text) => Engine.gui.Add(text);
}

public class TooltipAttribute : Attribute
{
	/// <summary>
	/// The text is dropped, where Unity shows it in the Inspector.
	/// </summary>
	public TooltipAttribute(string tooltip) { }
}

public class Mesh { }

// Kept in a file (PlayerPrefs.path), so the values last from one start to the next.
public static class PlayerPrefs
{
	public static string path = "PlayerPrefs.txt";
	static Dictionary<string, string> Values => File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
	public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;
	public static void SetInt(string key, int value) => SetString(key, value.ToString());
	public static string GetString(string key, string defaultValue = "") => Values.GetValueOrDefault(key, defaultValue);

	public static void SetString(string key, string value)
	{
		var values = Values;
		values[key] = value;
		File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
	}
}

public class TextMesh : Component { public string text; }
public class AudioClip : Object { }

// The phone's speaker: a sound is printed.
public class AudioSource : Component
{
	public float volume = 1;
	public bool isPlaying;
	public void Play() { isPlaying = true; Debug.Log("Sound: " + name + " plays"); }
	public void Stop() { isPlaying = false; Debug.Log("Sound: " + name + " stops"); }
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("Sound: " + clip.name + " at " + position);
}

/// <summary>
/// Only float parameters are stored and nothing is animated, unlike Unity's Animator.
/// </summary>
public class Animator : Component
{
	internal Dictionary<string, float> floats = [];
	public void SetFloat(string name, float value) => floats[name] = value;
	public float GetFloat(string name) => floats.GetValueOrDefault(name);
}

public class Camera : Behaviour
{
	public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
}

// Physics: every collider is a sphere around its object's position.
public class Collider : Behaviour
{
	public float radius = 0.5f;
}

public class CharacterController : Collider
{
	List<Collider> touching = [];

	// What it touches now and did not at the last Move gets OnCollisionEnter.
	public void Move(Vector3 motion)
	{
		// The move is never blocked, where Unity's CharacterController slides along colliders
		// instead of passing through them.
		transform.position += motion;
		var before = touching;
		touching = Physics.Touching(this);
		foreach (var other in touching.Except(before))
			other.gameObject.Send("OnCollisionEnter", new Collision { collider = this, gameObject = gameObject });
	}
}

public class Collision
{
	public Collider collider;
	public GameObject gameObject;
}

public struct RaycastHit
{
	public Collider collider;
}

public static class Physics
{
	static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

	internal static List<Collider> Touching(Collider self) => Colliders().Where(c => !IsPartOf(c.transform, self.transform)
		&& (c.transform.position - self.transform.position).magnitude <= c.radius + self.radius).ToList();

	static bool IsPartOf(Transform t, Transform root) => t != null && (t == root || IsPartOf(t.parent, root));

	// A collider that holds the ray's origin is not hit.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
	{
		hitInfo = default;
		var d = direction.normalized;
		foreach (var c in Colliders())
		{
			var o = origin - c.transform.position;
			float b = N.Vector3.Dot(o, d), outside = N.Vector3.Dot(o, o) - c.radius * c.radius, disc = b * b - outside;
			if (outside <= 0 || disc < 0) continue;
			var distance = -b - MathF.Sqrt(disc);
			if (distance < 0 || distance > maxDistance) continue;
			maxDistance = distance;
			hitInfo.collider = c;
		}
		return hitInfo.collider != null;
	}
}
