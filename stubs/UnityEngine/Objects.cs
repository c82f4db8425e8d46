// Stand-in for the engine's (UnityEngine) object model: objects, components, transforms and behaviours,
// with their lifecycle driven by the Engine class (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>Destroys at the end of the frame, as the engine does.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.destroyQueue.Add(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject clone;
			using (Engine.Batch())
			{
				clone = source.Clone(null, new Dictionary<object, object>());
				clone.name = source.name + "(Clone)";
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			return original is Component ? (Object)clone.GetComponent(original.GetType()) : clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		/// <summary>A prefab asset: not in the scene, so its components get no lifecycle calls.</summary>
		internal bool isAsset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponent(typeof(Transform));
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Component AddComponent(Type type)
		{
			using (Engine.Batch())
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c.gameObject = this;
				components.Add(c);
				if (c is Behaviour && !isAsset) Engine.Created((Behaviour)c);
				Placeholders.Fill(c);
				return c;
			}
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return Placeholders.IsViewType(type) ? AddComponent(type) : null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}
		internal Component FindComponent(Type type, bool activeOnly)
		{
			if (activeOnly && !activeInHierarchy) return null;
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			foreach (var child in transform.children)
			{
				var found = child.gameObject.FindComponent(type, activeOnly);
				if (found != null) return found;
			}
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			var c = FindComponent(typeof(T), true);
			return (T)(object)(c ?? (Placeholders.IsViewType(typeof(T)) ? AddComponent(typeof(T)) : null));
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		/// <summary>Calls the named method on every component of this object, as the engine's messages do.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in components.ToArray()) Engine.Invoke(c, methodName, value);
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var go in child.gameObject.Hierarchy()) yield return go;
		}

		/// <summary>Copies this object and its children. Serialized fields are copied and references into
		/// the copied hierarchy are pointed at the copies, as the engine's Instantiate does.</summary>
		internal GameObject Clone(Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(name);
			copy.active = active;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.CopyFrom(transform);
			if (parent != null) copy.transform.SetParent(parent, false);
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (var c in components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (var child in transform.children.ToArray()) child.gameObject.Clone(copy.transform, map);
			foreach (var p in pairs)
			{
				foreach (var f in Placeholders.CopiedFields(p.Key.GetType()))
				{
					object v = f.GetValue(p.Key);
					f.SetValue(p.Value, Remap(v, map));
				}
				if (p.Value is Behaviour) Engine.Created((Behaviour)p.Value);
			}
			return copy;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			object mapped;
			if (v != null && map.TryGetValue(v, out mapped)) return mapped;
			var arr = v as Array;
			if (arr != null && !arr.GetType().GetElementType().IsValueType && arr.GetType().GetElementType() != typeof(string))
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return v;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject == null ? base.name : gameObject.name; } set { if (gameObject == null) base.name = value; else gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; }

		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
			localRotation = t.localRotation;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position, scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = world;
			}
			if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform p = parentTransform; p != null; p = p.parentTransform)
					s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				return s;
			}
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null) return localPosition;
				Vector3 s = parentTransform.lossyScale, p = localPosition;
				// Parent rotation is ignored here: the local offset is only scaled, unlike Unity,
				// which also rotates it by the parent's rotation. For example, a parent at (1, 0,
				// 0) with scale (2, 2, 2) and a child at local (1, 1, 0) gives (3, 2, 0).
				return parentTransform.position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			}
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Euler(value.euler.x - parentTransform.rotation.euler.x, value.euler.y - parentTransform.rotation.euler.y, value.euler.z - parentTransform.rotation.euler.z); }
		}
		public Vector3 eulerAngles { get { return rotation.euler; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return localRotation.euler; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public void Rotate(Vector3 eulers) { localEulerAngles = localEulerAngles + eulers; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Finds a child by name or path; a child the scene would hold but that is not written is made blank.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.name == part);
				// A path part that is not found makes a new blank child in this stub, unlike
				// Unity, which returns null.
				if (next == null)
				{
					next = new GameObject(part).transform;
					next.gameObject.isAsset = gameObject.isAsset;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (gameObject.activeInHierarchy) Engine.EnabledChanged(this, value);
			}
		}
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal object waitFor;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.owner == this && c.root == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Vector3 size = Vector3.one, center;
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z));
			}
		}
	}
	public class BoxCollider : Collider { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; } = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class Material : Object { public Texture mainTexture { get; set; } = new Texture(); }

	/// <summary>A blank picture: the art is not written.</summary>
	public class Texture : Object
	{
		/// <summary>
		/// Always 1 in this stub, unlike Unity, which reports the texture's real pixel size.
		/// </summary>
		public int width { get { return 1; } }
		public int height { get { return 1; } }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Camera : Behaviour
	{
		/// <summary>Screen points are world points here: the player names world positions.</summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Play and Stop do nothing in this stub, unlike Unity, which starts and stops emitting
		/// particles.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}
}
