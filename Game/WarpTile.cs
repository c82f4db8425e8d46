/*
 * Warp tile in one of two colours. Setup picks the front sprite and hides the other colour's
 * effect. SetHover turns the tile's own effect on when it is unused, or off after a delay when it
 * is used.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class WarpTile : ITile
{
    public GameObject yellowEffect;
    public GameObject blueEffect;

    private int warpCode;

    public WarpTile() { }

    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.WARP);
        warpCode = warp;

        // A warp value that matches neither colour leaves the sprite and both effects as they are.
        if (warp == (int)WARPTYPE.BLUE)
        {
            frontImage.SetSprite("block_warp");
            yellowEffect.SetActive(false);
        }
        else if (warp == (int)WARPTYPE.ORANGE)
        {
            frontImage.SetSprite("block_warp_1");
            blueEffect.SetActive(false);
        }
    }

    protected override void SetHover(int number, bool _isUsed = false)
    {
        if (_isUsed)
        {
            StartCoroutine(coOffEffect());
        }
        else
        {
            frontImage.color = new Color(1f, 1f, 1f, 1f);

            if (warpCode == (int)WARPTYPE.BLUE)
            {
                blueEffect.SetActive(true);
            }
            else if (warpCode == (int)WARPTYPE.ORANGE)
            {
                yellowEffect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// After 0.5 s, the front sprite drops to 60% alpha and the effect for this tile's colour
    /// switches off.
    /// </summary>
    IEnumerator coOffEffect()
    {
        yield return new WaitForSeconds(0.5f);
        frontImage.color = new Color(1f, 1f, 1f, 0.6f);

        if (warpCode == (int)WARPTYPE.BLUE)
        {
            blueEffect.SetActive(false);
        }
        else if (warpCode == (int)WARPTYPE.ORANGE)
        {
            yellowEffect.SetActive(false);
        }
    }
}
