// The phone around the game: typed lines stand in for its touch screen, trigger, head sensor and
// stick, and `show` prints its screen.
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public static void Apply(string line)
	{
		// The line splits into at most three parts, so the third keeps its spaces: "type Username
		// big red cap" gives the text "big red cap". A blank line gives no parts, so the switch
		// gets null.
		var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		// Only press and type call this. Find sees active objects only, and a missing second word
		// throws, which Try reports.
		GameObject Target() => GameObject.Find(words[1]) ?? throw new ArgumentException("no active object named " + words[1]);
		switch (words.FirstOrDefault())
		{
			case "press": Target().SendMessage(words[2]); break;
			case "type": Target().GetComponent<InputField>().text = words.Length > 2 ? words[2] : ""; break;
			case "trigger": Cardboard.trigger = true; break;
			// The words are pitch and yaw in degrees; roll is always 0.
			case "look": Cardboard.orientation = Quaternion.Euler(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0)); break;
			case "stick": Input.axes["Vertical"] = float.Parse(words[1]); break;
			case "show": Show(); break;
			case null: break;
			default: throw new ArgumentException("unknown line");
		}
	}

	// A line that cannot be applied is answered, not thrown.
	public static void Try(string line)
	{
		try { Apply(line); }
		catch (Exception e) { Console.WriteLine($"Cannot apply '{line}': {e.Message}"); }
	}

	public static void Frame(float deltaTime)
	{
		Engine.Frame(deltaTime);
		// The trigger is cleared after the frame, so a trigger line reads as pressed for exactly
		// one frame of Update calls.
		Cardboard.trigger = false;
	}

	static void Show()
	{
		void Print(Transform t, string indent)
		{
			// An inactive object is left out together with everything under it.
			if (!t.gameObject.activeSelf) return;
			var texts = new[] { t.GetComponent<Text>()?.text, t.GetComponent<InputField>()?.text, t.GetComponent<TextMesh>()?.text };
			var speed = t.GetComponent<Animator>() is Animator a ? " Speed " + a.GetFloat("Speed") : "";
			Console.WriteLine($"{indent}{t.name} {t.position} rot {t.eulerAngles}{speed}" + string.Concat(texts.Where(s => s != null).Select(s => $" \"{s.TrimEnd().Replace("\n", " | ")}\"")));
			foreach (Transform child in t) Print(child, indent + "  ");
		}
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Print(t, "");
		Console.WriteLine("GUI: " + string.Join(" | ", Engine.labels));
	}
}
