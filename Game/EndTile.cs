/*
 * Sets up the end tile. Its back image starts hidden, PlayFlip turns the rotate child 180 degrees
 * on X and rebuilds the back image when done, Reset hides the back image again and clears all four
 * rail sides, and SetImage shows it.
 */
using UnityEngine;
using Holoville.HOTween;

public class EndTile : ITile
{
    public EndTile() { }

    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.END);

        backImage.gameObject.SetActive(false);
    }

    public override void PlayFlip(bool isAnimation = true)
    {
        Vector3 target = new Vector3(180f, 0.0f, 0.0f);
        flipDir = FLIPDIRECTION.DOWN;

        // A zero duration makes the flip an instant jump to the target angle.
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
