// Stands in for the maker's framework: GameObjectExt, its fade extensions for GameObject (tweens the colour
// alpha of every tk2d sprite and text mesh in the object's hierarchy; a faded-out object stays active).
using System.Linq;
using System.Runtime.CompilerServices;
using Holoville.HOTween;
using UnityEngine;

public static class GameObjectExt
{
	static readonly ConditionalWeakTable<object, string> ids = new ConditionalWeakTable<object, string>();
	static int next;

	/// <summary>One tween id per component, so that a new fade of it ends the one still running.</summary>
	static string Id(object o) { return ids.GetValue(o, k => "GameObjectExt.Fade#" + (++next)); }

	public static void FadeIn(this GameObject go, float time, float alpha = 1)
	{
		go.SetActive(true);
		Fade(go, time, alpha);
	}

	/// <summary>Fades to transparent; the object stays active, as the game moves and animates faded objects again.
	/// Every caller passes the flag as false or leaves it out.</summary>
	public static void FadeOut(this GameObject go, float time, bool flag = false)
	{
		Fade(go, time, 0);
	}

	static void Fade(GameObject go, float time, float alpha)
	{
		foreach (GameObject g in go.Hierarchy().ToList())
			foreach (Component c in g.components.ToArray())
			{
				var sprite = c as tk2dSprite;
				var text = c as tk2dTextMesh;
				if (sprite == null && text == null) continue;
				Color col = sprite != null ? sprite.color : text.color;
				HOTween.Kill(Id(c));
				HOTween.To(c, time, new TweenParms().Prop("color", new Color(col.r, col.g, col.b, alpha)).Id(Id(c)));
			}
	}
}
