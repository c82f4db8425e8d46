// Stand-in for the HOTween tween library: the HOTween entry point, the parameter builders, the enums and the plugins.
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>A path from the property's value when the tween starts through the points; relative points
	/// are offsets from that value.</summary>
	public class PlugVector3Path
	{
		internal readonly Vector3[] points;
		internal readonly bool isRelative;
		public PlugVector3Path(Vector3[] path, PathType pathType) : this(path, false, pathType) { }
		public PlugVector3Path(Vector3[] path, bool isRelative) : this(path, isRelative, PathType.Curved) { }
		public PlugVector3Path(Vector3[] path, bool isRelative, PathType pathType)
		{
			points = (Vector3[])path.Clone();
			this.isRelative = isRelative;
		}
	}

	/// <summary>Turns a rotation's Euler angles to (or by) the given angles, with its own ease.</summary>
	public class PlugQuaternion
	{
		internal readonly Vector3 endEuler;
		internal readonly EaseType easeType;
		internal readonly bool isRelative;
		internal bool beyond360;
		public PlugQuaternion(Vector3 endVal, EaseType easeType) : this(endVal, easeType, false) { }
		public PlugQuaternion(Vector3 endVal, EaseType easeType, bool isRelative)
		{
			endEuler = endVal; this.easeType = easeType; this.isRelative = isRelative;
		}
		public PlugQuaternion Beyond360() { beyond360 = true; return this; }
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only four ease types exist in this stub; HOTween has many more, such as the in, in-out,
	/// elastic and bounce families.
	/// </summary>
	public enum EaseType { Linear, EaseOutSine, EaseOutCirc, EaseOutBack }
	/// <summary>
	/// Only Restart and Yoyo exist here; HOTween also has Incremental and YoyoInverse loops.
	/// </summary>
	public enum LoopType { Restart, Yoyo }
	/// <summary>
	/// Only Curved exists here; HOTween also offers Linear paths.
	/// </summary>
	public enum PathType { Curved }

	internal class PropSpec { internal string name; internal object value; internal bool relative; }

	public class TweenParms
	{
		internal readonly List<PropSpec> props = new List<PropSpec>();
		internal EaseType? ease;
		internal string id;
		internal int loops = 1; // -1: endless
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete, onUpdate;
		public TweenParms Prop(string propName, object endValOrPlugin) { return Prop(propName, endValOrPlugin, false); }
		public TweenParms Prop(string propName, object endValOrPlugin, bool isRelative)
		{
			props.Add(new PropSpec { name = propName, value = endValOrPlugin, relative = isRelative });
			return this;
		}
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Id(string id) { this.id = id; return this; }
		public TweenParms Loops(int loops, LoopType loopType) { this.loops = loops < 0 ? -1 : Math.Max(1, loops); this.loopType = loopType; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return this; }
	}

	public class SequenceParms
	{
		internal string id;
		internal int loops = 1; // -1: endless
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete, onStart;
		public SequenceParms Id(string id) { this.id = id; return this; }
		public SequenceParms Loops(int loops, LoopType loopType) { this.loops = loops < 0 ? -1 : Math.Max(1, loops); this.loopType = loopType; return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
		public SequenceParms OnStart(TweenDelegate.TweenCallback function) { onStart = function; return this; }
	}

	/// <summary>What HOTween's running list needs from a tweener or a sequence.</summary>
	internal interface ITween
	{
		bool IsDestroyed { get; }
		bool Matches(string id, object target);
		bool TargetGone();
		void Advance(float deltaTime);
		void Complete();
		void Kill();
	}

	public static class HOTween
	{
		/// <summary>
		/// Nothing in the stub reads this flag, unlike HOTween, where it turns on drawing tween
		/// paths as editor gizmos.
		/// </summary>
		public static bool showPathGizmos;
		static readonly List<ITween> running = new List<ITween>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			running.Add(t);
			return t;
		}
		public static Tweener To(object target, float duration, string propName, object endVal) { return To(target, duration, new TweenParms().Prop(propName, endVal)); }
		public static void Complete(string id) { foreach (ITween t in Find(id, null)) t.Complete(); }
		public static void Complete(object target) { foreach (ITween t in Find(null, target)) t.Complete(); }
		public static void Kill(string id) { foreach (ITween t in Find(id, null)) t.Kill(); }
		public static void Kill(object target) { foreach (ITween t in Find(null, target)) t.Kill(); }

		/// <summary>Called by the engine stand-in once a frame. Tweens made during this call first move next frame.</summary>
		internal static void Update(float deltaTime)
		{
			foreach (ITween t in running.ToArray())
			{
				if (t.IsDestroyed) continue;
				if (t.TargetGone())
					t.Kill();
				else
					t.Advance(deltaTime);
			}
		}

		static List<ITween> Find(string id, object target) { return running.FindAll(t => !t.IsDestroyed && t.Matches(id, target)); }
		internal static void Add(ITween t) { running.Add(t); }
		internal static void Remove(ITween t) { running.Remove(t); }
		/// <summary>True for an engine object that was destroyed (the engine's Object == null says so).</summary>
		internal static bool IsGone(object target)
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		/// <summary>The standard ease curves; no ease set means HOTween's default, out-quad.</summary>
		internal static float Ease(EaseType? ease, float t)
		{
			switch (ease)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
				case EaseType.EaseOutCirc: t -= 1; return (float)Math.Sqrt(Math.Max(0, 1 - t * t));
				case EaseType.EaseOutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
				default: return -t * (t - 2);
			}
		}
	}
}
