/*
 * Path tile: SetCustomData marks it as a path and clears its rail sides. Reset clears the sides
 * without hiding the back image.
 */
using UnityEngine;

public class PathTile : ITile
{
    public PathTile() { }

    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.PATH);

        Reset();
    }

    public override void Reset()
    {
        pathUP = false;
        pathDOWN = false;
        pathRIGHT = false;
        pathLEFT = false;
    }
}
