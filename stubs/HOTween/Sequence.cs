// Stand-in for the HOTween tween library: a Sequence of tweeners, intervals and callbacks on one timeline.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ITween
	{
		class Item
		{
			internal float start;
			internal Tweener tweener;
			internal TweenDelegate.TweenCallback callback;
			internal bool fired;
			internal float End { get { return tweener != null ? start + tweener.duration : start; } }
		}

		readonly List<Item> items = new List<Item>();
		readonly SequenceParms parms;
		float duration, position;
		double elapsed;
		int pass;
		bool playing, started, killed, completed;

		public Sequence() : this(new SequenceParms()) { }
		public Sequence(SequenceParms parms) { this.parms = parms; HOTween.Add(this); }
		public bool destroyed { get { return killed; } }
		public bool isComplete { get { return completed; } }
		public void Append(Tweener twMember) { Insert(duration, twMember); }
		public void AppendInterval(float duration) { this.duration += duration; }
		public void Insert(float time, Tweener twMember) { HOTween.Remove(twMember); Add(new Item { start = time, tweener = twMember }); }
		public void InsertCallback(float time, TweenDelegate.TweenCallback callback) { Add(new Item { start = time, callback = callback }); }

		/// <summary>Keeps the items ordered by start time (ties in the order they were added).</summary>
		void Add(Item item)
		{
			int i = items.Count;
			while (i > 0 && items[i - 1].start > item.start)
				i--;
			items.Insert(i, item);
			duration = Math.Max(duration, item.End);
		}
		public void Play() { playing = !killed; }
		public void Pause() { playing = false; }

		/// <summary>Jumps to the end of the last loop (the end of a forward pass for endless loops) and fires OnComplete.</summary>
		public void Complete()
		{
			if (killed) return;
			MoveTo(parms.loops > 0 && parms.loopType == LoopType.Yoyo && parms.loops % 2 == 0 ? 0 : duration);
			if (killed) return;
			completed = true;
			Kill();
			if (parms.onComplete != null) parms.onComplete();
		}

		public void Kill()
		{
			killed = true;
			HOTween.Remove(this);
			foreach (Item item in items)
			{
				if (item.tweener != null) item.tweener.Kill();
			}
		}

		bool ITween.IsDestroyed { get { return killed; } }
		bool ITween.Matches(string id, object target)
		{
			return id != null ? id == parms.id : items.Exists(i => i.tweener != null && ReferenceEquals(i.tweener.target, target));
		}

		/// <summary>Gone when it tweens something and every tweened object was destroyed.</summary>
		bool ITween.TargetGone()
		{
			return items.Exists(i => i.tweener != null) && items.TrueForAll(i => i.tweener == null || HOTween.IsGone(i.tweener.target));
		}

		void ITween.Advance(float deltaTime)
		{
			if (!playing) return;
			if (!started)
			{
				started = true;
				if (parms.onStart != null) parms.onStart();
				if (!playing) return;
			}
			elapsed += deltaTime;
			bool done = duration <= 0 || (parms.loops > 0 && elapsed >= duration * parms.loops - 1e-6);
			int p = done ? Math.Max(0, parms.loops - 1) : (int)(elapsed / duration);
			while (pass < p && !killed)
			{
				// Finishes the pass, then starts the next one: Restart rewinds, Yoyo turns back.
				MoveTo(parms.loopType == LoopType.Yoyo && pass % 2 == 1 ? 0 : duration);
				pass++;
				if (parms.loopType == LoopType.Restart) MoveTo(0);
				if (parms.loopType == LoopType.Restart || pass % 2 == 0) items.ForEach(i => i.fired = false);
			}
			if (killed) return;
			if (done)
			{
				Complete();
				return;
			}
			float local = (float)(elapsed - p * duration);
			MoveTo(parms.loopType == LoopType.Yoyo && p % 2 == 1 ? duration - local : local);
		}

		/// <summary>
		/// Moves the timeline to time t. Every tweener whose span meets the stretch passed over is set
		/// to its clamped time (so skipped ones land on their end or start values), in time order when
		/// going forward and in reverse going back. Callbacks fire going forward, once a pass.
		/// </summary>
		void MoveTo(float t)
		{
			bool forward = t >= position;
			float lo = Math.Min(position, t), hi = Math.Max(position, t);
			position = t;
			Item[] list = items.ToArray();
			for (int k = 0; k < list.Length; k++)
			{
				Item item = list[forward ? k : list.Length - 1 - k];
				if (item.callback != null)
				{
					if (forward && !item.fired && item.start <= t)
					{
						item.fired = true;
						item.callback();
					}
				}
				else if (!item.tweener.destroyed && item.End >= lo && item.start <= hi)
				{
					Tweener tw = item.tweener;
					float local = t >= item.End ? tw.duration : t <= item.start ? 0 : t - item.start;
					if (local == tw.lastLocal) continue;
					tw.ApplyAt(local);
					if (forward && local >= tw.duration && tw.parms.onComplete != null) tw.parms.onComplete();
				}
				if (killed) return;
			}
		}
	}
}
