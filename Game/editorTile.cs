/*
 * Represents one cell of a level editor grid. It keeps its grid position, a tile type, a number
 * and jump and warp settings, and updates its sprite, arrow and number label to match. SetType
 * takes an EDITORTILE palette value and derives the number; SetDataType takes a TILETYPE value
 * plus an explicit number. The two enums are numbered differently, so each value must go to the
 * method for its enum, and the Get properties read back the results.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using JsonFx.Json;

public class editorTile : MonoBehaviour {

    #region editorTile

    /// <summary>
    /// Palette values; NORMAL_1 to NORMAL_4 are numbered tiles 1 to 4, and SetType maps all four to
    /// TILETYPE.NORMAL.
    /// </summary>
    public enum EDITORTILE
    {
        NONE = 0,
        NORMAL_1,
        NORMAL_2,
        NORMAL_3,
        NORMAL_4,
        ICE,
        WARP,
        JUMP,
        EMPTY,
        START,
        END
    }
    #endregion

    #region beak

    /// <summary>
    /// Warp pair colour; BLUE and ORANGE use different sprites, and NONE sets no sprite.
    /// </summary>
    public enum WARP
    {
        NONE,
        BLUE,
        ORANGE
    }

    public WARP warpType; 

    #endregion

    /// <summary>
    /// Jump direction, shown by flipping or rotating the arrow sprite.
    /// </summary>
    public enum JUMP
    {
        NONE,
        RIGHT,
        LEFT,
        UP,
        DOWN
    }

    public JUMP jumpType;
    public tk2dTextMesh txtNum;
    public tk2dSprite arrow;
    private int x;
    private int y;
    private int number;
    private tk2dSprite image;
    /// <summary>
    /// Palette type; SetType does not write it, so GetEditorType reports this serialized value.
    /// </summary>
    public EDITORTILE type = EDITORTILE.NORMAL_1;
    /// <summary>
    /// TILETYPE value as an int, set by SetType or SetDataType.
    /// </summary>
    private int tileType = 0;

    public void SetPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    public int GetX
    {
        get
        {
            return this.x;
        }
    }
    public int GetY
    {
        get
        {
            return this.y;
        }
    }

    public int GetTileType
    {
        get
        {
            return this.tileType;
        }
    }

    public int GetEditorType
    {
        get
        {
            return (int)this.type;
        }
    }

    public int GetJumpType
    {
        get
        {
            return (int)this.jumpType;
        }
    }

    public int GetWarpType
    {
        get
        {
            return (int)this.warpType;
        }
    }

    public int GetNumber
    {
        get
        {
            return this.number;
        }
    }

    /// <summary>
    /// Tile kinds; EMPTY is 6 here but 8 in EDITORTILE, and SetType maps EDITORTILE.EMPTY to
    /// NORMAL.
    /// </summary>
    private enum TILETYPE
    {
        NORMAL = 0,
        ICE,
        WARP,
        JUMP,
        START,
        END,
        EMPTY,
    }

    /// <summary>
    /// Fetches the sprite on each call, hides the arrow and resets number, then sets the sprite and
    /// tileType for the case. For example, type 3 (NORMAL_3) gives a wood sprite, number 3 and
    /// tileType 0. Values with no case, such as NONE, keep the earlier sprite and tileType and
    /// clear the label.
    /// </summary>
    public void SetType(int type, int jump = 0, int warp = 0)
    {
        image = GetComponent<tk2dSprite>();
        arrow.gameObject.SetActive(false);
        string str = string.Empty;
        number = 0; 

        switch (type)
        {
            case (int)EDITORTILE.NORMAL_1:
                image.SetSprite("block_wood_1");
                number = 1;
                tileType = (int)TILETYPE.NORMAL;
                break;
            case (int)EDITORTILE.NORMAL_2:
                image.SetSprite("block_wood_1");
                number = 2;
                tileType = (int)TILETYPE.NORMAL;
                break;
            case (int)EDITORTILE.NORMAL_3:
                image.SetSprite("block_wood_1");
                number = 3;
                tileType = (int)TILETYPE.NORMAL;
                break;
            case (int)EDITORTILE.NORMAL_4:
                image.SetSprite("block_wood_1");
                number = 4;
                tileType = (int)TILETYPE.NORMAL;
                break;
            case (int)EDITORTILE.ICE:
                image.SetSprite("block_ice");
                tileType = (int)TILETYPE.ICE;
                break;
            case (int)EDITORTILE.WARP:
                // warpType changes only for BLUE or ORANGE; for any other warp value the earlier
                // warpType and sprite remain.
                if (warp == (int)WARP.BLUE)
                {
                    this.warpType = WARP.BLUE;
                    image.SetSprite("block_warp");
                }
                else if(warp == (int)WARP.ORANGE)
                {
                    this.warpType = WARP.ORANGE;
                    image.SetSprite("block_warp_1");
                }
                tileType = (int)TILETYPE.WARP;
                break;
            case (int)EDITORTILE.JUMP:
                image.SetSprite("block_jump");
                arrow.gameObject.SetActive(true);
                // Horizontal jumps flip the arrow, and vertical jumps rotate it by plus or minus
                // 90 degrees, from an arrow without an earlier jump's flip or turn.
                arrow.FlipX = false;
                arrow.transform.rotation = Quaternion.identity;
                if (jump == (int)JUMP.RIGHT)
                {
                    this.jumpType = JUMP.RIGHT;
                    //x 스케일 추가
                    arrow.FlipX = false;

                }
                else if (jump == (int)JUMP.LEFT)
                {
                    this.jumpType = JUMP.LEFT;
                    //x 스케일 추가
                    arrow.FlipX = true;
                }
                else if (jump == (int)JUMP.UP)
                {
                    this.jumpType = JUMP.UP;
                    //rotate 추가
                    arrow.transform.rotation = Quaternion.Euler(0, 0, 90);

                }
                else if (jump == (int)JUMP.DOWN)
                {
                    this.jumpType = JUMP.DOWN;
                    //rotate 추가
                    arrow.transform.rotation = Quaternion.Euler(0, 0, -90);
                }
                tileType = (int)TILETYPE.JUMP;
                break;
            case (int)EDITORTILE.START:
                image.SetSprite("block_start");
                tileType = (int)TILETYPE.START;
                break;
            case (int)EDITORTILE.END:
                image.SetSprite("block_goal");
                tileType = (int)TILETYPE.END;
                break;
            // EMPTY resets warp and jump to NONE and shows a blank wood tile.
            case (int)EDITORTILE.EMPTY:
                image.SetSprite("block_wood_1");
                tileType = (int)TILETYPE.NORMAL;
                str = "";
                warpType = WARP.NONE;
                jumpType = JUMP.NONE;
                break;
        }

        // Number 0 shows str instead, which every SetType case leaves empty.
        if (number == 0)
        {
            txtNum.text = string.Format("{0}", str);
        }
        else
        {
            txtNum.text = string.Format("{0}", number);
        }
    }

    /// <summary>
    /// Works like SetType but is keyed by TILETYPE and takes the number directly. For example,
    /// SetDataType(0, 3) gives a wood tile labelled 3, and SetDataType(3, 0, 2) gives a jump tile
    /// with its arrow flipped left. EMPTY and unknown values only hide the arrow and set the label.
    /// </summary>
    public void SetDataType(int type, int num, int jump = 0, int warp = 0)
    {
        image = GetComponent<tk2dSprite>();
        arrow.gameObject.SetActive(false);

        string str = string.Empty;
        number = num;

        switch(type)
        {
            case (int)TILETYPE.NORMAL:
                image.SetSprite("block_wood_1");
                tileType = (int)TILETYPE.NORMAL;
                break;
            case (int)TILETYPE.ICE:
                image.SetSprite("block_ice");
                tileType = (int)TILETYPE.ICE;
                break;
            // A warp tile with number 0 is labelled "warp"; without a BLUE or ORANGE warp it keeps
            // the wood sprite.
            case (int)TILETYPE.WARP:
                image.SetSprite("block_wood_1");
                str = "warp";

                if (warp == (int)WARP.BLUE)
                {
                    this.warpType = WARP.BLUE;
                    image.SetSprite("block_warp");
                }
                else if (warp == (int)WARP.ORANGE)
                {
                    this.warpType = WARP.ORANGE;
                    image.SetSprite("block_warp_1");
                }
                tileType = (int)TILETYPE.WARP;

                break;
            case (int)TILETYPE.JUMP:
                image.SetSprite("block_jump");
                arrow.gameObject.SetActive(true);
                arrow.FlipX = false;
                arrow.transform.rotation = Quaternion.identity;
                if (jump == (int)JUMP.RIGHT)
                {
                    this.jumpType = JUMP.RIGHT;
                    //x 스케일 추가
                    arrow.FlipX = false;

                }
                else if (jump == (int)JUMP.LEFT)
                {
                    this.jumpType = JUMP.LEFT;
                    //x 스케일 추가
                    arrow.FlipX = true;
                }
                else if (jump == (int)JUMP.UP)
                {
                    this.jumpType = JUMP.UP;
                    //rotate 추가
                    arrow.transform.rotation = Quaternion.Euler(0, 0, 90);

                }
                else if (jump == (int)JUMP.DOWN)
                {
                    this.jumpType = JUMP.DOWN;
                    //rotate 추가
                    arrow.transform.rotation = Quaternion.Euler(0, 0, -90);
                }
                tileType = (int)TILETYPE.JUMP;

                break;
            case (int)TILETYPE.START:
                image.SetSprite("block_start");
                tileType = (int)TILETYPE.START;
                break;
            case (int)TILETYPE.END:
                image.SetSprite("block_goal");
                tileType = (int)TILETYPE.END;
                break;
        }

        // A nonzero num is shown on any tile kind, not only on normal tiles.
        if (num == 0)
        {
            txtNum.text = string.Format("{0}", str);
        }
        else
        {
            txtNum.text = string.Format("{0}", num);
        }
    }
}
