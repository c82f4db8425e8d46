// Stand-in for the engine's scene and prefab content, which is not written: serialized fields that hold
// objects or components get blank objects, shaped by the view list Assets/Resources/views.json.
// A spec there is "Comp1,Comp2" (the components an object holds; a leading @ marks a prefab asset that
// is not in the scene), a number (an array of that many blanks), an array of specs, or
// {"name": .., "text": .., "of": spec, "size": [x, y, z], "center": [x, y, z]} (size and center: its collider's box),
// with "set": {FIELD: value} (its components' fields), "active": false (made inactive), "children": [spec, ..]
// (objects made under it) and, for a field, "in": FIELD (made under the object of the same component's
// field FIELD), "send": METHOD (its UI item's click sends METHOD to the nearest of it and its parents that has it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Placeholders
	{
		static JObject views;

		static Placeholders() { Engine.OnReset += () => views = null; }

		static JObject Views
		{
			get
			{
				if (views == null)
				{
					string file = Path.Combine(Application.dataPath, "Resources", "views.json");
					views = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
				}
				return views;
			}
		}

		public static JToken SpecToken(string key) { return Views[key]; }
		public static string Spec(string key) { var t = Views[key]; return t == null ? null : t.ToString(); }

		static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>Components of the stand-ins (sprites, texts, colliders, UI items, cameras...) that
		/// GetComponent makes blank when the art does not hold them.</summary>
		internal static bool IsViewType(Type t)
		{
			return IsStub(t) && typeof(Component).IsAssignableFrom(t) && t != typeof(Transform) && !t.IsAbstract;
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		internal static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			return Fields(type).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType) && (IsStub(f.DeclaringType) || Serialized(f)));
		}

		static bool HoldsObjects(Type t)
		{
			if (t.IsArray) t = t.GetElementType();
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		internal static void Fill(Component c)
		{
			if (IsStub(c.GetType())) return;
			foreach (var f in Fields(c.GetType())) Fill(c, f);
		}

		static void Fill(Component c, FieldInfo f)
		{
			if (IsStub(f.DeclaringType) || !Serialized(f) || !HoldsObjects(f.FieldType) || f.GetValue(c) != null) return;
			JToken spec = Views[c.GetType().Name + "." + f.Name] ?? Views[f.DeclaringType.Name + "." + f.Name];
			Transform parent = c.transform;
			if (spec is JObject && spec["in"] != null)
			{
				FieldInfo holder = Fields(c.GetType()).First(h => h.Name == (string)spec["in"]);
				Fill(c, holder);
				object p = holder.GetValue(c);
				parent = p is GameObject ? ((GameObject)p).transform : ((Component)p).transform;
			}
			if (f.FieldType.IsArray)
			{
				Type et = f.FieldType.GetElementType();
				var specs = spec == null ? new JToken[0] : spec.Type == JTokenType.Array ? spec.ToArray() : Enumerable.Repeat<JToken>(null, (int)spec).ToArray();
				var arr = Array.CreateInstance(et, specs.Length);
				for (int i = 0; i < specs.Length; i++) arr.SetValue(Make(et, f.Name + i, specs[i], parent, false), i);
				f.SetValue(c, arr);
			}
			else f.SetValue(c, Make(f.FieldType, f.Name, spec, parent, true));
		}

		static object Make(Type type, string name, JToken spec, Transform parent, bool share)
		{
			if (spec == null && share && type != typeof(GameObject) && !IsStub(type))
			{
				Transform root = parent;
				while (root.parent != null) root = root.parent;
				var found = root.gameObject.FindComponent(type, false);
				if (found != null) return found;
			}
			var go = MakeObject(name, spec ?? (type == typeof(GameObject) ? null : type.FullName), parent);
			return type == typeof(GameObject) ? (object)go : go.GetComponent(type) ?? go.AddComponent(type);
		}

		static Vector3 Vec(JToken t) { return new Vector3((float)t[0], (float)t[1], (float)t[2]); }

		/// <summary>Makes an object from a spec of the view list, under parent (prefab assets have none).</summary>
		public static GameObject MakeObject(string name, JToken spec, Transform parent)
		{
			var o = spec as JObject ?? new JObject();
			string of = (spec == null ? null : spec is JObject ? (string)o["of"] : (string)spec) ?? "";
			if (o["name"] != null) name = (string)o["name"];
			bool asset = of.StartsWith("@");
			var go = new GameObject(name);
			using (Engine.Batch())
			{
				go.isAsset = asset || (parent != null && parent.gameObject.isAsset);
				if (!asset && parent != null) go.transform.SetParent(parent, false);
				foreach (string typeName in of.TrimStart('@').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					Type t = Engine.FindType(typeName.Trim());
					if (t == null) throw new InvalidOperationException("views.json names an unknown component: " + typeName);
					go.AddComponent(t);
				}
				if (o["text"] != null)
					foreach (var c in go.components)
					{
						var p = c.GetType().GetProperty("text");
						if (p != null && p.CanWrite) p.SetValue(c, (string)o["text"]);
					}
				if (o["set"] != null)
					foreach (var v in ((JObject)o["set"]).Properties())
						foreach (var c in go.components)
						{
							var fi = c.GetType().GetField(v.Name);
							if (fi != null) fi.SetValue(c, v.Value.ToObject(fi.FieldType));
						}
				if (o["active"] != null) go.SetActive((bool)o["active"]);
				if (o["children"] != null)
					foreach (var child in o["children"]) MakeObject(null, child, go.transform);
				if (o["size"] != null)
					foreach (var c in go.components.OfType<Collider>())
					{
						c.size = Vec(o["size"]);
						if (o["center"] != null) c.center = Vec(o["center"]);
					}
				if (o["send"] != null) SendClick(go, (string)o["send"]);
			}
			return go;
		}

		/// <summary>The object's UI item sends its click's METHOD to the nearest of it and its parents that has it.</summary>
		public static void SendClick(GameObject go, string method)
		{
			Transform target = go.transform;
			while (target.parent != null && !Engine.HasMethod(target.gameObject, method)) target = target.parent;
			var item = go.GetComponent<tk2dUIItem>();
			item.sendMessageTarget = target.gameObject;
			item.SendMessageOnClickMethodName = method;
		}
	}
}
