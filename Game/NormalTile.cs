/*
 * Normal tile: it gets one of four wood sprites at random, flips its rotate child 180 degrees on X
 * like start and end tiles, and tints its hover overlay by its number.
 */
using UnityEngine;
using Holoville.HOTween;

public class NormalTile : ITile
{
    public NormalTile() { }

    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.NORMAL);
        RandomSprite();
    }

    void RandomSprite()
    {
        // Integer Random.Range excludes the upper bound, so randomIndex runs from 0 to 3 and every
        // case is reachable.
        int randomIndex = Random.Range(0, 4);

        switch (randomIndex)
        {
            case 0:
                frontImage.SetSprite("block_wood_1");
                break;
            case 1:
                frontImage.SetSprite("block_wood_2");
                break;
            case 2:
                frontImage.SetSprite("block_wood_3");
                break;
            case 3:
                frontImage.SetSprite("block_wood_4");
                break;
        }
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

    /// <summary>
    /// Higher numbers tint more strongly: 4 gives alpha 0.6, 3 gives 0.5, 2 gives 0.3, and 1 gives
    /// the same tint at alpha 0. Any other number, including 0, gives a clear white overlay. The
    /// blocker flag is not read.
    /// </summary>
    protected override void SetHover(int number, bool isBlocker = false)
    {
        if (number == 4)
        {
            hover.color = new Color(0.9254902f, 0.6117647f, 0.6117647f, 0.6f);
        }
        else if (number == 3)
        {
            hover.color = new Color(0.9254902f, 0.6117647f, 0.6117647f, 0.5f);
        }
        else if (number == 2)
        {
            hover.color = new Color(0.9254902f, 0.6117647f, 0.6117647f, 0.3f);
        }
        else if (number == 1)
        {
            hover.color = new Color(0.9254902f, 0.6117647f, 0.6117647f, 0f);
        }
        else
        {
            hover.color = new Color(1, 1, 1, 0f);
        }
    }
}
