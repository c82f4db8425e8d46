/*
 * Base behaviour for every board tile: it stores grid data from SetData, plays press, landing, pop
 * and fail animations with HOTween and coroutines, and draws rail sprites from four side flags.
 * Awake must run before SetData, because SetData reads rot and myTransform and SetNumbers writes
 * txtNum. Subclasses set the tile type and visuals through the virtual SetCustomData, SetHover,
 * SetImage, PlayFlip and Reset hooks. FindPathTile can link a path tile with the same id, and
 * landing and in-place undo then act on that linked tile. Press and release tweens share one
 * sequence field, so each new one first completes the previous one.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class ITile : MonoBehaviour
{
    /// <summary>
    /// Used in coPopTile as the spin slowdown in degrees per second, not as a limit.
    /// </summary>
    protected const float FLIP_LIMIT_DEGREE = 180f;

    protected int id;

    protected int x;
    protected int y;

    protected TILETYPE tileType;
    protected JUMPTYPE jumpType;
    protected WARPTYPE warpType;

    protected bool isFliping;
    protected FLIPDIRECTION flipDir;

    protected RAILTYPE railType;

    protected int number;

    protected float rotateSpeed = 500.0f;
    protected Vector3 myScale;

    protected GameObject rot;

    public tk2dSprite frontImage;
    public tk2dSprite backImage;
    public tk2dSprite hover;

    /// <summary>
    /// Rail sides of this tile. SetPathDir only ever sets them, so they accumulate until Reset
    /// clears them, and SetRailImage reads them to pick a sprite.
    /// </summary>
    protected bool pathUP = false;
    protected bool pathDOWN = false;
    protected bool pathRIGHT = false;
    protected bool pathLEFT = false;

    private bool isUsed = false;
    private bool isLandingTile = false;

    public Transform myTransform { get; set; }

    public int GetId
    {
        get { return id; }
    }

    public int GetX
    {
        get { return x; }
    }

    public int GetY
    {
        get { return y; }
    }

    public TILETYPE GetTileType
    {
        get { return tileType; }
    }

    public JUMPTYPE GetJumpType
    {
        get { return jumpType; }
    }

    public WARPTYPE GetWarpType
    {
        get { return warpType; }
    }

    public RAILTYPE GetRailTileType
    {
        get { return railType; }
    }

    /// <summary>
    /// True while the press or release sequence in seq runs. The click handlers check it so they
    /// can complete that sequence before starting another.
    /// </summary>
    private bool isTweenInProgress = false;

    /// <summary>
    /// For a path tile, the roll count at which ShowRollPoint shows a point. FindPathTile copies
    /// this value into the linked path tile.
    /// </summary>
    private int answer = 0;
    /// <summary>
    /// Copy of the number given to SetData. UnselectTile and UnDoTile restore number from it after
    /// SelectTile sets number to 0.
    /// </summary>
    private int fixNum;

    /// <summary>
    /// Set in SetData to the tile's position with its depth adjusted by type. UnDoInPlace reuses
    /// its z when moving the tile back.
    /// </summary>
    private Vector3 fixPos;
    
    /// <summary>
    /// Tile from the board's path list with the same id. FindPathTile sets it, and it stays null
    /// until then.
    /// </summary>
    private ITile pathTile;

    Sequence seq;
    
    tk2dTextMesh txtNum;
    /// <summary>
    /// Kept so StopFailFeedback and UnDoInPlace can stop the running coroutine. Each start creates
    /// a fresh enumerator.
    /// </summary>
    IEnumerator coPop;
    IEnumerator coFail;

    /// <summary>
    /// Fail flash colours: coFailFeedback alternates the number text between them, and
    /// StopFailFeedback leaves it brown.
    /// </summary>
    Color red = new Color(0.654902f, 0.09803922f, 0.05882353f);
    Color brown = new Color(0.32941177f, 0.14509805f, 0.07058824f);

    public ITile GetPathTile
    {
        get { return pathTile; }
    }

    public bool IsUsed
    {
        get { return isUsed; }
        set { isUsed = value; }
    }

    public bool IsLandingTile
    {
        get { return isLandingTile; }
        set { isLandingTile = value; }
    }

    public int GetNumber
    {
        get { return number; }
        set { number = value; }
    }

    public int GetAnswer
    {
        get { return answer; }
        set { answer = value; }
    }
        
    protected void Awake()
    {
        // Caches handles before SetData runs. coPop and coFail get enumerators here so they are
        // not null when stopped before any pop or fail.
        myTransform = transform;
        coPop = coPopTile();
        coFail = coFailFeedback();
        rot = transform.Find("rotate").gameObject;
        txtNum = GetComponentInChildren<tk2dTextMesh>();
    }

    /// <summary>
    /// Counts ShowRollPoint calls for this tile. Nothing in this class resets it.
    /// </summary>
    int rollPointCount = 0;

    /// <summary>
    /// A press or release tween still running is completed first, so the new tween starts from that
    /// tween's end state on the same transform. OnTileClickDown works the same way for a press.
    /// </summary>
    public void OnTileClickUp()
    {
        if (!isTweenInProgress)
        {
            TileClickUp();
        }
        else
        {
            seq.Complete();
            TileClickUp();
        }
    }

    public void OnTileClickDown()
    {
        if (!isTweenInProgress)
        {
            TileClickDown();
        }
        else
        {
            seq.Complete();
            TileClickDown();
        }
    }

    /// <summary>
    /// Marks this tile and, when FindPathTile has linked one, its path tile as landing tiles.
    /// UnselectTile and UnDoTile clear only this tile's flag.
    /// </summary>
    public void SetLandingTile()
    {
        isLandingTile = true;

        if (pathTile == null)
        {
            return;
        }
        pathTile.isLandingTile = true;
    }

    public void PlayLandingAni()
    {
        // Squashes the rotate child to 85% of the scale captured in SetData over 0.15 s, then
        // restores it over another 0.15 s, for 0.3 s in all.
        Sequence landingSeq = new Sequence();

        landingSeq.Append(HOTween.To(rot.transform, 0.15f, new TweenParms().Prop("localScale", myScale * 0.85f).Ease(EaseType.Linear)));
        landingSeq.Append(HOTween.To(rot.transform, 0.15f, new TweenParms().Prop("localScale", myScale).Ease(EaseType.Linear)));
        landingSeq.Play();
    }

    public void SelectTile()
    {
        number = 0;
    }

    public void OffBoxCollider()
    {
        // Start tiles keep their collider.
        if (tileType == TILETYPE.START)
        {
            return;
        }
        GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Reverses SelectTile and any use. Number returns to fixNum and the landing flag clears. Jump
    /// and warp tiles are marked unused with their hover restored. Reset clears the rail flags, and
    /// the collider is switched back on. UnDoTile runs the same steps.
    /// </summary>
    public void UnselectTile()
    {
        number = fixNum;
        isLandingTile = false;

        if (GetTileType == TILETYPE.JUMP || GetTileType == TILETYPE.WARP)
        {
            isUsed = false;
            SetHover(0);
        }

        Reset();
        GetComponent<BoxCollider>().enabled = true;
    }

    public void UnDoTile()
    {
        number = fixNum;
        isLandingTile = false;

        if (GetTileType == TILETYPE.JUMP || GetTileType == TILETYPE.WARP)
        {
            isUsed = false;
            SetHover(0);
        }

        Reset();
        GetComponent<BoxCollider>().enabled = true;
    }

    public void SetIsUsed()
    {
        isUsed = true;        
    }

    public void UseBlockerTile()
    {
        isUsed = true;
        // Jump tiles show use through the SetImage pulse, which dims them at its end. Other types
        // dim through SetHover with the used flag.
        if (tileType == TILETYPE.JUMP)
        {
            SetImage();
        }
        else
        {
            SetHover(0, true);
        }
    }

    public void SetNumbers(int num)
    {
        // Only positive numbers are written. Zero or a negative value leaves whatever text the
        // mesh already has.
        if (num > 0)
        {
            txtNum.text = string.Format("{0}", num);
        }
    }

    public void SetPathCount(int num)
    {
        answer = num;
    }  

    public void FailFeedback()
    {
        // A new enumerator on each call makes the flash restart from its first cycle.
        coFail = coFailFeedback();
        StartCoroutine(coFail);
    }

    public void StopFailFeedback()
    {
        StopCoroutine(coFail);
        // Completing every tween with id "fail" ends any colour fade in progress. The colour is
        // then forced to brown so the text does not stay red.
        HOTween.Complete("fail");
        txtNum.color = brown;
    }

    public void PopTile()
    {
        // Moves the tile to depth -7, beyond every depth SetData assigns, before the falling pop
        // starts.
        Vector3 pt = myTransform.localPosition;
        pt.z = -7;
        myTransform.localPosition = pt;

        coPop = coPopTile();
        StartCoroutine(coPop);
    }

    public void UnDoInPlace(float time = 0.5f)
    {
        // Puts a popped tile back. The pop coroutine stops, running tweens on the transform
        // finish, and rotation is cleared. The tile then glides to its grid position from
        // GameData.CalcPos, at its SetData depth, over time seconds (0.5 by default).
        StopCoroutine(coPop);

        Vector3 targetPos = Vector3.zero;

        HOTween.Complete(myTransform);
        targetPos = GameData.CalcPos(x, y, fixPos.z, GameManager.BM.cellSizex, GameManager.BM.cellSizey);

        transform.localRotation = Quaternion.identity;
        HOTween.To(myTransform, time, "localPosition", targetPos);
        GetComponent<BoxCollider>().enabled = true;

        // Rail flags are cleared on the linked path tile when there is one, otherwise on this
        // tile.
        if (pathTile == null)
        {
            Reset();
        }
        else
        {
            pathTile.Reset();
        }
    }
    
    /// <summary>
    /// Hook that each subclass uses to set tileType and its own visuals. It runs inside SetData
    /// before the depth is chosen, so tileType must be set here.
    /// </summary>
    protected virtual void SetCustomData(int jumpType, int warpType) { }

    protected void SetTileType(TILETYPE tileType)
    {
        this.tileType = tileType;
    }
        
    /// <summary>
    /// Order matters here. myScale is captured before any tween changes the scale. SetCustomData
    /// must set tileType before the depth choice below reads it. SetCustomData receives the raw
    /// jump and warp ints, because the enum fields are assigned after it runs.
    /// </summary>
    public void SetData(int id, int x, int y, int num, int answer, int jumpType, int warpType) 
    {
        this.id = id;
        this.x = x;
        this.y = y;

        this.number = num;
        this.fixNum = num;

        this.answer = answer;

        myScale = rot.transform.localScale;

        SetCustomData(jumpType, warpType);
        SetNumbers(number);
        SetHover(number);

        // A value that matches no listed direction becomes NONE, and the warp mapping below does
        // the same.
        if (jumpType == (int)JUMPTYPE.RIGHT)
        {
            this.jumpType = JUMPTYPE.RIGHT;
        }
        else if (jumpType == (int)JUMPTYPE.LEFT)
        {
            this.jumpType = JUMPTYPE.LEFT;
        }
        else if (jumpType == (int)JUMPTYPE.UP)
        {
            this.jumpType = JUMPTYPE.UP;
        }
        else if (jumpType == (int)JUMPTYPE.DOWN)
        {
            this.jumpType = JUMPTYPE.DOWN;
        }
        else
        {
            this.jumpType = JUMPTYPE.NONE;
        }

        if (warpType == (int)WARPTYPE.BLUE)
        {
            this.warpType = WARPTYPE.BLUE;
        }
        else if (warpType == (int)WARPTYPE.ORANGE)
        {
            this.warpType = WARPTYPE.ORANGE;
        }
        else
        {
            this.warpType = WARPTYPE.NONE;
        }

        // Depth follows the tile type. A normal tile goes to minus its number, so number 3 gives z
        // -3, and normal numbers outside 0 to 4 keep the current z. Start and end tiles get -4,
        // and every other type gets -5.
        fixPos = myTransform.localPosition;
        
        if (tileType == TILETYPE.NORMAL)
        {
            if (number == 0)
            {
                fixPos.z = 0;
            }
            else if (number == 1)
            {
                fixPos.z = -1f;
            }
            else if (number == 2)
            {
                fixPos.z = -2f;
            }
            else if (number == 3)
            {
                fixPos.z = -3f;
            }
            else if (number == 4)
            {
                fixPos.z = -4f;
            }
        }
        else if (tileType == TILETYPE.START || tileType == TILETYPE.END)
        {
            fixPos.z = -4f;
        }
        else
        {
            fixPos.z = -5f;
        }
        transform.localPosition = fixPos;
    }

    public virtual void SetFlip(FLIPDIRECTION dir) { }
    public virtual void PlayFlip(bool isAnimation = true) { }
    protected virtual void SetHover(int number, bool isUsed = false) { }    
    public virtual void SetImage() { }
    public virtual void Reset() { }

    public void SetRailImage()
    {
        // Ice, jump and warp tiles keep their own back image and are skipped.
        if (tileType == TILETYPE.ICE || tileType == TILETYPE.JUMP || tileType == TILETYPE.WARP)
        {
            return;
        }

        backImage.transform.localScale = Vector3.one;

        // The chain tests the largest side sets first, so a tile with up, down and right matches
        // the three-side sprite before any two-side test. With no side set, the sprite is left
        // unchanged.
        if (tileType == TILETYPE.PATH)
        {
            if (pathUP && pathDOWN && pathRIGHT && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_11");
            }
            else if (pathUP && pathDOWN && pathRIGHT)
            {
                backImage.SetSprite("block_wood_line_13");
            }
            else if (pathUP && pathDOWN && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_15");
            }
            else if (pathUP && pathRIGHT && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_12");
            }
            else if (pathDOWN && pathRIGHT && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_14");
            }
            else if (pathUP && pathDOWN)
            {
                backImage.SetSprite("block_wood_line_05");
            }
            else if (pathRIGHT && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_06");
            }
            else if (pathDOWN && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_10");
            }
            else if (pathDOWN && pathRIGHT)
            {
                backImage.SetSprite("block_wood_line_09");
            }
            else if (pathUP && pathRIGHT)
            {
                backImage.SetSprite("block_wood_line_07");
            }
            else if (pathUP && pathLEFT)
            {
                backImage.SetSprite("block_wood_line_08");
            }
            else if (pathUP)
            {
                backImage.SetSprite("block_wood_line_01");
            }
            else if (pathDOWN)
            {
                backImage.SetSprite("block_wood_line_02");
            }
            else if (pathLEFT)
            {
                backImage.SetSprite("block_wood_line_04");
            }
            else if (pathRIGHT)
            {
                backImage.SetSprite("block_wood_line_03");
            }
        }
        else if (tileType == TILETYPE.START)
        {
            // Start and end tiles draw only one rail end: the first set side in the order up,
            // down, left, right picks the sprite.
            backImage.gameObject.SetActive(true);

            if (pathUP)
            {
                backImage.SetSprite("block_gray_line_01");
            }
            else if (pathDOWN)
            {
                backImage.SetSprite("block_gray_line_02");
            }
            else if (pathLEFT)
            {
                backImage.SetSprite("block_gray_line_04");
            }
            else if (pathRIGHT)
            {
                backImage.SetSprite("block_gray_line_03");
            }
        }
        else if (tileType == TILETYPE.END)
        {
            backImage.gameObject.SetActive(true);

            if (pathUP)
            {
                backImage.SetSprite("block_red_line_02");
            }
            else if (pathDOWN)
            {
                backImage.SetSprite("block_red_line_01");
            }
            else if (pathLEFT)
            {
                backImage.SetSprite("block_red_line_03");
            }
            else if (pathRIGHT)
            {
                backImage.SetSprite("block_red_line_04");
            }
        }
    }
    
    /// <summary>
    /// Direction strings are compared with JUMPTYPE names, so "UP", "DOWN", "LEFT" and "RIGHT" each
    /// set a side and anything else, including the NONE default, sets none. For example, inDir "UP"
    /// and outDir "RIGHT" set pathUP and pathRIGHT, and a path tile then draws block_wood_line_07.
    /// </summary>
    public virtual void SetPathDir(string inDir = "NONE", string outDir = "NONE")
    {
        if (outDir.Equals(JUMPTYPE.UP.ToString()))
        {
            pathUP = true;
        }
        else if (outDir.Equals(JUMPTYPE.DOWN.ToString()))
        {
            pathDOWN = true;
        }
        else if (outDir.Equals(JUMPTYPE.RIGHT.ToString()))
        {
            pathRIGHT = true;
        }
        else if (outDir.Equals(JUMPTYPE.LEFT.ToString()))
        {
            pathLEFT = true;
        }

        if (inDir.Equals(JUMPTYPE.DOWN.ToString()))
        {
            pathDOWN = true;
        }
        else if (inDir.Equals(JUMPTYPE.UP.ToString()))
        {
            pathUP = true;
        }
        else if (inDir.Equals(JUMPTYPE.LEFT.ToString()))
        {
            pathLEFT = true;
        }
        else if (inDir.Equals(JUMPTYPE.RIGHT.ToString()))
        {
            pathRIGHT = true;
        }
        
        SetRailImage();
    }

    /// <summary>
    /// rollPointCount rises on every call, even when nothing is shown. A path tile shows only the call whose
    /// count equals answer; start and ice tiles never show.
    /// </summary>
    public void ShowRollPoint()
    {
        rollPointCount++;

        if (tileType == TILETYPE.PATH)
        {
            if (answer != rollPointCount)
            {
                return;
            }
        }

        if (tileType == TILETYPE.START || tileType == TILETYPE.ICE)
        {
            return;
        }

        // Places the point at a random x within half a tile on either side, half a tile above the
        // tile, at depth -10.
        Vector3 pos = myTransform.localPosition;

        float tSize = GameManager.BM.tileSize * 0.5f;
        float offsetX = Random.Range(tSize * -1, tSize);
        pos.x += offsetX;
        pos.y += tSize;
        pos.z = -10;

        Vector3 scale;
        // Small tiles shrink the point: a tileSize of 0.4 gives a scale of 0.6, while a tileSize
        // of 0.5 or more uses full size.
        if (GameManager.BM.tileSize < 0.5f)
        {
            scale = Vector3.one * GameManager.BM.tileSize * 1.5f;
        }
        else
        {
            scale = Vector3.one;
        }

        // The point is taken from the pool and parented under the board's tile parent. Its scale
        // is set before ShowPoint, which copies that scale onto the text.
        RollPoint item = BMPool.GetItem<RollPoint>("rollPoint", GameManager.BM.tileParent.transform);
        item.transform.localPosition = pos;
        item.transform.localScale = scale;
        item.ShowPoint(rollPointCount);
    }

    void TileClickDown()
    {
        // The press shrinks the rotate child to 96% over 0.1 s. On completion it clears the busy
        // flag and, unless GameData.IsWayToTab returns true, plays the release at once.
        isTweenInProgress = true;

        seq = new Sequence(new SequenceParms().OnComplete(delegate
        {
            OnTweenComplete();

            if (!GameData.IsWayToTab())
            {
                TileClickUp();
            }
        }));

        seq.Append(HOTween.To(rot.transform, 0.1f, new TweenParms().Prop("localScale", myScale * 0.96f).Ease(EaseType.Linear)));

        seq.Play();
    }


    public void TileClickUp()
    {
        // The release finishes any sequence still in seq, then scales back over 0.1 s to the size
        // captured in SetData.
        if (seq != null)
        {
            seq.Complete();
        }
        
        isTweenInProgress = true;

        seq = new Sequence(new SequenceParms().OnComplete(OnTweenComplete));

        seq.Append(HOTween.To(rot.transform, 0.1f, new TweenParms().Prop("localScale", myScale).Ease(EaseType.Linear)));
        
        seq.Play();
    }

    void OnTweenComplete()
    {
        isTweenInProgress = false;
    }

    public void FindPathTile()
    {
        // Searches a copy of the board's path list for the tile with this id, links it and passes
        // it this tile's answer. Without a match, pathTile keeps its previous value.
        List<ITile> list = new List<ITile>(GameManager.BM.GetPathTileList);
        for(int i=0; i<list.Count; i++)
        {
            if (list[i].GetId == id)
            {
                pathTile = list[i];
                pathTile.SetPathCount(answer);
                break;
            }
        }
    }

    IEnumerator coFailFeedback()
    {
        // Runs three red-then-brown cycles, each colour tweened over 0.2 s and held for 0.25 s, so
        // the flash lasts 1.5 s. Every tween carries id "fail" so StopFailFeedback can finish
        // them.
        int i=0;

        while (i < 3)
        {
            TweenParms tp = new TweenParms().Id("fail").Prop("color", red);
            HOTween.To(txtNum, 0.2f, tp);
            yield return new WaitForSeconds(0.25f);

            tp = new TweenParms().Id("fail").Prop("color", brown);
            HOTween.To(txtNum, 0.2f, tp);
            yield return new WaitForSeconds(0.25f);

            i++;
        }
    }

    IEnumerator coPopTile()
    {
        // Throws the tile. pow is random in -1 to 1 and sets the sideways speed, upward speed and
        // spin. For pow 0.5, the tile starts at (3.75, 15) units per second, spinning at 900
        // degrees per second.
        Vector3 vel = Vector3.zero;
        float angle = 0f;

        float pow = (Random.value - 0.5f) * 2;
        float time = 1f - Mathf.Min(2f, 1f);
        pow += (pow * time);

        angle = (360f * pow) + Mathf.Sign(pow) * 720f;

        vel.x = pow * 7.5f;
        vel.y = (pow + 1) * 10;

        // Each frame, gravity removes 50 units per second of upward speed per second, and the spin
        // eases toward zero by 180 degrees per second. The loop ends once local y falls to -15 or
        // below.
        while (myTransform.localPosition.y > -15.0f)
        {
            myTransform.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
            myTransform.localPosition += vel * Time.deltaTime;

            vel.y -= 50f * Time.deltaTime;

            if (angle > 0f)
            {
                angle -= FLIP_LIMIT_DEGREE * Time.deltaTime;
            }
            else if (angle < 0)
            {
                angle += FLIP_LIMIT_DEGREE * Time.deltaTime;
            }

            yield return null;
        }
    }
}
