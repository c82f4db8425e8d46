/*
 * Runs a looping, scripted demonstration of one board mechanic inside a popup, then lets the
 * player continue once the demo has played through once. OnEnterPopup picks a tutorial record from
 * the pack and level indices and marks it as seen. Init clears the board and takes a pointing hand
 * from the pool. StartTutorial builds the tiles and their path overlays, then starts one of four
 * coroutines. Each coroutine repeats a fixed script without end: it places the hand, waits, tweens
 * the ball with StartMove, changes tile states, and then restores the tiles for the next pass,
 * addressing tiles by their position in the lists that CreateTile and CreatePathTile fill.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using PriveLio;

public class TutorialSlidePopupHandler  : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam = null;
	[SerializeField]
	private GameObject curtain = null; // 막

	public GameObject BG;
    public GameObject board;
	public GameObject ball;

	public tk2dTextMesh message;

    public GameObject playBtn;

    public Transform middle;

	private GameObject goHand = null; // 프리팹으로 생성

	public GameObject backBoard;

	public GameObject[] tilePrefabs; // 타일 프리팹

	/// <summary>
	/// Read only by PlayClearAnimation, which uses these tiles' positions, in list order, as the
	/// waypoints of the ball's path.
	/// </summary>
	private List<ITile> tutorialTile = new List<ITile>(); // 튜토리얼 타일
	/// <summary>
	/// Filled by CreateTile in the order of tutorial.pieces, with empty cells skipped; the
	/// coroutines address tiles by these indices, so the order matters.
	/// </summary>
	private List<ITile> tiles = new List<ITile>(); // 모든 타일
	/// <summary>
	/// Holds one overlay for each plain tile whose number is at most 1, kept in the same relative
	/// order as tiles.
	/// </summary>
	private List<ITile> pathTiles = new List<ITile>(); // 패스 타일

	private Data.Tutorial tutorial;

	private int levelIndex;
    private int packIndex;

	/// <summary>
	/// Raised by CallbackPlayClearAnimation each time a ball tween finishes; CheckAnimation reports
	/// true once it reaches 1.
	/// </summary>
	private int Count;

	private GameObject buttonBg;
	private tk2dSprite bg;

	private GameObject buttonTxt;
	private tk2dTextMesh text;

	private Sequence seq;

    /// <summary>
    /// The Hand component of goHand, looked up again on every Init.
    /// </summary>
    private Hand hand;

    public void DoDataExchange () {}

    /// <summary>
    /// Expects param to be an object[] holding the level index at 0 and the pack index at 1, both
    /// as boxed ints.
    /// </summary>
    public void OnEnterPopup( object param )
    {
        PriveLio.Diagnostics.Debugger.Assert(null != param, "TutorialSlidePopup : OnEnterPopup Param is null");
        BMSoundHelper.Play("common_click");

        Init();

        object[] arParam = param as object[];

        levelIndex = (int)arParam[0];
        packIndex = (int)arParam[1];

        // Only four pack/level pairs map to a tutorial record: (0,0), (2,3), (5,6) and (8,0)
        // select entries 0 to 3 in that order.
        if((packIndex == 0) && (levelIndex == 0))
        {
            tutorial = DataContainer<Data.Root>.Data.tutorial[0];
        }
        else if((packIndex == 2) && (levelIndex == 3))
        {
            tutorial = DataContainer<Data.Root>.Data.tutorial[1];
        }
        else if((packIndex == 5) && (levelIndex == 6))
        {
            tutorial = DataContainer<Data.Root>.Data.tutorial[2];
        }
        else if((packIndex == 8) && (levelIndex == 0))
        {
            tutorial = DataContainer<Data.Root>.Data.tutorial[3];
        }

        // The key is a plain concatenation, so pack 2 level 3 stores "TUTORIAL23" = 1; it is
        // written before the demo starts, so the tutorial counts as seen even if the popup is
        // closed at once.
        PlayerPrefs.SetInt("TUTORIAL" + packIndex + levelIndex, 1);
        PlayerPrefs.Save();

        // The demo coroutine is chosen by the record's id, not by the entry index used above.
        StartTutorial(tutorial.id);
    }

    public void OnLeavePopup() 
    {
		BMPool.Abandon(goHand);
		// The path tiles came from the pool too, so they go back with the hand.
		foreach (ITile pathTile in pathTiles) BMPool.Abandon(pathTile.gameObject);
	}

	// 초기화
	private void Init()
	{
		if(tiles != null)
		{
			// 기존 타일들 삭제
			for(int i = 0 ; i < board.transform.childCount ; ++i)
			{
				// Destroy takes effect at the end of the frame, so childCount stays the same
				// during the loop and every child is visited.
				Destroy(board.transform.GetChild(i).gameObject);
			}
		}

		// A hand is taken from the pool on every entry, and OnLeavePopup returns it.
		goHand = BMPool.GetItem("Hand2", middle);
		goHand.transform.parent = middle;
		hand = goHand.GetComponent("Hand") as Hand;
		// Clearing both lists here makes the new board's tiles start again at index 0, which the
		// coroutines rely on.
		tiles.Clear();
		pathTiles.Clear();
	}

	private void StartTutorial(int index)
	{
		// Tiles must exist before the overlays, because CreatePathTile copies each tile's id,
		// cell, position and scale.
		for(int i = 0 ; i < tutorial.pieces.Length ; ++i)
		{
			CreateTile(tutorial.pieces[i]);
		}

		// The backboard starts faded out; each demo pass fades it in at the end and out again when
		// the pass restarts.
		GameObjectExt.FadeOut(backBoard, 2.0f);

		for(int i = 0 ; i < tiles.Count ; ++i)
		{
			CreatePathTile(tiles[i]);
		}

        buttonBg = playBtn.transform.Find("image").gameObject;
        bg = buttonBg.GetComponent<tk2dSprite>();
        // The play button is shown at half alpha with its collider off, so it can't be pressed
        // until a coroutine enables it after its first full pass.
        bg.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

        buttonTxt = playBtn.transform.Find("txt").gameObject;
        text = buttonTxt.GetComponent<tk2dTextMesh>();
        text.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

        playBtn.GetComponent<BoxCollider>().enabled = false;

		// An id outside 0 to 3 starts no demo, and the play button then stays disabled.
		if(index == 0)
		{
			StartCoroutine(tutorial1());
		}
		else if(index == 1)
		{
			StartCoroutine(tutorial2());
		}
		else if(index == 2)
		{
			StartCoroutine(tutorial3());
		}
		else if(index == 3)
		{
			StartCoroutine(tutorial4());
		}
	}

	// 타일 생성
	private void CreateTile( Data.pieceInfo info )
	{
        // A piece with both type and answer at 0 is an empty cell and gets no tile, which shifts
        // the index of every later tile.
        if ((info.type == 0) && (info.answer == 0))
        {
            return;
        }

		// info.type indexes tilePrefabs directly, so it must be below the array's length.
		GameObject go = Instantiate( tilePrefabs[info.type], new Vector3(0, 0, -1), Quaternion.identity ) as GameObject;
		go.transform.parent = board.transform;

		ITile tile = go.GetComponent("ITile") as ITile;
		PriveLio.Diagnostics.Debugger.Assert( null != tile );

		tiles.Add(tile);

		tile.name = string.Format("tutorial");
		// CalcPos maps the grid cell into board-local space, and the z it returns is -1 whatever z
		// is passed in.
		tile.transform.localPosition = CalcPos(info.x, info.y, tile.transform.localPosition.z, tutorial.cellSizex, tutorial.cellSizey);
		tile.transform.localScale = CalcScale(tutorial.cellSizex, tutorial.cellSizey);

		// The id is always 0 here; the other values are copied from the piece record.
		tile.SetData( 0, info.x, info.y, info.num, info.answer, info.jumpDir, info.warpCol );
	}

	// 패스타일 생성
	private	void CreatePathTile( ITile _tile )
	{
		// Ice, warp, jump, start and end tiles get no path overlay, and neither do tiles numbered
		// above 1, so only plain tiles numbered 0 or 1 are covered.
		if(_tile.GetTileType == TILETYPE.ICE ||
		   _tile.GetTileType == TILETYPE.WARP ||
		   _tile.GetTileType == TILETYPE.JUMP ||
		   _tile.GetTileType == TILETYPE.START ||
		   _tile.GetTileType == TILETYPE.END)
		{
			return;
		}

		// 빗금에 대한 상태 처리
		if( _tile.GetNumber > 1 )
		{
			return;
		}

		// The overlay comes from the pool and is parented to the board; OnLeavePopup returns it.
		GameObject go = BMPool.GetItem("pathTile", board.transform);
		go.name = string.Format("path");

		ITile tile = go.GetComponentInChildren<ITile>();
		pathTiles.Add(tile);

		tile.SetData( _tile.GetId, _tile.GetX, _tile.GetY, 0, 0, 0, 0 );

		// The overlay copies the tile's position and scale, but its z is moved from the tile's -1
		// to 0 so the two sit at different depths.
		Vector3 pos = _tile.myTransform.localPosition;
		pos.z = 0.0f;

		go.transform.localPosition = pos;
		go.transform.localScale = _tile.myTransform.localScale;
	}

	// 뒷판 스프라이트 페이드 처리
	private void FadeBackBoard(bool isFadeIn)
	{
		// Fades only the bgL and bgR children over 2 s, either in to alpha 1 or out.
		if(isFadeIn)
		{
			GameObjectExt.FadeIn(backBoard.transform.Find("bgL").gameObject, 2.0f, 1.0f);
			GameObjectExt.FadeIn(backBoard.transform.Find("bgR").gameObject, 2.0f, 1.0f);
		}
		else
		{
			GameObjectExt.FadeOut(backBoard.transform.Find("bgL").gameObject, 2.0f);
			GameObjectExt.FadeOut(backBoard.transform.Find("bgR").gameObject, 2.0f);
		}
	}

	/// <summary>
	/// Moves the ball from tiles[0] to [1] to [3] to [2]. Each pass waits
	/// 1.0+1.3+0.3+1.0+0.4+1.3+0.3+0.5+0.4+1.3+0.3+1.5 = 9.6 s before it resets the tiles and
	/// starts over.
	/// </summary>
	private IEnumerator tutorial1()
	{
        // Makes the play button fade in and become clickable only once, at the end of the first
        // full pass.
        bool isOn = false;

        // The board, BG and backBoard layout is set for each demo; BG and backBoard share a y
        // scale of 1 here, 0.75 in tutorial2 and 0.5 in tutorial3.
        board.transform.localPosition = new Vector3(0, 0.11f, 0);

        BG.transform.localPosition = new Vector3(0, 0.7f, 0.5f);
        BG.transform.localScale = new Vector3(1, 1, 1);

		backBoard.transform.localPosition = new Vector3(0, 2.24f, -11);
        backBoard.transform.localScale = new Vector3(1, 1, 1);

        // Only this demo turns on the hand's text; FadeOut with 0 s hides the hand at once before
        // its first move.
        hand.ShowText(true);
        hand.FadeOut(0.0f);
		
		pathTiles[0].backImage.SetSprite("block_wood_line_07");
		pathTiles[1].backImage.SetSprite("block_wood_line_08");
		tiles[0].backImage.SetSprite("block_gray_line_02");
		tiles[2].backImage.SetSprite("block_red_line_02");

		// Saved outside the loop because tiles[1] and tiles[3] are popped during the pass; the end
		// of each pass writes these positions back with zero rotation instead of calling Reset.
		Vector3 tilePos1 = tiles[1].myTransform.localPosition;
		Vector3 tilePos3 = tiles[3].myTransform.localPosition;
		
		while(true)
		{
			ball.SetActive(true);
			Vector3 startPos = tiles[0].transform.localPosition;
            // Places the ball at z -7, the same depth StartMove gives every target, so the tweens
            // never change its depth.
            startPos.z = -7.0f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(1, 1, 1);

			message.text = string.Format("Find the hidden path by clearing\nthe stacked number tiles");

            hand.SetPosition(new Vector3(-1.37f, 2.7f, -8.0f));
            // Each step follows the same rhythm: place the hand, wait, swipe, wait 1.3 s, then
            // move the ball and change the tile states.
            yield return new WaitForSeconds( 1.0f );
            hand.MoveHand(FLIPDIRECTION.DOWN);
			
			yield return new WaitForSeconds(1.3f);
			
			// StartMove takes 0.2 s here, so the 0.3 s wait below lets the ball arrive before
			// SelectTile runs.
			StartMove(CallbackPlayClearAnimation, tiles[1].transform.localPosition);
			tiles[0].SetImage();
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[1].SelectTile();
			
			yield return new WaitForSeconds(1.0f);

            hand.SetPosition(new Vector3(0.0f, 0.76f, -8.0f));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.RIGHT);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[3].transform.localPosition);
			tiles[1].PopTile();
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[3].SelectTile();
			
			yield return new WaitForSeconds(0.5f);

            hand.SetPosition(new Vector3(1.46f, 1.56f, -8));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.UP);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[2].transform.localPosition);
			tiles[3].PopTile();
			tiles[2].SetImage();
			
			yield return new WaitForSeconds(0.3f);

			GameObjectExt.FadeOut(goHand, 0.1f);
            if(isOn == false)
            {
                GameObjectExt.FadeIn(bg.gameObject, 0.5f, 1.0f);
                GameObjectExt.FadeIn(text.gameObject, 0.5f, 1.0f);

                playBtn.GetComponent<BoxCollider>().enabled = true;

                isOn = true;
            }

			// The backboard fades in over 2 s while the pass waits 1.5 s; it is faded out again
			// after the reset below.
			GameObjectExt.FadeIn(backBoard, 2.0f, 1.0f);
			
			yield return new WaitForSeconds(1.5f);
			
			ball.SetActive(false);

			// Tiles whose image was changed by SetImage are restored with Reset, and popped tiles
			// are restored from their saved transforms.
			tiles[0].Reset();
			tiles[1].myTransform.localPosition = tilePos1;
			tiles[1].myTransform.localRotation = Quaternion.identity;
			tiles[2].Reset();
			tiles[3].myTransform.localPosition = tilePos3;
			tiles[3].myTransform.localRotation = Quaternion.identity;
			
			GameObjectExt.FadeOut(backBoard, 2.0f);
		}
	}

	/// <summary>
	/// Moves the ball from tiles[0] to [1], jumps it over to [2], then goes on to [3] and [4].
	/// tiles[1] is the tile jumped over: UseBlockerTile marks it and UnDoTile restores it at the
	/// end of the pass.
	/// </summary>
	private IEnumerator tutorial2()
	{
        bool isOn = false;

        board.transform.localPosition = new Vector3(0, 0.11f, 0);

        BG.transform.localPosition = new Vector3(0, 0.56f, 0.5f);
        BG.transform.localScale = new Vector3(1, 0.75f, 1);

		backBoard.transform.localPosition = new Vector3(0, 1.7f, -11);
        backBoard.transform.localScale = new Vector3(1, 0.75f, 1);

        hand.FadeOut(0.0f);
		
		pathTiles[0].backImage.SetSprite("block_wood_line_03");
		pathTiles[1].backImage.SetSprite("block_wood_line_10");
		tiles[0].backImage.SetSprite("block_gray_line_02");
		tiles[4].backImage.SetSprite("block_red_line_01");

		Vector3 tilePos2 = tiles[2].myTransform.localPosition;
		Vector3 tilePos3 = tiles[3].myTransform.localPosition;
		
		while(true)
		{
			ball.SetActive(true);
			Vector3 startPos = tiles[0].transform.localPosition;
            startPos.z = -7.0f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(0.55f, 0.55f, 1);

            // Unlike tutorial1, this demo hides goHand again at the top of every pass.
            GameObjectExt.FadeOut(goHand, 0.0f);

			message.text = string.Format("If the ball move to a jump tile,\nit jumps over 1 tile.");

            hand.SetPosition(new Vector3(-2.2f, 3.0f, -8));
            yield return new WaitForSeconds( 1.0f );
            hand.MoveHand(FLIPDIRECTION.DOWN);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[1].transform.localPosition);
			tiles[0].SetImage();
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[1].UseBlockerTile();
			
			// isJump makes this move last 0.5 s instead of 0.2 s and adds a scale bounce, so it
			// starts 0.3 s after the first move, before the ball has fully arrived.
			StartMove(CallbackPlayClearAnimation, tiles[2].transform.localPosition, true);
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[2].SelectTile();
			
			yield return new WaitForSeconds(0.2f);
			
			tiles[2].PlayLandingAni();
			
			yield return new WaitForSeconds(0.5f);

            hand.SetPosition(new Vector3(0.5f, 2.6f, -8.0f));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.RIGHT);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[3].transform.localPosition);
			tiles[2].PopTile();
			
			yield return new WaitForSeconds(0.6f);

            hand.SetPosition(new Vector3(-2.2f, 3.0f, -8));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.DOWN);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[4].transform.localPosition);
			tiles[3].PopTile();
			tiles[4].SetImage();
			
			yield return new WaitForSeconds(0.3f);
			
			GameObjectExt.FadeOut(goHand, 1.0f);
            if(isOn == false)
            {
                GameObjectExt.FadeIn(bg.gameObject, 0.5f, 1.0f);
                GameObjectExt.FadeIn(text.gameObject, 0.5f, 1.0f);

                playBtn.GetComponent<BoxCollider>().enabled = true;

                isOn = true;
            }
			GameObjectExt.FadeIn(backBoard, 2.0f, 1.0f);

			yield return new WaitForSeconds(1.5f);
			
			ball.SetActive(false);

			tiles[0].Reset();
			tiles[1].UnDoTile();
			tiles[2].myTransform.localPosition = tilePos2;
			tiles[2].myTransform.localRotation = Quaternion.identity;
			tiles[3].myTransform.localPosition = tilePos3;
			tiles[3].myTransform.localRotation = Quaternion.identity;
			tiles[4].Reset();
			
			GameObjectExt.FadeOut(backBoard, 2.0f);
		}
	}

	/// <summary>
	/// The board is raised to y 1.4, and each pass lifts the ball's start by 1.35, which matches
	/// the lift that StartMove adds to targets for packs 5 and 6.
	/// </summary>
	private IEnumerator tutorial3()
	{
        bool isOn = false;

		board.transform.localPosition = new Vector3(0, 1.4f, 0);

		
		BG.transform.localPosition = new Vector3(0, 1.69f, 0.5f);
        BG.transform.localScale = new Vector3(1, 0.5f, 1);

		backBoard.transform.localPosition = new Vector3(0, 2.46f, -11);
        backBoard.transform.localScale = new Vector3(1, 0.5f, 1);

        hand.FadeOut(0.0f);
		
		pathTiles[0].backImage.SetSprite("block_wood_line_10");
		pathTiles[1].backImage.SetSprite("block_wood_line_08");
		tiles[0].backImage.SetSprite("block_gray_line_03");
		tiles[1].backImage.SetSprite("block_red_line_03");
		
		Vector3 tilePos6 = tiles[6].myTransform.localPosition;
		Vector3 tilePos7 = tiles[7].myTransform.localPosition;
		
		while(true)
		{
			ball.SetActive(true);
			Vector3 startPos = tiles[0].transform.localPosition;
			startPos.y += 1.35f;
            startPos.z = -7.0f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(0.55f, 0.55f, 1);

			goHand.transform.localPosition = new Vector3(-0.33f, 2.56f, -8);
			
			message.text = string.Format("If the ball move to ice tile, it keeps\n" +
				"slipping until reach other tile.\n" +
				"the ice tile can't be cleared!");

            hand.SetPosition(new Vector3(-0.7f, -1.90f, -8.0f));
            yield return new WaitForSeconds( 1.0f );
            hand.MoveHand(FLIPDIRECTION.RIGHT);
			
			yield return new WaitForSeconds(1.3f);
			
			// The two moves 0.3 s apart carry the ball to tiles[2] and then straight on to
			// tiles[6] with no input between them, showing the slide across the ice.
			StartMove( CallbackPlayClearAnimation, tiles[2].transform.localPosition);
			tiles[0].SetImage();
			
			yield return new WaitForSeconds(0.3f);
			
			StartMove( CallbackPlayClearAnimation, tiles[6].transform.localPosition);
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[6].SelectTile();
			
			yield return new WaitForSeconds(1.0f);

            hand.SetPosition(new Vector3(-1.37f, 2.7f, -8.0f));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.DOWN);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[7].transform.localPosition);
			tiles[6].PopTile();
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[7].SelectTile();
			
			yield return new WaitForSeconds(1.0f);

            hand.SetPosition(new Vector3(0.5f, 3.9f, -8));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.LEFT);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[5].transform.localPosition);
			tiles[7].PopTile();
			
			yield return new WaitForSeconds(0.3f);
			
			// The second chained move carries the ball from tiles[5] on to tiles[1], the end tile,
			// whose image changes once it arrives.
			StartMove(CallbackPlayClearAnimation, tiles[1].transform.localPosition);
			
			yield return new WaitForSeconds(0.3f);
			
			tiles[1].SetImage();
			
			yield return new WaitForSeconds(0.5f);
			
			GameObjectExt.FadeOut(goHand, 1.0f);
            if(isOn == false)
            {
                GameObjectExt.FadeIn(bg.gameObject, 0.5f, 1.0f);
                GameObjectExt.FadeIn(text.gameObject, 0.5f, 1.0f);

                playBtn.GetComponent<BoxCollider>().enabled = true;

                isOn = true;
            }

			GameObjectExt.FadeIn(backBoard, 2.0f, 1.0f);

			yield return new WaitForSeconds(1.5f);
			
			ball.SetActive(false);

			// This demo and tutorial4 wait an extra 1 s after hiding the ball before resetting the
			// tiles.
			yield return new WaitForSeconds(1.0f);

			tiles[0].Reset();
			tiles[1].Reset();
			tiles[6].myTransform.localPosition = tilePos6;
			tiles[6].myTransform.localRotation = Quaternion.identity;
			tiles[7].myTransform.localPosition = tilePos7;
			tiles[7].myTransform.localRotation = Quaternion.identity;
			
			GameObjectExt.FadeOut(backBoard, 2.0f);
		}
	}
	
	/// <summary>
	/// Starts the ball at tiles[1], moves it to tiles[0], warps it to tiles[3], then moves it to
	/// tiles[2]; both warp tiles are blocked during the pass and restored with UnDoTile at its end.
	/// </summary>
	private IEnumerator tutorial4()
	{
        bool isOn = false;

        board.transform.localPosition = new Vector3(0, 0.11f, 0);

        BG.transform.localPosition = new Vector3(0, 0.7f, 0.5f);
        BG.transform.localScale = new Vector3(1, 1, 1);

		backBoard.transform.localPosition = new Vector3(0, 2.24f, -11);
        backBoard.transform.localScale = new Vector3(1, 1, 1);

        hand.FadeOut(0.0f);
		
		tiles[1].backImage.SetSprite("block_gray_line_01");
		tiles[2].backImage.SetSprite("block_red_line_02");
		
		while(true)
		{
			ball.SetActive(true);
			Vector3 startPos = tiles[1].transform.localPosition;
			startPos.y += 0.1f;
            startPos.z = -7.0f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(0.8f, 0.8f, 1);

			message.text = string.Format("If the ball move to a warp tile,\nit warps to another warp tile.");

            hand.SetPosition(new Vector3(1.2f, 1.7f, -8.0f));
            yield return new WaitForSeconds( 1.0f );
            hand.MoveHand(FLIPDIRECTION.UP);
			
			yield return new WaitForSeconds(1.3f);
			
			StartMove(CallbackPlayClearAnimation, tiles[0].transform.localPosition);
			tiles[1].SetImage();
			
			yield return new WaitForSeconds(0.3f);
			
			// The warp target is lifted by 0.063 and set to the ball's depth; AnimationWarp runs
			// on its own, and the 0.7 s wait matches its shrink tween.
			Vector3 warpPos = tiles[3].transform.localPosition;
			warpPos.y += 0.063f;
            warpPos.z = -7.0f;
			StartCoroutine( AnimationWarp(warpPos) );
			
			tiles[0].UseBlockerTile();
			
			yield return new WaitForSeconds(0.7f);

            hand.SetPosition(new Vector3(1.2f, 1.7f, -8.0f));
            yield return new WaitForSeconds(0.4f);
            hand.MoveHand(FLIPDIRECTION.UP);
			
			yield return new WaitForSeconds(1.3f);
			
			// The second swipe starts from the warp exit, so that tile is blocked just before the
			// ball leaves it.
			tiles[3].UseBlockerTile();
			
			StartMove(CallbackPlayClearAnimation, tiles[2].transform.localPosition);
			tiles[2].SetImage();
			
			yield return new WaitForSeconds(0.3f);
			
			GameObjectExt.FadeOut(goHand, 1.0f);
            if(isOn == false)
            {
                GameObjectExt.FadeIn(bg.gameObject, 0.5f, 1.0f);
                GameObjectExt.FadeIn(text.gameObject, 0.5f, 1.0f);

                playBtn.GetComponent<BoxCollider>().enabled = true;

                isOn = true;
            }

			GameObjectExt.FadeIn(backBoard, 2.0f, 1.0f);

			yield return new WaitForSeconds(1.5f);
			
			ball.SetActive(false);

			yield return new WaitForSeconds(1.0f);

			tiles[0].UnDoTile();
			tiles[1].Reset();
			tiles[2].Reset();
			tiles[3].UnDoTile();
			
			GameObjectExt.FadeOut(backBoard, 2.0f);
		}
	}

	/// <summary>
	/// Presses the hand's scale down to 0.8 and back up to 1 over 0.3 s each, storing the sequence
	/// in the seq field.
	/// </summary>
	private void ClickingHand()
	{
		seq = new Sequence();
		seq.Append(HOTween.To(goHand.transform,0.3f,new TweenParms().Prop("localScale",Vector3.one*0.8f)));
		seq.Append(HOTween.To(goHand.transform,0.3f,new TweenParms().Prop("localScale",Vector3.one)));
		seq.Play();
	}

	// 사용 중인 풀 아이템 제거
	private void CleanWidgets(string item)
	{
		// Returns every in-use item of the given pool name to the pool.
		List<GameObject> list = BMPool.GetUsingItems(item);
		for(int i = 0 ; i < list.Count ; ++i)
		{
			BMPool.Abandon(list[i]);
		}
	}

    // 좌표 변환
    private Vector3 CalcPos(float x, float y, float z, float sizex, float sizey)
    {
        // Scales by the longer grid side so the grid fits a 7-unit span. For sizex 4 and sizey 3
        // the factor is 1.75, and cell (0,0) maps to x = (0-2)*1.75+0.875 = -2.625 and y =
        // (3-0-0.6)*1.75-0.875 = 3.325; columns are centred, and rows count down from the top with
        // a shift of a fifth of the height.
        float length = (sizex >= sizey) ? sizex : sizey;
        float factorX = 7.0f / length;
        float factorY = 7.0f / length;
        
        float posX = (x - (sizex * 0.5f) * 1.0f) * factorX + factorX * 0.5f;
        float posY = (sizey- y - (sizey * 0.2f)) * factorY - factorY * 0.5f;
        return new Vector3(posX, posY, -1);
    }

    // 블럭 사이즈
    private Vector3 CalcScale(float sizex, float sizey)
    {
        // Uses the same longer-side rule: for a 4 by 3 grid, 2.97/4 = 0.7425, times 0.7 gives
        // about 0.52 on x and y, while z stays 1.
        float length = (sizex >= sizey) ? sizex : sizey;
        float factorX = 2.97f / length;
        float factorY = 2.97f / length;

        Vector3 result = Vector3.one;
        result.x *= factorX * 0.7f;
        result.y *= factorY * 0.7f;

        return result;
    }
	
	// 공은 일정 속도로 대상에게 이동
	private void StartMove(TweenDelegate.TweenCallback callBack, Vector3 _target, bool isJump = false)
	{
		// The move is linear and takes 0.2 s for a normal move or 0.5 s for a jump.
		float time = 0.2f;
		Vector3 ori = ball.transform.localScale;
        // For packs 5 and 6 the target is lifted by 1.35, the same lift tutorial3 gives the ball's
        // start, so the ball stays in line with the raised layout.
        if((packIndex == 5) || (packIndex == 6))
        {
            _target.y += 1.35f;
            _target.z = -7.0f;
        }
        else
        {
            _target.z = -7.0f;
        }

		if(isJump)
		{
			time = 0.5f;

			// The bounce is 0.25 s up to 1.5x scale and 0.25 s back, which together match the 0.5
			// s jump move; this local seq hides the field of the same name.
			Sequence seq = new Sequence();
			seq.Append(HOTween.To(ball.transform,0.25f,new TweenParms().Prop("localScale",ori * 1.5f)));
			seq.Append(HOTween.To(ball.transform,0.25f,new TweenParms().Prop("localScale",ori)));
			seq.Play();
		}

		// The false argument makes the target absolute rather than relative, and callBack fires
		// when the ball arrives.
		HOTween.To(ball.transform, time, new TweenParms().Prop("localPosition", _target, false).Ease(EaseType.Linear).OnComplete( callBack ));
	}

	private void CallbackPlayClearAnimation()
	{
		Count++;
	}

	// 클리어 애니메이션이 끝났는지 확인
	private bool CheckAnimation()
	{
		if(Count >= 1)
			return true;

		return false;
	}

	// 워프 애니메이션
	private IEnumerator AnimationWarp(Vector3 targetPos)
	{
		// Spins the ball while it shrinks to zero over 0.7 s, then snaps it to targetPos and pops
		// it back to its saved scale.
		Vector3 centerPos = ball.transform.localPosition;
		Vector3 myScale = ball.transform.localScale;
		centerPos.y -= 0.1f;
		float angle = 0.0f; 
		float r = 0.05f;
		
		// 워프 사운드 출력
		BMSoundHelper.Play("play_warp");
		
		HOTween.To(ball.transform, 0.7f, new TweenParms().Prop("localScale", Vector3.zero));
		// The loop ends when the scale tween reaches zero. Each frame moves the centre by a 0.05
		// step whose direction turns 0.5 rad, so the ball circles: the first step is (0.05, 0) and
		// the second about (0.044, 0.024).
		while(ball.transform.localScale.x > 0.0f)
		{
			float cir_x = r * Mathf.Cos(angle);
			float cir_y = r * Mathf.Sin(angle);
			angle += 0.5f;
			centerPos.x += cir_x;
			centerPos.y += cir_y;
			
			ball.transform.localPosition = centerPos;
			yield return null;
		}

		
		// The zero-length tween snaps the ball to the target before the 0.1 s grow to 1.3x and the
		// 0.1 s shrink back.
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(ball.transform,0.0f,new TweenParms().Prop("localPosition",targetPos, false)));
		seq.Append(HOTween.To(ball.transform,0.1f,new TweenParms().Prop("localScale",myScale * 1.3f)));
		seq.Append(HOTween.To(ball.transform,0.1f,new TweenParms().Prop("localScale",myScale)));
		seq.Play();
	}
	
	// 길 주행
	private void PlayClearAnimation( TweenDelegate.TweenCallback callBack )
	{
		// Builds a path through the tutorialTile positions at z -10 and plays it as one sequence
		// with the id "clear", which plays the roll sound when it starts and calls callBack when
		// it ends.
		List<Vector3> path = new List<Vector3>();
		ITile target = null;

		Sequence seq;
		Vector3	v = new Vector3();
		
		float speedTime = 0.0f;
		int count = 0;

		count = 0;

		ball.SetActive( true );
		ball.transform.localPosition = tiles[0].myTransform.localPosition;

		seq = new Sequence( new SequenceParms().Id("clear").OnStart(()=>{
			BMSoundHelper.Play("clear_ballRoll");
		}).OnComplete(callBack));
		
		seq.AppendInterval(0.15f);

		for( int i = 0 ; i < tutorialTile.Count ; ++i )
		{
			//움직임의 상황을 보여주기 위해..Sequence에 넣을 해당 타일 위치값만 먼저 만든다..
			v = tutorialTile[i].myTransform.localPosition;
			v.z = -10;
			path.Add( v );	
			count++;
		}
		
		// Allows 0.25 s per waypoint, so four tiles take 1.0 s. With one point the ball just snaps
		// to it, and with none only the 0.15 s interval plays.
		speedTime = count * 0.25f;
		if( path.Count > 0)
		{
			seq.Append(HOTween.To(ball.transform, 0, "localPosition", path[0]));
			if(path.Count > 1)
			{
				seq.Append(HOTween.To( ball.transform, speedTime, new TweenParms().Prop("localPosition", new PlugVector3Path(path.ToArray(), false), false).Ease(EaseType.Linear)));	
			}
		}
		seq.Play();
		HOTween.showPathGizmos = true;
	}

	private void OnClick(tk2dUIItem item)
	{
		// Routes by the clicked object's name; both buttons close the popup with a null result,
		// while OnEscape passes "close".
		string name = item.gameObject.name;
		
		BMSoundHelper.Play("common_click");
		
		if( name.Equals("playBtn") )
		{
			// 스테이지로 이동
			Scene.ClosePopup( "TutorialSlidePopup", null );
		}
		else if( name.Equals("closeBtn") )
		{
			Scene.ClosePopup( "TutorialSlidePopup", null );
		}
	}
	
	private void OnEscape() 
	{
		Scene.ClosePopup( "TutorialSlidePopup", "close" );
	}
}
