// Stand-in for the HOTween tween library: a Tweener and the way it moves one named field or property.
using System;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public class Tweener : ITween
	{
		internal readonly object target;
		internal readonly float duration;
		internal float lastLocal = float.NaN;
		internal readonly TweenParms parms;
		readonly TweenProp[] props;
		bool started, killed;
		double elapsed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			if (target == null) throw new ArgumentNullException("target", "HOTween.To needs a target");
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			props = parms.props.ConvertAll(spec => new TweenProp(target.GetType(), spec)).ToArray();
		}
		public bool destroyed { get { return killed; } }
		public void Kill() { killed = true; HOTween.Remove(this); }

		/// <summary>Sets every property to its value at this time of one pass; start values are read on the first call.</summary>
		internal void ApplyAt(float local)
		{
			lastLocal = local;
			if (HOTween.IsGone(target)) return;
			if (!started)
			{
				started = true;
				foreach (TweenProp p in props)
					p.Start(target);
			}
			float f = duration > 0 ? Math.Min(1f, Math.Max(0f, local / duration)) : 1f;
			foreach (TweenProp p in props)
				p.Apply(target, HOTween.Ease(p.ease ?? parms.ease, f));
			if (parms.onUpdate != null) parms.onUpdate();
		}

		bool ITween.IsDestroyed { get { return killed; } }
		bool ITween.Matches(string id, object target) { return id != null ? id == parms.id : ReferenceEquals(target, this.target); }
		bool ITween.TargetGone() { return HOTween.IsGone(target); }

		void ITween.Advance(float deltaTime)
		{
			elapsed += deltaTime;
			if (duration <= 0 || (parms.loops > 0 && elapsed >= duration * parms.loops - 1e-6))
			{
				((ITween)this).Complete();
				return;
			}
			int pass = (int)(elapsed / duration);
			float local = (float)(elapsed - pass * duration);
			ApplyAt(parms.loopType == LoopType.Yoyo && pass % 2 == 1 ? duration - local : local);
		}

		void ITween.Complete()
		{
			if (killed) return;
			ApplyAt(parms.loops > 0 && parms.loopType == LoopType.Yoyo && parms.loops % 2 == 0 ? 0 : duration);
			Kill();
			if (parms.onComplete != null) parms.onComplete();
		}
	}

	/// <summary>One tweened field or property: found by name on the target's type or its base types.</summary>
	internal class TweenProp
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly FieldInfo field;
		readonly PropertyInfo property;
		readonly Type type;
		readonly PropSpec spec;
		internal EaseType? ease;
		object start, end;
		Vector3[] path;
		float[] along;

		internal TweenProp(Type targetType, PropSpec spec)
		{
			this.spec = spec;
			for (Type t = targetType; t != null && type == null; t = t.BaseType)
			{
				property = t.GetProperty(spec.name, Flags);
				field = property == null ? t.GetField(spec.name, Flags) : null;
				type = property != null ? property.PropertyType : field != null ? field.FieldType : null;
			}
			if (type == null || (property != null && (!property.CanRead || !property.CanWrite)))
				throw new MissingMemberException(targetType.Name, spec.name);
			if (spec.value is PlugQuaternion) ease = ((PlugQuaternion)spec.value).easeType;
			if ((end = Convert(spec.value)) == null)
				throw new ArgumentException(string.Format("HOTween: cannot tween {0} ({1}) to {2}", spec.name, type.Name, spec.value));
		}

		object Get(object target) { return property != null ? property.GetValue(target) : field.GetValue(target); }

		internal void Start(object target)
		{
			object s = Get(target);
			if (spec.value is PlugVector3Path)
			{
				PlugVector3Path plug = (PlugVector3Path)spec.value;
				Vector3 from = (Vector3)s;
				path = new Vector3[plug.points.Length + 1];
				along = new float[path.Length];
				path[0] = from;
				for (int i = 1; i < path.Length; i++)
				{
					path[i] = spec.relative || plug.isRelative ? from + plug.points[i - 1] : plug.points[i - 1];
					along[i] = along[i - 1] + (path[i] - path[i - 1]).magnitude;
				}
			}
			else if (type == typeof(Quaternion) || spec.value is PlugQuaternion)
			{
				PlugQuaternion plug = spec.value as PlugQuaternion;
				Vector3 from = s is Quaternion ? ((Quaternion)s).eulerAngles : (Vector3)s;
				Vector3 to = plug != null ? plug.endEuler : spec.value is Quaternion ? ((Quaternion)spec.value).eulerAngles : (Vector3)spec.value;
				if (spec.relative || (plug != null && plug.isRelative))
					to = from + to;
				else if (plug == null || !plug.beyond360)
					to = from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
				start = from;
				end = to;
			}
			else
			{
				start = s;
				if (spec.relative) end = Mix(s, end, 1, 1);
			}
		}

		internal void Apply(object target, float t)
		{
			object v = path != null ? PathPoint(t) : Mix(start, end, 1 - t, t);
			if (type == typeof(Quaternion) && v is Vector3)
			{
				Vector3 e = (Vector3)v;
				v = Quaternion.Euler(e.x, e.y, e.z);
			}
			if (property != null)
				property.SetValue(target, v);
			else
				field.SetValue(target, v);
		}

		/// <summary>The point at fraction t of the path's length (straight lines between the points).</summary>
		Vector3 PathPoint(float t)
		{
			// A path made as Curved is still walked as straight segments here, unlike HOTween,
			// whose curved paths bend smoothly through the points.
			float d = along[along.Length - 1] * t;
			for (int i = 1; i < path.Length; i++)
			{
				if (d <= along[i] && along[i] > along[i - 1])
					return Vector3.Lerp(path[i - 1], path[i], (d - along[i - 1]) / (along[i] - along[i - 1]));
			}
			return path[path.Length - 1];
		}

		/// <summary>The end value as the member's type, or null when it cannot be tweened into it.</summary>
		object Convert(object v)
		{
			if (v is PlugVector3Path) return type == typeof(Vector3) ? v : null;
			if (type == typeof(Quaternion) || v is PlugQuaternion)
				return (type == typeof(Quaternion) || type == typeof(Vector3)) && (v is PlugQuaternion || v is Quaternion || v is Vector3) ? v : null;
			if ((type == typeof(float) || type == typeof(int)) && (v is float || v is int || v is double))
				return type == typeof(int) ? (object)(int)Math.Round(System.Convert.ToDouble(v)) : System.Convert.ToSingle(v);
			if (type == typeof(Vector2) && v is Vector3) return (Vector2)(Vector3)v;
			return v != null && v.GetType() == type ? v : null;
		}

		/// <summary>a * ka + b * kb: a lerp with (1 - t, t), a sum (for relative end values) with (1, 1).</summary>
		static object Mix(object a, object b, float ka, float kb)
		{
			if (a is float) return (float)a * ka + (float)b * kb;
			if (a is int) return (int)Math.Round((int)a * ka + (int)b * kb);
			if (a is Vector3) return (Vector3)a * ka + (Vector3)b * kb;
			if (a is Vector2)
			{
				Vector2 p = (Vector2)a, q = (Vector2)b;
				return new Vector2(p.x * ka + q.x * kb, p.y * ka + q.y * kb);
			}
			Color c = (Color)a, d = (Color)b;
			return new Color(c.r * ka + d.r * kb, c.g * ka + d.g * kb, c.b * ka + d.b * kb, c.a * ka + d.a * kb);
		}
	}
}
