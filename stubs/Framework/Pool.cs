// Stands in for the maker's framework: BMPool, its object pool keyed by prefab name. Each prefab is one
// asset made from the view list ("pool:NAME") or from the type NAME, and cloned as the engine would; an item
// bears its prefab's name (the widgets' clicks test it).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class BMPool
{
	static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
	static readonly Dictionary<string, List<GameObject>> used = new Dictionary<string, List<GameObject>>(), free = new Dictionary<string, List<GameObject>>();
	static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>();

	static BMPool() { Engine.OnReset += () => { assets.Clear(); used.Clear(); free.Clear(); names.Clear(); }; }

	static List<GameObject> List(Dictionary<string, List<GameObject>> lists, string name)
	{
		List<GameObject> list;
		if (!lists.TryGetValue(name, out list)) lists[name] = list = new List<GameObject>();
		list.RemoveAll(g => !g);
		return list;
	}

	static GameObject Asset(string name)
	{
		GameObject asset;
		if (assets.TryGetValue(name, out asset) && asset) return asset;
		var spec = Placeholders.SpecToken("pool:" + name) ?? (Engine.FindType(name) != null ? "@" + name : "@");
		return assets[name] = Placeholders.MakeObject(name, spec, null);
	}

	public static GameObject GetItem(string prefabName, Transform parent) { return GetItem(prefabName, parent, null); }

	public static T GetItem<T>(string prefabName, Transform parent)
	{
		return (T)(object)GetItem(prefabName, parent, typeof(T)).GetComponent(typeof(T));
	}

	/// <summary>A prefab asked for as a T holds a T: when the view list does not say so, T is added.</summary>
	static GameObject GetItem(string prefabName, Transform parent, Type want)
	{
		List<GameObject> f = List(free, prefabName);
		GameObject item;
		if (f.Count > 0)
		{
			item = f[f.Count - 1];
			f.RemoveAt(f.Count - 1);
		}
		else
		{
			GameObject asset = Asset(prefabName);
			if (Addable(want) && asset.GetComponent(want) == null) asset.AddComponent(want);
			item = (GameObject)Object.Instantiate(asset, Vector3.zero, Quaternion.identity);
			item.name = prefabName;
			names[item] = prefabName;
		}
		if (Addable(want) && item.GetComponent(want) == null) item.AddComponent(want);
		List(used, prefabName).Add(item);
		item.transform.SetParent(parent, false);
		item.SetActive(true);
		return item;
	}

	static bool Addable(Type t) { return t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract; }

	/// <summary>The items of that prefab in use (a copy, so the caller may abandon while going through it).</summary>
	public static List<GameObject> GetUsingItems(string prefabName) { return new List<GameObject>(List(used, prefabName)); }

	public static void Abandon(GameObject item)
	{
		string name;
		if (!item || !names.TryGetValue(item, out name))
		{
			if (item) item.SetActive(false);
			return;
		}
		item.SetActive(false);
		List(used, name).Remove(item);
		List<GameObject> f = List(free, name);
		if (!f.Contains(item)) f.Add(item);
	}
}
