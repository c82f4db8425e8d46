/*
 * On start, scales this renderer to cover the tk2d camera's screen extents while keeping the
 * texture's aspect ratio. It then starts loading the Play scene asynchronously and shows the
 * device activity indicator.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

[RequireComponent(typeof(Renderer))]
public class LoadingHandler : MonoBehaviour 
{

	public tk2dCamera cam;

	void Start()
	{
		Debug.Log("loading scene ");
		
		StretchScale();
		Application.LoadLevelAsync("Play");
		Handheld.StartActivityIndicator();
	}

	void StretchScale()
	{
		Texture texture = GetComponent<Renderer>().sharedMaterial.mainTexture;
		Rect camRect = cam.ScreenExtents;
		
		float widthImg = (float)texture.width;
		float heightImg = (float)texture.height;
		
		float ratioImg = widthImg / heightImg;
		float ratioScreen = camRect.width / camRect.height;
		
		// A wider image matches the screen height and overflows the width. A 2:1 image on a 15 ×
		// 10 screen gives a scale of 20 × 10.
		if(ratioImg > ratioScreen)
		{
			transform.localScale = new Vector3(camRect.height * ratioImg , camRect.height, 1f);
		}
		else
		{
			transform.localScale = new Vector3(camRect.width, camRect.width / ratioImg , 1f);
		}
		
	}

}
