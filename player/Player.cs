// The start: a console program that does Unity's part. It builds the scenes, runs the frames and
// turns typed lines into key presses, taps, tilts and contacts.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
	/// <summary>
	/// The source folder is found by walking up from the program's folder until one holds
	/// src/Resources. For example, /repo/player/bin/Debug/ goes to /repo/player/bin, then
	/// /repo/player, then /repo, which gives /repo/src. TrimEnd drops the trailing separator first,
	/// because GetDirectoryName of "/a/b/" is "/a/b", the same folder. At the root,
	/// GetDirectoryName gives null and Path.Combine throws.
	/// </summary>
	public static readonly string SrcDir = FindSrc(AppContext.BaseDirectory);
	/// <summary>
	/// Whether the popup was already opening after the previous frame, so Frame prints each opening
	/// only once.
	/// </summary>
	private static bool _popupShown;

	private static string FindSrc(string dir)
	{
		var src = Path.Combine(dir, "src");
		return Directory.Exists(Path.Combine(src, "Resources")) ? src : FindSrc(Path.GetDirectoryName(dir.TrimEnd('/')));
	}

	public static void Main(string[] args)
	{
		Application.dataPath = SrcDir;
		// The preferences file sits under the local application data folder, so saved values carry
		// over from one run to the next.
		PlayerPrefs.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "player", "PlayerPrefs.txt");
		// Start has to run before the loop, because every command drives frames of the scene that
		// Boot builds.
		Start(args);
		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>
	/// Options: --platform NAME, --language NAME and --scene NAME (any scene but start, menu and
	/// gameplay is an empty level-editor scene).
	/// </summary>
	public static void Start(params string[] args)
	{
		// The defaults are set again on every call, so an option given to an earlier Start doesn't
		// carry over.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Application.systemLanguage = SystemLanguage.English;
		var scene = "start";
		// Options are read in pairs, and unknown options are ignored, as is a last word with no
		// value. Enum.Parse throws on a name that doesn't match.
		for (var i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			if (args[i] == "--language") Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1]);
			if (args[i] == "--scene") scene = args[i + 1];
		}
		_popupShown = false;
		// This is set before Boot because Boot builds the named scene through this hook.
		Engine.BuildScene = Scenes.Build;
		Engine.Boot(scene);
	}

	/// <summary>
	/// Runs one command, at least one frame.
	/// </summary>
	public static void Run(string line)
	{
		Console.WriteLine("> " + line);
		// Empty entries are dropped, so extra spaces don't count. A blank line becomes "", which
		// takes the default branch.
		var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A missing word, a bad number or an unknown name throws. Only the message is printed and
		// reading goes on, but frames that already ran stay run.
		try
		{
			switch (w.Length == 0 ? "" : w[0])
			{
				case "wait":
					Frames(Number(w[1]));
					break;
				case "key":
					// The key is down for exactly one frame and up for the next.
					Input.Press(Key(w[1]));
					Frame();
					Input.Release(Key(w[1]));
					Frame();
					break;
				case "hold":
					Input.Press(Key(w[1]));
					Frames(Number(w[2]));
					Input.Release(Key(w[1]));
					Frame();
					break;
				case "tilt":
					Input.acceleration = Vector(w, 1);
					Frame();
					break;
				case "click":
					Active(w[1]).GetComponent<UIButton>().Tap();
					Frame();
					break;
				case "touch":
					// The force is optional. Without it, Touch uses the ball's own velocity.
					Touch(Active(w[1]), w.Length > 2 ? Number(w[2]) : (float?)null);
					Frame();
					break;
				case "move":
					Active(w[1]).transform.position = Vector(w, 2);
					Frame();
					break;
				case "gui":
					// The label is everything after "gui" with its inner spacing kept, so "gui Buy
					// more" presses "Buy  more".
					GUI.Pressed = line.Trim().Substring(3).Trim();
					Frame();
					break;
				case "tapjoy":
					// Rejoining with single spaces turns runs of spaces in the message into one.
					Tapjoy(w[1], string.Join(" ", w.Skip(2)));
					Frame();
					break;
				case "pause":
					foreach (var g in SceneObjects()) g.SendMessage("OnApplicationPause", true);
					Frame();
					break;
				case "place":
					// This copies the prefab directly, so the object never passes through the
					// reusable-object pool.
					var placed = (GameObject)UnityEngine.Object.Instantiate(Scenes.Prefabs[(ReusableObjectType)Enum.Parse(typeof(ReusableObjectType), w[1])]);
					placed.name = w[2];
					placed.transform.position = Vector(w, 3);
					Frame();
					break;
				case "show":
					Frame();
					Show();
					break;
				default:
					Console.WriteLine("commands: wait S, key K, hold K S, tilt X Y Z, click NAME, touch NAME [FORCE], move NAME X Y Z, gui LABEL, tapjoy CALLBACK [MESSAGE], pause, place TYPE NAME X Y Z, show");
					Frame();
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
	}

	private static float Number(string s)
	{
		// The invariant culture makes "0.5" parse the same under any system locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static Vector3 Vector(string[] w, int at)
	{
		return new Vector3(Number(w[at]), Number(w[at + 1]), Number(w[at + 2]));
	}

	private static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name);
	}

	private static GameObject[] SceneObjects()
	{
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.active).ToArray();
	}

	private static GameObject Active(string name)
	{
		var found = GameObject.Find(name);
		if (found == null) throw new ArgumentException("nothing active is named " + name);
		return found;
	}

	private static void Frames(float seconds)
	{
		// The seconds are turned into fixed steps and rounded, with at least one. At a
		// fixedDeltaTime of 0.02, "wait 1" gives 50 frames and "wait 0" gives 1. The bound is read
		// again on every pass.
		for (var i = 0; i < Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime)); i++) Frame();
	}

	/// <summary>
	/// A frame, then the popup that began to open in it, if any.
	/// </summary>
	private static void Frame()
	{
		Engine.Frame();
		var popup = GameManager.PopupScript;
		// A popup is printed only when it enters Opening. While it stays Opening over later
		// frames, _popupShown remains true and nothing more is printed.
		var opening = popup != null && popup.State == PopupScript.PopupState.Opening;
		if (opening && !_popupShown)
		{
			var root = popup.transform.parent;
			// Only active buttons are listed, always in the order Left, Center, Right.
			var buttons = new[] { "Left", "Center", "Right" }.Where(b => root.FindChild(b + "Button").gameObject.active)
				.Select(b => "[" + root.FindChild(b + "Button").FindChild(b + "Label").GetComponent<SpriteText>().Text + "]");
			Console.WriteLine("popup: " + root.FindChild("TitleLabel").GetComponent<SpriteText>().Text + " | "
				+ root.FindChild("ContentLabel").GetComponent<SpriteText>().Text + " | " + string.Join(" ", buttons));
		}
		_popupShown = opening;
	}

	/// <summary>
	/// What physics would report: a trigger and the ball both get OnTriggerEnter; a solid object
	/// gives the ball OnCollisionEnter.
	/// </summary>
	private static void Touch(GameObject other, float? force)
	{
		// First throws when no active object is tagged Ball, and Run prints that error.
		var ball = SceneObjects().First(g => g.tag == "Ball");
		if (other.collider.isTrigger)
		{
			other.SendMessage("OnTriggerEnter", ball.collider);
			ball.SendMessage("OnTriggerEnter", other.collider);
		}
		else
		{
			// A given force becomes an impact of that size along x.
			var impact = force.HasValue ? new Vector3(force.Value, 0, 0) : ball.rigidbody.velocity;
			ball.SendMessage("OnCollisionEnter", new Collision { gameObject = other, impactForceSum = impact });
		}
	}

	/// <summary>
	/// The Tapjoy server's part: awarded points go on the balance before CurrencyEarned reaches the
	/// handler.
	/// </summary>
	private static void Tapjoy(string callback, string message)
	{
		var handler = TapjoyPlugin.CallbackHandler == null ? null : GameObject.Find(TapjoyPlugin.CallbackHandler);
		if (handler == null) throw new InvalidOperationException("no Tapjoy callback handler is set");
		// Points are added before the handler runs, so a balance query made inside the handler
		// already sees them. A non-numeric message throws before anything is sent.
		if (callback == "CurrencyEarned") TapjoyPlugin.TapPoints += int.Parse(message);
		handler.SendMessage(callback, message);
	}

	private static void Show()
	{
		foreach (var g in SceneObjects())
		{
			var text = g.GetComponent<SpriteText>();
			if (text != null) Console.WriteLine(g.name + ": " + text.Text);
			var sprite = g.GetComponent<PackedSprite>();
			if (sprite != null && sprite.Animation != null) Console.WriteLine(g.name + ": [" + sprite.Animation + "]");
			var toggle = g.GetComponent<UIStateToggleBtn>();
			if (toggle != null) Console.WriteLine(g.name + ": " + toggle.StateName);
			if (g.tag == "Ball") Console.WriteLine(g.name + ": at " + g.transform.position + ", velocity " + g.rigidbody.velocity);
		}
	}
}
