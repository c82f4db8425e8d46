/*
 * Serializable level data: a cell size plus lists of ball and piece records. Each record holds
 * grid x and y and a type, and pieces also carry a number.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TileInfo
{
    public int cellSizex;
    public int cellSizey;
    public List<ballInfo> balls;
    public List<pieceInfo> pieces;

    /// <summary>
    /// The lists start empty rather than null.
    /// </summary>
    public TileInfo()
    {
        cellSizex = 0;
        cellSizey = 0;
        balls = new List<ballInfo>();
        pieces = new List<pieceInfo>();
    }
}

[Serializable]
public class pieceInfo
{
    public int x;
    public int y;
    public int type;
    public int num;

    public pieceInfo()
    {
        x = 0;
        y = 0;
        type = 0;
        num = 0;
    }
}

[Serializable]
public class ballInfo
{
    public int x;
    public int y;
    public int type;

    public ballInfo()
    {
        x = 0;
        y = 0;
        type = 0;
    }
}
