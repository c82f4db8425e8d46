// Stand-in for the 2D Toolkit (tk2d): sprites, sliced sprites, text meshes and the camera. Nothing is drawn;
// each keeps the values the game sets, so that the player can show them.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour { }

public class tk2dSprite : tk2dBaseSprite
{
	public string spriteName { get; set; }
	public Color color { get; set; } = Color.white;
	public bool FlipX { get; set; }
	public void SetSprite(string newSpriteName) { spriteName = newSpriteName; }
	/// <summary>Rebuilds the mesh in the toolkit; there is no mesh here.</summary>
	public void Build() { }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; }
	public Color color { get; set; } = Color.white;
}

/// <summary>A fixed portrait screen of 640 x 1136 pixels, 6.4 x 11.36 world units, centred on the origin.</summary>
public class tk2dCamera : MonoBehaviour
{
	public Rect ScreenExtents { get { return new Rect(-3.2f, -5.68f, 6.4f, 11.36f); } }
	public Vector2 resolution { get { return new Vector2(640, 1136); } }
}
