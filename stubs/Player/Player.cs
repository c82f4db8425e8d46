// The engine stand-in's player: the host's part. It boots a scene, plays frames and takes a person's
// commands (show, click, tap, drag, escape, wait, popup), printing what each did.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Player
{
	/// <summary>Game time that passes after each command, so that its animations play out.</summary>
	public float SettleSeconds = 1.5f;

	public Player(TextWriter output, string workingFolder)
	{
		Engine.Reset();
		// The engine resolves the game's components by name: the game's assembly must be loaded.
		RuntimeHelpers.RunClassConstructor(typeof(Director).TypeHandle);
		Engine.Out = output;
		Engine.WorkingFolder = workingFolder;
		// The engine runs in its project folder: paths relative to it start there.
		Directory.SetCurrentDirectory(workingFolder);
	}

	public bool Quit { get { return NativeInterface.Quit; } }

	/// <summary>Opens the engine scene; a framework scene (its handler an IGameScene) opened directly, as in
	/// the engine's editor, is entered through Scene.</summary>
	public void Start(string scene)
	{
		Type handler = Engine.FindType(scene + "Handler");
		if (handler != null && typeof(IGameScene).IsAssignableFrom(handler)) Scene.ChangeTo(scene);
		else Engine.LoadScene(scene);
		Engine.Run(3f);
	}

	/// <summary>Runs one command line; returns false when it is not a command.</summary>
	public bool Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0])
		{
			case "show": Show(); return true;
			case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
			case "tap":
				if (w.Length > 3 && w[3] == "right") RightClick(new Vector3(num(1), num(2), 0));
				else Touch(new Vector3(num(1), num(2), 0), new Vector3(num(1), num(2), 0));
				break;
			case "drag": Touch(new Vector3(num(1), num(2), 0), new Vector3(num(3), num(4), 0)); break;
			case "escape": Scene.Escape(); break;
			case "wait": Engine.Run(num(1)); return true;
			case "popup": Scene.ShowPopup(w[1], w.Length > 2 ? w[2] : null); break;
			default: Engine.Print("unknown command: " + w[0]); return false;
		}
		Engine.Run(SettleSeconds);
		return true;
	}

	/// <summary>End of input: saves, as the engine does when the program quits.</summary>
	public void Stop()
	{
		PlayerPrefs.Save();
		Engine.Print("saved and quit");
	}

	static GameObject Front { get { return Scene.Popups.Count > 0 ? Scene.Popups.Last() : Scene.Current; } }

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	void Show()
	{
		Engine.Print("scene: " + Scene.CurrentName);
		Engine.Print("popups: " + string.Join(", ", Scene.Popups.Select(p => p.name)));
		foreach (var root in Engine.Roots)
			foreach (var go in Engine.ActiveHierarchy(root))
			{
				var mesh = Engine.Existing<tk2dTextMesh>(go);
				var ui = Engine.Existing<UnityEngine.UI.Text>(go);
				string text = mesh != null ? (mesh.color.a > 0 ? mesh.text : null) : ui != null ? ui.text : null;
				if (!string.IsNullOrEmpty(text)) Engine.Print("  text " + PathOf(go.transform) + " = " + text.Replace("\n", "\\n"));
				var sprite = Engine.Existing<tk2dSprite>(go);
				if (sprite != null && sprite.color.a > 0 && !string.IsNullOrEmpty(sprite.spriteName)) Engine.Print("  sprite " + PathOf(go.transform) + " = " + sprite.spriteName);
				if (Engine.Existing<tk2dUIItem>(go) != null || Engine.Existing<ITile>(go) != null)
					Engine.Print("  item " + PathOf(go.transform) + " at " + go.transform.position);
				var hand = Engine.Existing<Hand>(go);
				if (Engine.Existing<Ball>(go) != null || (hand != null && hand.finger.activeSelf && Engine.Existing<tk2dSprite>(hand.finger).color.a > 0))
					Engine.Print("  " + (hand != null ? "hand " : "ball ") + PathOf(go.transform) + " at " + go.transform.position);
			}
	}

	/// <summary>Clicks NAME on the front popup, else the scene. A button the scene would hold but that is not
	/// written is made on the spot and sends METHOD to the nearest object that has it; a hidden one, or one whose
	/// collider is off, is not clicked.</summary>
	void Click(string name, string method)
	{
		var front = Front;
		var hit = Engine.ActiveHierarchy(front).FirstOrDefault(go => go.name == name);
		var found = hit == null ? null : hit.transform;
		if (found == null && Hidden(front.transform, name))
		{
			Engine.Print("click " + name + ": not shown");
			return;
		}
		if (found == null)
		{
			found = new GameObject(name).transform;
			found.SetParent(front.transform, false);
		}
		var box = Engine.Existing<Collider>(found.gameObject);
		if (box != null && !box.enabled)
		{
			Engine.Print("click " + PathOf(found) + ": not clickable");
			return;
		}
		var item = found.GetComponent<tk2dUIItem>();
		if (item.sendMessageTarget == null || method != null) Placeholders.SendClick(found.gameObject, method ?? "OnClick");
		Engine.Print("click " + PathOf(found));
		item.Click();
	}

	static bool Hidden(Transform t, string name)
	{
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).name == name || Hidden(t.GetChild(i), name)) return true;
		return false;
	}

	void Touch(Vector3 from, Vector3 to)
	{
		tk2dUIItem item = tk2dUIManager.Instance.RaycastForUIItem(from);
		InputManager.Down(from);
		Engine.Step();
		for (int i = 1; i <= 10; i++)
		{
			InputManager.Drag(Vector3.Lerp(from, to, i / 10f));
			Engine.Step();
		}
		InputManager.Up(to);
		if (item != null && item == tk2dUIManager.Instance.RaycastForUIItem(to)) item.Click();
	}

	/// <summary>A right mouse button click at a world point: the engine's input only, no touch.</summary>
	void RightClick(Vector3 p)
	{
		Input.mousePosition = p;
		Input.MouseUp(1);
	}

	public static int Main(string[] args)
	{
		var player = new Player(Console.Out, Directory.GetCurrentDirectory());
		player.Start(args.Length > 0 ? args[0] : "EmptyScene");
		string line;
		while (!player.Quit && (line = Console.ReadLine()) != null)
		{
			Engine.Print("> " + line);
			// As in the engine, a fault in the game's code is logged and the game goes on.
			try { player.Execute(line); }
			catch (Exception e) { Engine.Print("error: " + e); }
		}
		player.Stop();
		return 0;
	}
}
