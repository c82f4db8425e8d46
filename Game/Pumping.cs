/*
 * On each enable, the scale pops from zero to 1.1 over 0.4 and settles to 1 over 0.3. Any previous
 * sequence is killed first, and disabling kills the running one.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// reusable scaling down -> scaling up animation
/// </summary>
public class Pumping : MonoBehaviour
{
	private Sequence seq;

	void OnEnable()
	{
		if(seq != null && !seq.destroyed)
			seq.Kill();
		
		transform.localScale = Vector3.zero;
		seq = new Sequence();
		
		TweenParms tp = new TweenParms().Prop("localScale", Vector3.one * 1.1f);
		seq.Append(HOTween.To(transform, 0.4f, tp));
		
		tp = new TweenParms().Prop("localScale", Vector3.one);
		seq.Append(HOTween.To(transform, 0.3f, tp));
		seq.Play();
	}

	void OnDisable()
	{		
		if(seq != null && !seq.destroyed)
		{
			seq.Kill();
			seq = null;
		}
	}
}
