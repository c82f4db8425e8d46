// Stands in for the maker's framework: Scene, its scene and popup manager. A scene or popup NAME is the
// component NAMEHandler; its object comes from the view list ("scene:NAME") or is made with that handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Scene
{
	class Entry { public string name; public GameObject go; public Component handler; public Action<object> onClose; }
	class Queued { public string name; public object param; public Action<object> onClose; }

	static Entry current;
	static readonly List<Entry> open = new List<Entry>();
	static readonly List<Queued> queued = new List<Queued>();
	static Camera camera;

	static Scene()
	{
		Engine.OnReset += () =>
		{
			current = null; open.Clear(); queued.Clear(); camera = null;
			IsLocked = false; EnableAndroidEscapeEvent = false; TransitionName = null;
		};
	}

	/// <summary>Host: the current scene's object.</summary>
	public static GameObject Current { get { Prune(); return current == null ? null : current.go; } }
	/// <summary>Host: the current scene's name.</summary>
	public static string CurrentName { get { Prune(); return current == null ? null : current.name; } }
	/// <summary>Host: the open popups, front last (a copy).</summary>
	public static List<GameObject> Popups { get { Prune(); return open.Select(e => e.go).ToList(); } }

	public static bool EnableAndroidEscapeEvent { get; set; }
	public static string TransitionName { get; set; }
	public static bool IsLocked { get; private set; }

	public static Camera SceneCamera
	{
		get
		{
			if (!camera) camera = new GameObject("SceneCamera").AddComponent<Camera>();
			return camera;
		}
	}

	/// <summary>Drops what an engine scene load destroyed.</summary>
	static void Prune()
	{
		open.RemoveAll(e => !e.go);
		if (current != null && !current.go) current = null;
	}

	static Entry Make(string name, float z)
	{
		Type type = Engine.FindType(name + "Handler");
		JToken spec = Placeholders.SpecToken("scene:" + name) ?? (type != null ? (JToken)type.Name : null);
		GameObject go = Placeholders.MakeObject(name, spec, null);
		go.name = name;
		go.transform.position = new Vector3(0, 0, z);
		return new Entry { name = name, go = go, handler = type != null ? go.GetComponent(type) : null };
	}

	/// <summary>Calls a method of the game's interface (IGameScene, IPopupWnd) on a handler that implements it.</summary>
	static void Call(Component handler, string iface, string method, object[] args)
	{
		Type it = Engine.FindType(iface);
		if (handler == null || it == null || !it.IsInstanceOfType(handler)) return;
		try { it.GetMethod(method).Invoke(handler, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	static void Remove(GameObject go)
	{
		go.SetActive(false);
		UnityEngine.Object.Destroy(go);
	}

	static void Close(Entry e, object result, bool answer)
	{
		open.Remove(e);
		Call(e.handler, "IPopupWnd", "OnLeavePopup", null);
		Remove(e.go);
		Engine.Print("popup closed: " + e.name);
		if (answer && e.onClose != null) e.onClose(result);
	}

	public static void ChangeTo(string sceneName, object param = null)
	{
		Prune();
		queued.Clear();
		if (current != null)
		{
			Entry old = current;
			Call(old.handler, "IGameScene", "OnLeaveScene", null);
			while (open.Count > 0) Close(open[open.Count - 1], null, false);
			current = null;
			Remove(old.go);
		}
		else while (open.Count > 0) Close(open[open.Count - 1], null, false);
		Engine.Print("scene: " + sceneName);
		current = Make(sceneName, 0);
		Call(current.handler, "IGameScene", "OnEnterScene", new[] { param });
	}

	public static void ShowPopup(string popupName, object param = null, Action<object> onClose = null)
	{
		Prune();
		Entry e = Make(popupName, -10f * (open.Count + 1));
		e.onClose = onClose;
		open.Add(e);
		Engine.Print("popup shown: " + popupName);
		Call(e.handler, "IPopupWnd", "OnEnterPopup", new[] { param });
	}

	public static void QueuePopup(string popupName, object param, Action<object> onClose)
	{
		Prune();
		if (open.Count == 0) ShowPopup(popupName, param, onClose);
		else queued.Add(new Queued { name = popupName, param = param, onClose = onClose });
	}

	public static void ClosePopup(string popupName, object result = null)
	{
		Prune();
		Entry e = open.LastOrDefault(p => p.name == popupName);
		if (e == null) return;
		Close(e, result, true);
		if (open.Count == 0 && queued.Count > 0)
		{
			Queued q = queued[0];
			queued.RemoveAt(0);
			ShowPopup(q.name, q.param, q.onClose);
		}
	}

	public static bool IsPopupOpen() { Prune(); return open.Count > 0; }

	/// <summary>Calls the method on T's component if such a scene or popup is open.</summary>
	public static void SendMessage<T>(string methodName)
	{
		Prune();
		var all = new List<Entry>(open);
		if (current != null) all.Insert(0, current);
		foreach (Entry e in all)
		{
			Component c = e.go.GetComponent(typeof(T));
			if (c != null) Engine.Invoke(c, methodName, null);
		}
	}

	public static void Lock(string message = null) { IsLocked = true; }
	public static void Unlock() { IsLocked = false; }

	public static UnityEngine.SceneManagement.Scene CurrentScene()
	{
		return new UnityEngine.SceneManagement.Scene { name = CurrentName };
	}

	/// <summary>The world box that the object and its active children cover: sliced sprites (100 pixels to a unit, as
	/// on the tk2d camera) and enabled colliders; an empty box at the object when they cover nothing.</summary>
	public static Bounds GetBound(GameObject go)
	{
		float[] lo = null, hi = null;
		foreach (GameObject g in go.Hierarchy().Where(o => o.activeInHierarchy))
			foreach (Component c in g.components)
			{
				Vector3 s = g.transform.lossyScale, p = g.transform.position, e;
				var sliced = c as tk2dSlicedSprite;
				var box = c as Collider;
				if (sliced != null) e = new Vector3(Math.Abs(sliced.dimensions.x * s.x), Math.Abs(sliced.dimensions.y * s.y), 0) / 200f;
				else if (box != null && box.enabled) { p = box.bounds.center; e = box.bounds.extents; }
				else continue;
				float[] l = { p.x - e.x, p.y - e.y, p.z - e.z }, h = { p.x + e.x, p.y + e.y, p.z + e.z };
				lo = lo == null ? l : lo.Zip(l, Math.Min).ToArray();
				hi = hi == null ? h : hi.Zip(h, Math.Max).ToArray();
			}
		if (lo == null) return new Bounds(go.transform.position, Vector3.zero);
		return new Bounds(new Vector3(lo[0] + hi[0], lo[1] + hi[1], lo[2] + hi[2]) / 2, new Vector3(hi[0] - lo[0], hi[1] - lo[1], hi[2] - lo[2]));
	}

	/// <summary>Host: the back key. Reaches OnEscape of the front popup's handler, else of the scene's.</summary>
	public static void Escape()
	{
		Prune();
		if (!EnableAndroidEscapeEvent) return;
		Entry e = open.Count > 0 ? open[open.Count - 1] : current;
		if (e != null && e.handler) Engine.Invoke(e.handler, "OnEscape", null);
	}
}
