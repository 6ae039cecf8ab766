// The start: does the engine's part for the game's scripts. It loads the level named by the first
// argument (default 3), plays the commands read from standard input, and saves PlayerPrefs on quit.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// The first argument must be a whole number, as int.Parse throws otherwise.
		Start(args.Length > 0 ? int.Parse(args[0]) : 3);
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
		// PlayerPrefs reach the file only here, once input ends.
		PlayerPrefs.Save();
	}

	public static void Start(int level)
	{
		// Set first: with no frame playing, LoadLevel loads at once through SceneLoader.
		Engine.SceneLoader = Levels.Load;
		Application.LoadLevel(level);
	}

	public static void Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// Names are looked up over the whole scene, inactive objects included, unlike
		// GameObject.Find.
		var target = words.Length > 1 ? Engine.scene.FirstOrDefault(g => g.name == words[1]) : null;
		var other = words.Length > 2 ? Engine.scene.FirstOrDefault(g => g.name == words[2]) : null;
		switch (words[0])
		{
			// wait, key and drag need no object; key and drag last exactly one frame, as Input is
			// cleared after each frame.
			case "wait": Engine.Play(Number(words[1])); return;
			case "key": Engine.Press(Enum.Parse<KeyCode>(words[1], true)); Engine.Frame(); return;
			case "drag": Engine.Axis("Mouse X", Number(words[1])); Engine.Axis("Mouse Y", Number(words[2])); Engine.Frame(); return;
		}
		// enter, exit and hit need a second name too; an unknown command or missing object is
		// printed, not thrown.
		if (words[0] is not ("send" or "hold" or "enter" or "exit" or "hit" or "move" or "push" or "show"))
			Console.WriteLine("Unknown command " + words[0]);
		else if (target == null || (other == null && words[0] is "enter" or "exit" or "hit"))
			Console.WriteLine("No object " + (target == null ? words.ElementAtOrDefault(1) : words[2]));
		else switch (words[0])
		{
			case "send":
				// A fourth word goes as an int if it parses, else as a string; with none the
				// method gets null.
				target.SendMessage(words[2], words.Length < 4 ? null : int.TryParse(words[3], out int whole) ? whole : words[3]);
				break;
			// Sends the message before every frame for the given seconds.
			case "hold": Engine.Play(Number(words[3]), () => target.SendMessage(words[2])); break;
			case "enter": target.SendMessage("OnTriggerEnter", other.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver); break;
			case "exit": target.SendMessage("OnTriggerExit", other.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver); break;
			case "hit":
				var contact = new ContactPoint { point = target.transform.position };
				target.SendMessage("OnCollisionEnter", new Collision { collider = other.GetComponent<Collider>(), contacts = new[] { contact } },
					SendMessageOptions.DontRequireReceiver);
				break;
			case "move": target.transform.localPosition = Vector(words); break;
			// Nothing integrates velocity here, so push only sets what scripts read.
			case "push": target.GetComponent<Rigidbody>().velocity = Vector(words); break;
			case "show": Show(target); break;
		}
	}

	/// <summary>
	/// Invariant culture keeps "0.5" readable whatever the machine's locale.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
	static Vector3 Vector(string[] words) => new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));

	/// <summary>Prints the object's active state, pose and parent, and its components' public fields.</summary>
	static void Show(GameObject shown)
	{
		var pose = shown.transform;
		Console.WriteLine($"{shown.name} active={shown.activeSelf} position={pose.position} angles={pose.eulerAngles} parent={(pose.parent == null ? "none" : pose.parent.gameObject.name)}");
		// Skip(1) drops the Transform, which the GameObject constructor always adds first.
		foreach (var component in shown.GetComponents<Component>().Skip(1))
			Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", component.GetType().GetFields().Select(f => f.Name + "=" + Describe(f.GetValue(component)))));
	}

	/// <summary>
	/// string is matched before IEnumerable, since a string would otherwise print as a list of its
	/// chars.
	/// </summary>
	static string Describe(object value) => value switch
	{
		null => "null",
		GameObject named => named.name,
		Component part => part.gameObject.name,
		string text => text,
		IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Describe)) + "]",
		_ => Convert.ToString(value, CultureInfo.InvariantCulture),
	};
}
