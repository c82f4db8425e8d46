/*
 * Sets up the start tile the same way as the end tile. The back image is hidden at first, and a
 * 180 degree X flip of the rotate child rebuilds it. Reset hides it and clears the rail sides, and
 * SetImage shows it.
 */
using UnityEngine;
using Holoville.HOTween;

public class StartTile : ITile
{
    public StartTile() { }
    
    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.START);

        backImage.gameObject.SetActive(false);
    }
    
    public override void PlayFlip(bool isAnimation = true)
    {
        Vector3 target = new Vector3(180f, 0.0f, 0.0f);
        flipDir = FLIPDIRECTION.DOWN;

        float t = isAnimation ? 0.2f : 0.0f;
        HOTween.To(transform.Find("rotate").gameObject.transform, t, new TweenParms()
                .Prop("localEulerAngles", target)
                .Ease(EaseType.Linear)
                .OnComplete(delegate {
                    backImage.Build();
                }));
    }

    public override void Reset()
    {
        backImage.gameObject.SetActive(false);
        pathUP = false;
        pathDOWN = false;
        pathRIGHT = false;
        pathLEFT = false;
    }

    public override void SetImage()
    {
        backImage.gameObject.SetActive(true);
    }
}
