/*
 * Ice tile: it marks its type as ice, and SetImage switches the ice effect off.
 */
using UnityEngine;

public class IceTile : ITile
{
    public GameObject iceEffect;

    public IceTile() { }

    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.ICE);
    }

    public override void SetImage()
    {
        iceEffect.SetActive(false);
    }
}
