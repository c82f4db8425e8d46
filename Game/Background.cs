/*
 * On start, stretches this object horizontally in proportion to the camera's horizontal
 * resolution, leaving height and depth unscaled.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	
	public tk2dCamera cam;
	public tk2dBaseSprite bg;
	
	void Start ()
	{
		FitBackground();
	}
	
	void FitBackground()
	{
		float baseSize = 5.6f;
		float screenSize = cam.resolution.x;
		float multiplier = screenSize/baseSize * 1.08f;
		transform.localScale = new Vector3(multiplier, 1, 1);
	}
}
