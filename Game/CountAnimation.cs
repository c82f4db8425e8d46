/*
 * Tweens the public percent field from init to target over one second with HOTween, redrawing the
 * label each step; a target of 100 or more shows no decimals, lower targets one.
 */
using UnityEngine;
using Holoville.HOTween;

public class CountAnimation : MonoBehaviour {

	[HideInInspector]
	public float percent = 0;
	
	public tk2dTextMesh gaugePercent;

	public void PlayAnimation(float init, float target)
	{
		percent = init;
		
		HOTween.To(this, 1, new TweenParms().Prop("percent", target)
		   .OnUpdate(() => {
				if (target >= 100)
					gaugePercent.text = string.Format("{0:f0}%", percent);
				else
					gaugePercent.text = string.Format("{0:f1}%", percent);
			}).OnComplete(() => {
				percent = target;                 
		}));	
	}
}
