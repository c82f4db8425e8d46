/*
 * Drives one ball piece on a tile board. It picks its sprite from a saved preference, tweens
 * single moves forward and back for undo, and replays the whole recorded path as a timed clear
 * animation. Move methods read board state through GameManager.BM and report completion through
 * the caller's callback, with isMoving true in the meantime. AddBallPaths must fill pathPos and
 * pathTile before PlayClearAnimation runs. That method builds one HOTween sequence; warp
 * coroutines pause and resume it on a wall-clock estimate, and a polling coroutine updates tiles
 * as the ball passes them.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using UnityEngine;
using System.Linq;

/// <summary>
/// Needs shadow, dust and warpOut assigned and a tk2dSprite on the same object, because Awake and
/// SetBallSprite use them without null checks.
/// </summary>
public class Ball : MonoBehaviour
{
    /// <summary>
    /// pathPos and pathTile are index-aligned and hold the undo history in the reverse of
    /// GetStackUndo's enumeration order. PlayClearAnimation and both tile coroutines walk them by
    /// the same index.
    /// </summary>
    private List<Vector3> pathPos = new List<Vector3>();
    private List<ITile> pathTile = new List<ITile>();
    private PathData pathData = new PathData();

    /// <summary>
    /// After SetPos, x and y equal startx and starty, and nothing in this class changes them
    /// afterwards.
    /// </summary>
    private int x, y, startx, starty;
    /// <summary>
    /// isMoving is set when a move tween starts and cleared only after the caller's callback has
    /// run, so the callback still sees IsMoving as true.
    /// </summary>
    private	bool	isMoving;
    /// <summary>
    /// isDone is false only while a CantMove bump plays, so a second bump cannot start on top of
    /// the first.
    /// </summary>
    private bool isDone = true;
    /// <summary>
    /// ballType decides in StartRollingBall whether the ball spins.
    /// </summary>
    private BALLTYPE ballType;

    public tk2dSprite shadow;
    public Transform myTransform { get; set; }

    public ParticleSystem dust;
    public ParticleSystem warpOut;

    private List<BoardManager.UnDoInfo> pathInfo;

    /// <summary>
    /// sq is the clear-replay sequence, which ClearAnimationWarp pauses and resumes. coWarp holds
    /// the most recent warp coroutine and gates StopCoWarp.
    /// </summary>
    private Sequence sq;
    private IEnumerator coWarp;
    /// <summary>
    /// tweener is the rotation tween that RollingBall kills before starting a new one.
    /// </summary>
    private Tweener tweener;

    public PathData GetPathData
    {
        get { return pathData; }
    }

    public bool IsMoving
    {
        get { return isMoving; }
    }

    public int GetX
    {
        get { return x; }
    }

    public int GetY
    {
        get { return y;}
    }

    public int StartX
    {
        get { return startx; }
    }

    public int StartY
    {
        get { return starty; }
    }

    /// <summary>
    /// Caches transform before any other method uses myTransform, and stops warpOut so the effect
    /// stays idle until a warp plays it.
    /// </summary>
    void Awake()
    {
        StopWarpOut();

        myTransform = transform;

        SetBallSprite();
    }

    /// <summary>
    /// Sets both the current cell and the start cell; StartX and StartY read the start copy.
    /// </summary>
    public void SetPos(int x, int y)
    {
        this.x = x;
        this.y = y;
        startx = x;
        starty = y;
    }

    /// <summary>
    /// Reads the saved BALLTYPE value, defaulting to -1. Values 1 to 5 select wooden, iron, bronze,
    /// silver or golden; anything else, including a missing key, gives the normal ball. Silver and
    /// golden reuse the normal shadow.
    /// </summary>
    public void SetBallSprite()
    {
        var ballType = PlayerPrefs.GetInt("BALLTYPE", -1);
        var ball = GetComponent<tk2dSprite>();
        if (ballType == 1)
        {
            this.ballType = BALLTYPE.WOODEN;
            ball.SetSprite("ball_wooden");
            shadow.SetSprite("ball_wooden_shadow");
        }
        else if (ballType == 2)
        {
            this.ballType = BALLTYPE.IRON;
            ball.SetSprite("ball_iron");
            shadow.SetSprite("ball_iron_shadow");
        }
        else if (ballType == 3)
        {
            this.ballType = BALLTYPE.BRONZE;
            ball.SetSprite("ball_bronze");
            shadow.SetSprite("ball_bronze_shadow");
        }
        else if (ballType == 4)
        {
            this.ballType = BALLTYPE.SILVER;
            ball.SetSprite("ball_silver");
            shadow.SetSprite("ball_normal_shadow");
        }
        else if (ballType == 5)
        {
            this.ballType = BALLTYPE.GOLDEN;
            ball.SetSprite("ball_golden");
            shadow.SetSprite("ball_normal_shadow");            
        }
        else
        {
            this.ballType = BALLTYPE.NORMAL;
            ball.SetSprite("ball_normal");
            shadow.SetSprite("ball_normal_shadow");
        }
    }

    /// <summary>
    /// Places the ball at once, with z forced to -7, the depth used for every single move.
    /// </summary>
    public void SetInitPos(Vector3 _initPos)
    {
        _initPos.z = -7;
        myTransform.localPosition = _initPos;
    }

    /// <summary>
    /// Only peeks the input queue and leaves dequeuing to the board. The animation is chosen from
    /// the board's previous and current tiles, not from nextTile's type.
    /// </summary>
    public void StartMove(TweenDelegate.TweenCallback callBack)
    {
        isMoving = true;
        var nextTile = GameManager.BM.GetInputQueue.Peek();
        Vector3 targetPos = nextTile.myTransform.localPosition;
        Vector3 startScale = transform.localScale;
        float jumpTime = 0f;
        targetPos.z = -7f;

        // warp
        if (GameManager.BM.PreTile.GetWarpType != WARPTYPE.NONE && GameManager.BM.CurrentTile.GetWarpType != WARPTYPE.NONE)
        {
            // Both tiles must be warps for the swirl. jumpTime stays unused here, because
            // AnimationWarp times itself and calls callBack from its own sequence.
            jumpTime = 0f;
            StopDust();
            StartCoroutine(AnimationWarp(targetPos, callBack));
        }
        // jump
        else if (GameManager.BM.PreTile.GetTileType == TILETYPE.JUMP)
        {
            // Scale doubles and returns over 0.35 + 0.35 = 0.7 s, while the position tween below
            // takes 0.15 + 0.2 + 0.275 = 0.625 s. callBack therefore fires about 0.075 s before
            // the ball is back to normal size.
            Sequence scaleSeq = new Sequence();
            scaleSeq.Append(HOTween.To(myTransform, 0.35f, new TweenParms().Prop("localScale", startScale * 2f)));
            scaleSeq.Append(HOTween.To(myTransform, 0.35f, new TweenParms().Prop("localScale", startScale)));

            jumpTime = 0.15f + 0.2f + 0.275f;
            HOTween.To(myTransform, jumpTime,
                new TweenParms().Prop("localPosition", targetPos, false).Ease(EaseType.Linear).OnComplete(()=>
                {
                    callBack();
                    isMoving = false;
                }));

            scaleSeq.Play();
            BMSoundHelper.Play("play_jump", false);
        }
        // else tile
        else
        {
            // A plain step is a linear 0.25 s slide, so the ball moves at one tile per 0.25 s.
            jumpTime = 0.25f;

            HOTween.To(myTransform, jumpTime,
                new TweenParms().Prop("localPosition", targetPos, false).Ease(EaseType.Linear).OnComplete(()=>
                {
                    callBack();
                    isMoving = false;
                }));
        }
    }

    /// <summary>
    /// Undo step: the target comes from the recorded UnDoInfo. A warp tile gives a zero-length
    /// tween, so the ball appears there at once with dust off; any other tile gives a 0.1 s slide
    /// with dust on.
    /// </summary>
    public void StartMove(TweenDelegate.TweenCallback callBack, BoardManager.UnDoInfo info)
    {
        float jumpTime = 0f;
        isMoving = true;
        var nextTile = info.unDoTile;
        Vector3 targetPos = info.unDoPos;
        targetPos.z = -7f;

        // warp
        if (nextTile.GetTileType == TILETYPE.WARP)
        {
            StopDust();
            jumpTime = 0f;
        }
        else
        {
            PlayDust();
            jumpTime = 0.1f;
        }

        HOTween.To(myTransform, jumpTime,
            new TweenParms().Prop("localPosition", targetPos, false).Ease(EaseType.Linear).OnComplete(()=>
                {
                    callBack();
                    isMoving = false;
                }));
    }

    /// <summary>
    /// Snaps instantly, with no callback, and leaves isMoving untouched.
    /// </summary>
    public void ResetPosForHint(Vector3 _position)
    {
        _position.z = -7f;
        myTransform.localPosition = _position;
    }

    /// <summary>
    /// pathPos and pathTile are appended to and never cleared here, so each call adds the whole
    /// history again.
    /// </summary>
    public void AddBallPaths()
    {
        pathInfo = new List<BoardManager.UnDoInfo>();
        pathInfo = GameManager.BM.GetStackUndo.ToList();
        pathInfo.Reverse();
        for (int i = 0; i < pathInfo.Count; i++)
        {
            pathPos.Add(pathInfo[i].unDoPos);
            pathTile.Add(pathInfo[i].unDoTile);
        }
    }

    /// <summary>
    /// Needs pathPos to be non-empty, since it reads pathPos[0]. It walks the path once, grouping
    /// plain tiles into runs that become curved path tweens, and closes a run at each warp, jump or
    /// ice tile. delayTime tracks absolute sequence times for the jump scale tweens. warpDelayTime
    /// estimates the wall-clock time from the start to each warp, for ClearAnimationWarp.
    /// </summary>
    public void PlayClearAnimation(TweenDelegate.TweenCallback callBack)
    {
        List<Vector3> _tmpPos = new List<Vector3>();
        ITile cand = null;
        Vector3 targetPos = new Vector3();
        Vector3 startScale = transform.localScale;

        // runPointCount counts the points in the current run; each point adds 0.25 s. For example,
        // three plain tiles then a warp gives 4 points, so that segment lasts 1.0 s.
        int doJumpCount = 0;
        int runPointCount = 0;
        int delaywarpCount = 0;
        float jumpTime = 0f;
        float delayTime = 0;
        float warpDelayTime = 0;
        bool isjump = false;
        bool isWarp = false;
        bool isIce = false;

        myTransform.localPosition = pathPos[0];

        // callBack runs when the whole sequence completes, so time spent paused in warps delays
        // it.
        sq = new Sequence(
            new SequenceParms()
                .Id("clear")
                .OnStart(()=>
                {
                    BMSoundHelper.Play("clear_ballRoll", true);
                }).OnComplete(callBack));

        // This 0.15 s lead-in is not added to delayTime or warpDelayTime.
        sq.AppendInterval(0.15f);

        for (int i = 0; i < pathPos.Count; i++)
        {
            targetPos = pathPos[i];
            // Replay points use z -8 rather than the -7 used by single moves.
            targetPos.z = -8f;
            // jump end tile
            if (isjump == true)
            {
                // The point after a jump tile is the landing. It gets a 0.8 s curved tween plus
                // 0.4 s scale-up and scale-down tweens inserted at delayTime. The landing stays in
                // _tmpPos as the first point of the next run.
                float jumpTotalTime = 0.8f;
                doJumpCount++;
                _tmpPos.Add(targetPos);

                // Example: if the run ending at the first jump tile had 3 points, jumpTime is
                // 0.75. delayTime becomes 0.75, so the scale tweens start at 0.75 s and 1.15 s.
                // Each later jump also adds its own run time plus 0.8 s.
                delayTime += jumpTime;
                warpDelayTime += jumpTotalTime;
                if (doJumpCount >1)
                {
                    delayTime += jumpTotalTime;
                }

                sq.Append(HOTween.To(myTransform, jumpTotalTime, new TweenParms().Prop("localPosition",
                    new PlugVector3Path(_tmpPos.ToArray(), PathType.Curved)).Ease(EaseType.Linear)));
                sq.Insert(delayTime, HOTween.To(myTransform, 0.4f, new TweenParms().Prop("localScale", startScale * 2).Ease(EaseType.Linear)));
                sq.Insert(delayTime + 0.4f, HOTween.To(myTransform, 0.4f, new TweenParms().Prop("localScale", startScale).Ease(EaseType.Linear)));

                isjump = false;
            }
            else
            {
                // The point after an ice tile slides there in 0.2 s. This branch does not exclude
                // the checks below, so the same point is then also handled as a warp, jump, ice or
                // plain tile.
                if (isIce == true)
                {
                    _tmpPos.Add(targetPos);
                    jumpTime = 0.2f;
                    delayTime += 0.2f;
                    warpDelayTime += 0.2f;

                    sq.Append(HOTween.To(myTransform, jumpTime,
                        new TweenParms().Prop("localPosition",
                            new PlugVector3Path(_tmpPos.ToArray(), PathType.Curved)).Ease(EaseType.Linear)));
                    isIce = false;
                }

                // la tele porta
                if (isWarp == true)  
                {
                    // The point after a warp entry is the exit. It starts the next run and is
                    // never checked for its own tile type. Its coroutine delay grows by the last
                    // run's time. For each warp after the first it also grows by 0.92 s, which
                    // roughly covers the 0.7 s shrink plus the 0.2 s wait during which an earlier
                    // warp held sq paused.
                    _tmpPos.Add(targetPos);
                    delaywarpCount++;
                    warpDelayTime += jumpTime;

                    if (delaywarpCount > 1)
                    {
                        warpDelayTime += 0.92f;
                    }

                    // coWarp keeps only the newest coroutine; earlier warp coroutines keep
                    // running.
                    coWarp = ClearAnimationWarp(targetPos, warpDelayTime);
                    StartCoroutine(coWarp);
                    isWarp = false;
                }
                else if (isWarp == false && pathTile[i].GetTileType == TILETYPE.WARP)
                {
                    // Warp entry: the run up to and including this tile is flushed. sq reaches the
                    // exit only through the zero-length snap at the start of the next run.
                    // ClearAnimationWarp pauses sq after its delay, swirls, and places the ball at
                    // the exit itself.
                    _tmpPos.Add(targetPos);
                    runPointCount++;
                    jumpTime = runPointCount * 0.25f;

                    delayTime += jumpTime;

                    if (_tmpPos.Count > 0)
                    {
                        // Each flushed run begins with a zero-length snap to its first point, so
                        // the curved path starts exactly there. A run with a single point is only
                        // that snap.
                        sq.Append(HOTween.To(myTransform, 0, "localPosition", _tmpPos[0]));
                        if (_tmpPos.Count > 1)
                        {
                            sq.Append(HOTween.To(myTransform, jumpTime,
                                new TweenParms().Prop("localPosition",
                                    new PlugVector3Path(_tmpPos.ToArray(), PathType.Curved)).Ease(EaseType.Linear)));
                        }
                    }

                    // daywarp count  0
                    isWarp = true;
                    runPointCount = 0;
                    _tmpPos.Clear();
                }
                // stop la nhảy
                else if (pathTile[i].GetTileType == TILETYPE.JUMP)
                {
                    // Jump take-off: the run is flushed and its time added only to warpDelayTime.
                    // delayTime receives it when the landing point is handled.
                    _tmpPos.Add(targetPos);
                    runPointCount++;
                    jumpTime = runPointCount * 0.25f;

                    warpDelayTime += jumpTime;

                    sq.Append(HOTween.To(myTransform, 0, "localPosition", _tmpPos[0]));
                    if (_tmpPos.Count > 1)
                    {
                        sq.Append(HOTween.To(myTransform, jumpTime,
                            new TweenParms().Prop("localPosition",
                                new PlugVector3Path(_tmpPos.ToArray(), PathType.Curved)).Ease(EaseType.Linear)));
                    }
                    isjump = true;
                    runPointCount = 0;
                    _tmpPos.Clear();
                }
                else if (pathTile[i].GetTileType == TILETYPE.ICE)
                {
                    // An ice tile closes the run the same way, and the next point gets the 0.2 s
                    // slide above.
                    _tmpPos.Add(targetPos);
                    runPointCount++;
                    jumpTime = runPointCount * 0.25f ;

                    delayTime += jumpTime;
                    warpDelayTime += jumpTime;

                    sq.Append(HOTween.To(myTransform, 0, "localPosition", _tmpPos[0]));
                    if (_tmpPos.Count > 1)
                    {
                        sq.Append(HOTween.To(myTransform, jumpTime,
                            new TweenParms().Prop("localPosition",
                                new PlugVector3Path(_tmpPos.ToArray(), PathType.Curved)).Ease(EaseType.Linear)));
                    }
                    isIce = true;
                    runPointCount = 0;
                    _tmpPos.Clear();
                }
                // move thường
                else
                {                
                    // A plain tile only extends the current run.
                    _tmpPos.Add(targetPos);
                    runPointCount++;
                }
            }
        }

        // Flushes the last run, along the same absolute points as the earlier segments.
        jumpTime = runPointCount * 0.25f;
        if (_tmpPos.Count > 0)
        {
            sq.Append(HOTween.To(myTransform, 0, "localPosition", _tmpPos[0]));
            if (_tmpPos.Count > 1)
            {
                sq.Append(HOTween.To(myTransform, jumpTime,
                    new TweenParms().Prop("localPosition",
                        new PlugVector3Path(_tmpPos.ToArray(), false, PathType.Curved), false).Ease(EaseType.Linear)));
            }
        }

        sq.Play();
        PlayDust();
        // Turns on HOTween's global path gizmo drawing, so the curved paths show in the editor
        // Scene view.
        HOTween.showPathGizmos = true;

        // On an already cleared level the passed tiles are only updated; otherwise each passed
        // tile also shows its roll point.
        if (GameData.IsClearedLevel())
        {
            StartCoroutine(coShowTileAni());
        }
        else
        {
            StartCoroutine(coShowRollPoint());
        }
    }

    /// <summary>
    /// Runs on wall-clock time beside sq. It waits _delay plus 0.117 s, pauses sq, shrinks and
    /// swirls, moves the ball to the exit, and resumes sq 0.2 s later. Dust comes back on after a
    /// further 0.2 s. If the coroutine is stopped between the pause and the resume, sq stays
    /// paused.
    /// </summary>
    IEnumerator ClearAnimationWarp(Vector3 targetPos, float _delay)
    {
        float waitTime = _delay + 0.117f;
        yield return new WaitForSeconds(waitTime);
        StopDust();
        sq.Pause();

        Vector3 centerPos = myTransform.localPosition;
        Vector3 myScale = myTransform.localScale;
        centerPos.y -= 0.1f;
        float angle = 0;
        float r = 0.05f;

        // The roll sound stops for the warp. The tile coroutines restart it at the next reached
        // point that has a path tile.
        BMSoundHelper.Stop("clear_ballRoll");
        BMSoundHelper.Play("play_warp", false);
        HOTween.To(myTransform, 0.7f, new TweenParms().Prop("localScale", Vector3.zero));

        // Each frame the centre moves a 0.05-unit step and turns 0.5 rad, tracing a circle of
        // radius about 0.05 / (2·sin 0.25) ≈ 0.1. Because it starts 0.1 below the original point,
        // that circle is centred near the original point. The loop ends when the 0.7 s scale tween
        // reaches zero, so the number of turns depends on frame rate.
        while (myTransform.localScale.x > 0f)
        {
            float dx = r * Mathf.Cos(angle);
            float dy = r * Mathf.Sin(angle);

            angle += 0.5f;
            centerPos.x += dx;
            centerPos.y += dy;
            myTransform.localPosition = centerPos;

            yield return null;
        }

        Sequence seq = new Sequence();
        // A zero-length, non-relative tween snaps the ball to the exit. It then pops to 1.3 times
        // and back, 0.2 s in all, to the scale saved before the shrink.
        seq.Append(HOTween.To(myTransform, 0f, new TweenParms().Prop("localPosition", targetPos, false)));
        seq.Append(HOTween.To(myTransform, 0.1f, new TweenParms().Prop("localScale", myScale * 1.3f)));
        seq.Append(HOTween.To(myTransform, 0.1f, new TweenParms().Prop("localScale", myScale)));
        seq.Play();
        warpOut.Play();

        yield return new WaitForSeconds(0.2f);
        sq.Play();

        yield return new WaitForSeconds(0.2f);
        PlayDust();
    }

    /// <summary>
    /// Gameplay warp. Its completion sequence runs callBack, clears isMoving, re-enables dust and
    /// stops warpOut.
    /// </summary>
    IEnumerator AnimationWarp(Vector3 targetPos, TweenDelegate.TweenCallback callBack)
    {
        Vector3 centerPos = myTransform.localPosition;
        Vector3 myScale = myTransform.localScale;
        centerPos.y -= 0.1f;
        float angle = 0;
        float r = 0.05f;
                
        BMSoundHelper.Play("play_warp", false);
        HOTween.To(myTransform, 0.7f, new TweenParms().Prop("localScale", Vector3.zero));

        // Same per-frame swirl as in ClearAnimationWarp.
        while (myTransform.localScale.x > 0f)
        {
            float dx = r * Mathf.Cos(angle);
            float dy = r * Mathf.Sin(angle);

            angle += 0.5f;
            centerPos.x += dx;
            centerPos.y += dy;
            myTransform.localPosition = centerPos;

            yield return null;
        }
        // AFTER
        Sequence seq = new Sequence(
            new SequenceParms()
            .OnComplete(delegate
            {
                callBack();
                isMoving = false;
                PlayDust();
                StopWarpOut();
            }));

        seq.Append(HOTween.To(myTransform, 0f, new TweenParms().Prop("localPosition", targetPos, false)));
        seq.Append(HOTween.To(myTransform, 0.1f, new TweenParms().Prop("localScale", myScale * 1.3f)));
        seq.Append(HOTween.To(myTransform, 0.1f, new TweenParms().Prop("localScale", myScale)));
        seq.Play();
        warpOut.Play();
    }

    /// <summary>
    /// Polls once per frame until every path point has been reached. The ball counts as on point i
    /// when its x and y are within 0.5 of it; z is ignored. At most one point advances per frame,
    /// and points are taken strictly in order, so if the ball never comes near point i the
    /// coroutine keeps waiting there.
    /// </summary>
    IEnumerator coShowTileAni()
    {
        int i = 0;
        bool isJump = false;
        while (i < pathPos.Count)
        {
            if (myTransform.localPosition.x >= pathPos[i].x - 0.5f)
            {
                if (myTransform.localPosition.x <= pathPos[i].x + 0.5f)
                {
                    if (myTransform.localPosition.y >= pathPos[i].y - 0.5f)
                    {
                        if (myTransform.localPosition.y <= pathPos[i].y + 0.5f)
                        {
                            // A tile with no path tile reacts on its own. A jump stops the roll
                            // sound, plays the jump sound, changes its image, uses its blocker and
                            // marks isJump; a warp uses its blocker and turns dust off. Tiles with
                            // a path tile restart a silent roll sound and, on the first landing
                            // tile after a jump, play the landing animation.
                            var pt = pathTile[i].GetPathTile;
                            if (pt == null)
                            {
                                if (pathTile[i].GetTileType == TILETYPE.JUMP)
                                {
                                    BMSoundHelper.Stop("clear_ballRoll");
                                    BMSoundHelper.Play("play_jump", false);
                                    isJump = true;
                                    pathTile[i].SetImage();
                                    pathTile[i].UseBlockerTile();
                                }
                                else if (pathTile[i].GetTileType == TILETYPE.WARP)
                                {
                                    pathTile[i].UseBlockerTile();
                                    StopDust();
                                }
                            }
                            else
                            {
                                if (!BMSoundHelper.IsPlaying("clear_ballRoll"))
                                {
                                    BMSoundHelper.Play("clear_ballRoll", false);
                                }

                                if (isJump && pt.IsLandingTile)
                                {
                                    pt.PlayLandingAni();
                                    isJump = false;
                                }
                            }
                            i++;
                            dust.Play();
                        }
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Same polling and jump, warp and sound handling as coShowTileAni. In addition, every reached
    /// point shows a roll point, on its path tile when there is one and otherwise on the tile
    /// itself.
    /// </summary>
    IEnumerator coShowRollPoint()
    {
        int i = 0;
        bool isJump = false;
        while (i < pathPos.Count)
        {
            if (myTransform.localPosition.x >= pathPos[i].x - 0.5f)
            {
                if (myTransform.localPosition.x <= pathPos[i].x + 0.5f)
                {
                    if (myTransform.localPosition.y >= pathPos[i].y - 0.5f)
                    {
                        if (myTransform.localPosition.y <= pathPos[i].y + 0.5f)
                        {
                            var pt = pathTile[i].GetPathTile;
                            if (pt == null)
                            {
                                if (pathTile[i].GetTileType == TILETYPE.JUMP)
                                {
                                    BMSoundHelper.Stop("clear_ballRoll");
                                    BMSoundHelper.Play("play_jump", false);
                                    isJump = true;
                                    pathTile[i].SetImage();
                                    pathTile[i].ShowRollPoint();
                                    pathTile[i].UseBlockerTile();
                                }
                                else if (pathTile[i].GetTileType == TILETYPE.WARP)
                                {
                                    pathTile[i].ShowRollPoint();
                                    pathTile[i].UseBlockerTile();
                                    StopDust();
                                }
                                else
                                {
                                    pathTile[i].ShowRollPoint();
                                }
                            }
                            else
                            {
                                pt.ShowRollPoint();

                                if (isJump && pt.IsLandingTile)
                                {
                                    pt.PlayLandingAni();
                                    isJump = false;
                                }

                                if (!BMSoundHelper.IsPlaying("clear_ballRoll"))
                                {
                                    BMSoundHelper.Play("clear_ballRoll", false);
                                }
                            }
                            i++;
                            dust.Play();
                            
                        }
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Bump feedback for a refused move. It is skipped while a move runs, while a bump plays, or
    /// once the board has moved.
    /// </summary>
    public void CantMove(Vector3 _target)
    {
        if (isMoving) return;
        if (!isDone) return;
        if (GameManager.BM.HasMoved) return;

        // The ball returns to its position at call time, so it must be at rest when this is
        // called.
        Vector3 ballMiddle = myTransform.localPosition;
        Vector3 ballTween = ballMiddle;
        float extraX = ballMiddle.x - _target.x;
        float extraY = ballMiddle.y - _target.y;
        float moveSpeed = 0.2f;

        // The ball nudges 0.2 units toward _target along the axis with the larger gap, then comes
        // back, 0.1 s each way. Example: ball at (0,0) and target (1,0.3) give extraX = -1, so x
        // goes to 0.2 and back. Equal gaps give no offset but still hold isDone false for 0.2 s.
        if (Mathf.Abs(extraX) > Mathf.Abs(extraY))
        {
            if (extraX > 0)
            {
                ballTween.x -= moveSpeed;
            }
            else if (extraX < 0)
            {
                ballTween.x += moveSpeed;
            }
        }
        else if(Mathf.Abs(extraX) < Mathf.Abs(extraY))
        {
            if (extraY > 0)
            {
                ballTween.y -= moveSpeed;
            }
            else if (extraY < 0)
            {
                ballTween.y += moveSpeed;
            }
        }

        isDone = false;
        Sequence bumpSeq = new Sequence(
            new SequenceParms()
            .OnComplete(delegate 
            {
                isDone = true;
            }));

        bumpSeq.Append(HOTween.To(myTransform, 0.1f, new TweenParms().Prop("localPosition", ballTween)));
        bumpSeq.Append(HOTween.To(myTransform, 0.1f, new TweenParms().Prop("localPosition", ballMiddle)));
        bumpSeq.Play();
    }

    /// <summary>
    /// Dust is switched by activating or deactivating its object, while the tile coroutines fire
    /// per-point bursts with dust.Play.
    /// </summary>
    public void StopDust()
    {
        dust.gameObject.SetActive(false);
    }

    public void StopWarpOut()
    {
        warpOut.Stop();
    }

    public void PlayDust()
    {
        dust.gameObject.SetActive(true);
    }

    /// <summary>
    /// Acts only once a warp coroutine has started. coWarp is never reset, so from then on this
    /// stops every coroutine on the ball, including the tile coroutines and RollingBall.
    /// </summary>
    public void StopCoWarp()
    {
        if (coWarp == null)
            return;

        StopAllCoroutines();
    }

    IEnumerator coPlayDust()
    {
        yield return new WaitForSeconds(0.5f);
        dust.Play();
    }

    /// <summary>
    /// Resets rotation to identity; only wooden, iron and bronze balls go on to spin.
    /// </summary>
    public void StartRollingBall()
    {
        myTransform.rotation = Quaternion.Euler(0, 0, 0);
        if (ballType == BALLTYPE.NORMAL || ballType == BALLTYPE.SILVER || ballType == BALLTYPE.GOLDEN)  return;
        StartCoroutine(RollingBall());
    }

    /// <summary>
    /// Kills any live rotation tween first, so two rotation tweens never run at once. It then spins
    /// -360° on z over 1 s; Beyond360 makes that a full turn instead of no change. After 1 s it
    /// eases to a 30° z angle over 0.5 s.
    /// </summary>
    IEnumerator RollingBall()
    {
        // kill
        if (tweener != null && !tweener.destroyed)
        {
            tweener.Kill();
            tweener = null;
        }
        TweenParms tp = new TweenParms()
            .Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, -360f), EaseType.EaseOutCirc, false).Beyond360());
        tweener = HOTween.To(transform, 1, tp);

        yield return new WaitForSeconds(1f);

        tweener.Kill();

        tp = new TweenParms()
            .Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, 30f), EaseType.EaseOutSine, false).Beyond360());
        tweener = HOTween.To(transform, 0.5f, tp);
    }
}
