/*
 * Runs one puzzle board: it builds tiles from level data, turns taps and drags into one-cell ball
 * moves, follows special tiles (ice slides, two-cell jumps, paired warps), and detects getting
 * stuck or clearing the level. Input flows through ClickTiles and SelectAndMove, which push each
 * entered tile onto stackUndo and queue it in inputQueue. coMoveBall then rolls the ball to each
 * queued tile and calls ArriveClickedTile, which pops the tile left behind and checks for a stuck
 * or finished board. stackUndo also drives undo, hints, the progress gauge and scoring. SetData
 * must run before any input is accepted, and SetDataSolve must run after it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PriveLio;
using PriveLio.Diagnostics;

public class BoardManager : MonoBehaviour
{
	/// <summary>
	/// OnClearGame and OnUseHint are invoked without a null check, so they need a subscriber before
	/// a clear or a hint. OnMoveBall and OnClearAnimation are checked before the first call in
	/// coMoveClearBall.
	/// </summary>
	public delegate void DelegateMethod();
	public DelegateMethod OnClearGame;
	public DelegateMethod OnUseHint;
	public delegate void DelegateBoolMethod(bool param);
	public DelegateBoolMethod OnMoveBall;
	public DelegateBoolMethod OnClearAnimation;
	
	/// <summary>
	/// Indexed directly by a piece's type value in CreateTile.
	/// </summary>
	public GameObject[] tilePrefabs;
	public GameObject ballPrefab;
	public GameObject tileParent;
	public GameObject gaugeBall;
	public tk2dTextMesh gaugeTxt;
	public ParticleSystem gaugeParticle;
	
	/// <summary>
	/// Overwritten by every CreateTile call, so it holds the last tile's scale. It sizes the ball
	/// and offsets the hint hand.
	/// </summary>
	public float tileSize;
	/// <summary>
	/// Half the distance between the first two entries of TileList. It is only recomputed when more
	/// than two tiles exist.
	/// </summary>
	public float tilehalfLength;

	private GAMEMODE gameMode = GAMEMODE.GAME;

	private Sequence seq;

	private GameObject hintHand;
	private Hand handInfo;

	/// <summary>
	/// The gauge ball starts here at 0%, and its x grows with percent in MoveGaugeBall.
	/// </summary>
	private Vector3 ballInitPos = new Vector3(-2.65f, -0.02f, 0f);

	private bool isHint = false;
	private bool isFirstTuto = false;
	private bool isBlocker = false;
	/// <summary>
	/// False until SetData finishes building the board; _OnMouseDown ignores presses while it is
	/// false.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Set true by CallbackBallAni when a ball move ends; coUndoTile polls it to wait for each step
	/// back.
	/// </summary>
	private bool isDone = false;
	private bool hasMoved = false;
	/// <summary>
	/// Set when a press lands on the board collider, and cleared once a drag picks a tile, so one
	/// drag makes at most one move.
	/// </summary>
	private bool canDrag = false;

	/// <summary>
	/// distance is the gauge's full travel in x, and moveDist is that travel per percent.
	/// </summary>
	private float distance = 0f;
	private float moveDist = 0f;
	private float percent = 0f;
	/// <summary>
	/// Percent added per undo entry. With a level point of 4, step is 100 / 5 = 20.
	/// </summary>
	private float step = 0f;
	
	/// <summary>
	/// Tutorial step, 0 to 3. At 4 no case in FirstLevelTutorial matches, and the hand stays
	/// hidden.
	/// </summary>
	private int count = 0;

	private Data.LevelInfo level;
	private Data.Solve solve;
	
	/// <summary>
	/// Expected route as cell coordinates, in the same bottom-up order as stackUndo. OnClickHint
	/// compares entry i with undo entry i.
	/// </summary>
	private List<SolveInfo> solveList = new List<SolveInfo>();

	/// <summary>
	/// preTile is the tile the ball last arrived at. currentTile is where the last accepted move
	/// ends, and can run ahead of the ball while inputQueue drains.
	/// </summary>
	private ITile preTile;
	private ITile currentTile;
	private ITile endTile;
	private ITile hintTile;
	
	/// <summary>
	/// Slide direction read by GetBlockerNext for ice. It is set by ClickTiles, CheckStuck and jump
	/// landings.
	/// </summary>
	private DIR dir = DIR.NONE;

	/// <summary>
	/// The bottom entry is always the START tile pushed by CreateTile or ClickRestart. Undo never
	/// pops it, and the gauge treats a count of 1 as no progress.
	/// </summary>
	private Stack<UnDoInfo> stackUndo = new Stack<UnDoInfo>();
	private Queue<ITile> inputQueue = new Queue<ITile>();
	/// <summary>
	/// Holds the most recently arrived tile, so that tile is popped only when the ball reaches the
	/// next one.
	/// </summary>
	private Queue<ITile> popQueue = new Queue<ITile>();
	

	private IEnumerator moveBall;
	private List<ITile> TileList;
	private List<ITile> PathTileList = new List<ITile>();
	/// <summary>
	/// Snapshot of the finished route, taken at clear time and read by GetPoint.
	/// </summary>
	private List<ITile> stackTiles = new List<ITile>();
	private PathData pathData = new PathData();
	
	public Queue<ITile> GetInputQueue { get { return inputQueue; } }
	public List<ITile> GetTileList { get { return TileList; } }
	
	private Ball ball;
	public Ball GetBall { get { return ball; } }
	public List<ITile> GetPathTileList { get { return PathTileList; } }
	public Stack<UnDoInfo> GetStackUndo { get { return stackUndo; } }
	public ITile CurrentTile { get { return currentTile; } }
	public ITile PreTile { get { return preTile; } }

	private bool isGameClear = false;
	public int cellSizex { get; set; }
	public int cellSizey { get; set; }
 
	public bool HasMoved { get { return hasMoved; } }
	public List<ITile> GetStackTile { get { return stackTiles; } }
	public bool IsGameClear { get { return isGameClear; } }
	
	/// <summary>
	/// Registers this board in GameManager. In tab mode it turns this object's BoxCollider off;
	/// InitBoard repeats the same toggle for each new level.
	/// </summary>
	private void Awake()
	{
		GameManager.BM = this;
		moveBall = coMoveBall();
		
		// Tab 처리
		if (GameData.IsWayToTab())
		{
			GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			GetComponent<BoxCollider>().enabled = true;
		}
	}

	private void OnEnable()
	{
		InputManager.onMouseDown += _OnMouseDown;
		InputManager.onMouseUp += _OnMouseUp;
		InputManager.onMouseDrag += _OnMouseDrag;

	}

	/// <summary>
	/// Unsubscribes the same three handlers OnEnable added, and hides a visible hint hand.
	/// </summary>
	private void OnDisable()
	{
		InputManager.onMouseDown -= _OnMouseDown;
		InputManager.onMouseUp -= _OnMouseUp;
		InputManager.onMouseDrag -= _OnMouseDrag;

		if (isHint)
		{
			handInfo.SetActive(false);
			handInfo.StopHint();
			isHint = false;
		}
	}
	
	/// <summary>
	/// A press during the clear animation only skips it. Otherwise presses are ignored until the
	/// board is ready, after a clear, and while a popup is open. CheckBoard can enable dragging
	/// from this point, and CheckTile handles a direct tap on a tile in the same press.
	/// </summary>
	private void _OnMouseDown(Vector3 mousePosition)
	{
		if (isClearAnimationing)
		{
			SkipClearAnimation();
			return;
		}

		if (!isInit)
			return;
		
		if (isGameClear)
			return;

		if (Scene.IsPopupOpen())
			return;
		
		CheckBoard(mousePosition);
		
		if (canDrag)
			Direction.Init(Scene.SceneCamera.ScreenToWorldPoint(mousePosition));
		
		CheckTile(mousePosition);
	}

	/// <summary>
	/// Direction turns the drag into a neighbouring tile. When it yields one, the move is tried and
	/// dragging stops; until then each drag event shakes the ball with CantMove.
	/// </summary>
	private void _OnMouseDrag(Vector3 mousePosition)
	{
		if (!canDrag)
			return;
		
		Direction.CheckDirection(Scene.SceneCamera.ScreenToWorldPoint(mousePosition));
		
		ITile tile = Direction.GetTileForDir();
		if (tile != null)
		{
			ClickTiles(tile);
			canDrag = false;
		}
		else
		{
			ball.CantMove(mousePosition);
		}
	}	
	
	/// <summary>
	/// On release over a tile, it plays one of two click sounds. Random.Range with int bounds
	/// excludes the max, so num is 0 or 1.
	/// </summary>
	private void _OnMouseUp(Vector3 mousePosition)
	{
		if (Scene.IsPopupOpen())
			return;
		
		tk2dUIItem item = tk2dUIManager.Instance.RaycastForUIItem( Input.mousePosition );
		if (item == null)
		{
			return;
		}
		
		ITile tile = item.GetComponent<ITile>();
		if (tile != null)
		{
			int num = UnityEngine.Random.Range(0, 2);
			switch(num)
			{
 				case 0:	BMSoundHelper.Play( "play_click", false, 1.0f );	break;
				case 1:	BMSoundHelper.Play( "play_click2", false, 1.0f );	break;
			}
		}
	}
	
	RaycastHit hit = new RaycastHit();
	/// <summary>
	/// Only sets canDrag, and only when the first collider hit is named "board". It never clears
	/// the flag.
	/// </summary>
	private void CheckBoard(Vector3 mousePosition)
	{
		Ray ray = Scene.SceneCamera.ScreenPointToRay(mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			if (!hit.collider.gameObject.name.Equals("board"))
			{
				return;
			}
			
			canDrag = true;
		}
	}

	/// <summary>
	/// Skips empty cells, where both answer and type are 0. The START tile becomes both preTile and
	/// currentTile and seeds stackUndo, so this must run before any move or undo.
	/// </summary>
	private void CreateTile(int index, Data.pieceInfo info, int _num = 0) 
	{
		if (info.answer == 0 &&
		    info.type == 0)
			return;
		
		var tileObj = Instantiate(tilePrefabs[info.type], new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		tileObj.name = string.Format("block");
		tileObj.transform.parent = tileParent.transform;

		tileObj.transform.localPosition = GameData.CalcPos(info.x, info.y, -1, cellSizex, cellSizey);
		tileObj.transform.localScale = GameData.CalcScale(cellSizex, cellSizey);

		ITile item = tileObj.GetComponentInChildren<ITile>();
		Debugger.Assert(item != null);
		item.SetData(index, info.x, info.y, _num, info.answer, info.jumpDir, info.warpCol);

		TileList.Add(item);
		tileSize = tileObj.transform.localScale.x;
		
		if (item.GetTileType == TILETYPE.START)
		{
			preTile = item;
			currentTile = item;
			ball.SetInitPos(tileObj.transform.localPosition);
			ball.PlayDust();
			
			stackUndo.Push(new UnDoInfo(preTile, preTile.transform.localPosition));
		}
	}
	
	/// <summary>
	/// The order matters. InitBoard clears old state and destroys old children before the new ball
	/// and tiles are parented. Path tiles are created after all tiles exist, and FindPathTile runs
	/// last. isInit is set at the very end so input waits for a complete board.
	/// </summary>
	public void SetData(Data.LevelInfo tileInfo, GAMEMODE mode = GAMEMODE.GAME)
	{
		gameMode = mode;
		level = tileInfo;
		cellSizex = level.cellSizex;
		cellSizey = level.cellSizey;
		
		TileList = new List<ITile>();
		InitBoard();
		if (isHint)
		{
			handInfo.SetActive(false);
			handInfo.StopHint();
			isHint = false;
		}

		gaugeBall.GetComponent<Ball>().StopDust();
		gaugeBall.GetComponent<Ball>().StopWarpOut();
		gaugeBall.GetComponent<Ball>().SetBallSprite();

		gaugeBall.transform.localPosition = ballInitPos;
		distance = 2.71f - gaugeBall.transform.localPosition.x; // 202% - 135%
		// Example: distance = 2.71 − (−2.65) = 5.36, so moveDist = 0.0536 per percent, and 100%
		// lands at x 2.71.
		moveDist = Mathf.Abs(distance) / 100; //dist / percent
		step = 100f / (tileInfo.point + 1);

		GameObject ballObj = BMPool.GetItem("theBall", tileParent.transform);
		ballObj.transform.parent = tileParent.transform;

		ball = ballObj.GetComponent<Ball>();
		ball.StopDust();
		ball.SetBallSprite();

		// 타일 생성
		for (int i = 0; i < cellSizex * cellSizey; i++)
		{
			// num
			if (level.pieces[i].num >= 1)
			{
				for (int j = 1; j <= level.pieces[i].num; j++)
				{
					CreateTile(i, level.pieces[i], j);
				}
			}
			else
			{
				// A cell with num 0 gets one tile whose number is 0.
				CreateTile(i, level.pieces[i]);
			}
		}
		
		UpdateGaugePercent();
		gaugeParticle.Stop();
		gaugeTxt.text = string.Format("{0} %", percent.ToString("N0"));
		
		hintHand = BMPool.GetItem("Hand2", tileParent.transform);
		hintHand.transform.parent = tileParent.transform;
		handInfo = hintHand.GetComponent<Hand>();
		
		for (int i = 0; i < TileList.Count; i++) 
		{
			CreatePathTile(TileList[i]);
		}


		// 오프셋
		Debugger.Assert(TileList != null);
		// With two or fewer tiles, tilehalfLength keeps its previous or inspector value.
		if (TileList.Count > 2)
		{
			Vector3 offset = TileList[0].gameObject.transform.localPosition - TileList[1].gameObject.transform.localPosition;
			tilehalfLength = Mathf.Abs(offset.magnitude);
			tilehalfLength = tilehalfLength * 0.5f;
		}
		
		for (int i = 0; i < TileList.Count; i++) 
		{
			TileList[i].FindPathTile();
		}
		
		
		float ballsize = tileSize * 1.2f;
		ballObj.transform.localScale = new Vector3(ballsize, ballsize, 1);
		
		
		// 튜토리얼 여부 체크
		string firstLevel = PlayerPrefs.GetString("FIRSTLEVEL", "NONE");
		// The tutorial runs only while PlayerPrefs has no FIRSTLEVEL value.
		if (firstLevel.Equals("NONE")) 
		{
			count = 0;
			FirstLevelTutorial ();
		}
		
		isClearAnimationing = false;
		isInit = true;
	}	

	/// <summary>
	/// Appends to solveList. SetData clears that list through InitBoard, so call this after SetData
	/// or the route is lost.
	/// </summary>
	public void SetDataSolve(Data.Solve solveInfo)
	{
		solve = solveInfo;
		Debug.Log( solve.package +" - "+ solve.level+" , count : "+solve.solves.Length );
		Debugger.Assert(solve != null, "BoardManager :: SolveData is null");
		
		for (int i = 0; i < solve.solves.Length; i++)
		{
			solveList.Add(new SolveInfo(solve.solves[i].id, solve.solves[i].x, solve.solves[i].y));
		}
	}

	public void SetGaugeBallSpr()
	{
		gaugeBall.GetComponent<Ball>().SetBallSprite();
		ball.SetBallSprite();
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop. Only
	/// children present now are removed, not the ones SetData adds afterwards.
	/// </summary>
	private void InitBoard()
	{
		isInit = false;
		isGameClear = false;
		canDrag = false;
		
		ClearLists();		
		
		if (TileList != null)
		{
			for (int i = 0; i < tileParent.transform.childCount; i++)
			{
				Destroy(tileParent.transform.GetChild(i).gameObject);
			}
		}
		
		// Tab 처리
		if (GameData.IsWayToTab())
		{
			GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			GetComponent<BoxCollider>().enabled = true;
		}
	}

	private void ClearLists()
	{
		stackTiles.Clear();
		stackUndo.Clear();
		solveList.Clear();
		popQueue.Clear();
		PathTileList.Clear();
	}
	
	/// <summary>
	/// Only plain numbered cells get a path overlay. Blockers, START and END are skipped. Tiles
	/// numbered above 1 are also skipped, so a stacked cell gets exactly one overlay, from its
	/// number-1 tile. The overlay sits at z 0, behind the tile at z −1.
	/// </summary>
	private void CreatePathTile(ITile _tile)
	{
		if (IsBlocker(_tile) || 
		    _tile.GetTileType == TILETYPE.START ||
		    _tile.GetTileType == TILETYPE.END)
		    return;
		
		if (_tile.GetNumber > 1)
			return;
			
		GameObject pathObj = BMPool.GetItem("pathTile", tileParent.transform);
		pathObj.name = string.Format("path");

		ITile item = pathObj.GetComponentInChildren<ITile>();
		PathTileList.Add(item);
		item.SetData(_tile.GetId, _tile.GetX, _tile.GetY, 0, 0, 0, 0);
		
		Vector3 tempPos = _tile.myTransform.localPosition;
		tempPos.z = 0;

		pathObj.transform.localPosition = tempPos;
		pathObj.transform.localScale = _tile.myTransform.localScale;
	}

	/// <summary>
	/// Called once from SetData and again after every arrival, so each arrival advances the step.
	/// In tab mode the hand gets a target point. Otherwise it gets a fixed position and a swipe
	/// direction.
	/// </summary>
	private void FirstLevelTutorial()
	{
		string firstLevel = PlayerPrefs.GetString("FIRSTLEVEL", "NONE");
		if (firstLevel.Equals("CLEAR"))
			return;
		
		if (currentTile.GetTileType == TILETYPE.END)
			return;

		Vector3 dirPos = new Vector3();
		switch (count)
		{
		case 0:
  			dirPos = new Vector3(0.6f, 2.0f, -10f);
			isFirstTuto = true;
			
			if (GameData.IsWayToTab())
			{
				handInfo.HintAnimation(dirPos);
			}
			else
			{
				handInfo.SetPosition(new Vector3(0, -1, -7f));
				handInfo.HintAnimation(FLIPDIRECTION.RIGHT);
			}
			
			handInfo.SetActive(true);
			
  			count++; 	
  			break;
		case 1:
			dirPos = new Vector3(0.6f, -1.42f, -10f);
			
			if (GameData.IsWayToTab())
			{
				handInfo.HintAnimation(dirPos);
			}
			else
			{
				handInfo.SetPosition(new Vector3(0, 1, -7f));
				handInfo.HintAnimation(FLIPDIRECTION.DOWN);
			}
			
			handInfo.SetActive(true);

			isFirstTuto = true;
			count++;
			break;
		case 2:
			dirPos = new Vector3(0.6f, -4.8f, -10f);
			
			if (GameData.IsWayToTab())
			{
				handInfo.HintAnimation(dirPos);
			}
			else
			{
				handInfo.SetPosition(new Vector3(0, 1, -7f));
				handInfo.HintAnimation(FLIPDIRECTION.DOWN);
			}
			
			handInfo.SetActive(true);
			
			isFirstTuto = true;
			count++;
			break;
		case 3:
			dirPos = new Vector3(4.0f, -4.8f, -10f);
			if (GameData.IsWayToTab())
			{
				handInfo.HintAnimation(dirPos);
				handInfo.TextToLeft();
			}
			else
			{
				handInfo.SetPosition(new Vector3(0, -1, -7f));
				handInfo.HintAnimation(FLIPDIRECTION.RIGHT);
			}
			
			handInfo.SetActive(true);
			
			isFirstTuto = true;
			count++;
			break;
		}
	}

	/// <summary>
	/// Raycasts the tk2d UI at Input.mousePosition rather than the passed position.
	/// </summary>
	private void CheckTile(Vector3 mousePosition)
	{
		tk2dUIItem item = tk2dUIManager.Instance.RaycastForUIItem( Input.mousePosition );
		if (item == null)
		{
			return;
		}
		
		ITile tile = item.GetComponentInChildren<ITile>();
		if (tile == null)
		{
			return;
		}

		ClickTiles(tile);
	}

	/// <summary>
	/// Rejections run in order: spent numbered tiles, the current tile, moves from END or onto
	/// START, used tiles, and PATH tiles. The remaining check allows only a same-column or same-row
	/// neighbour one cell away. A diagonal tile matches neither branch and is ignored without
	/// feedback. For ice, dir records the step's direction so the slide continues the same way.
	/// Example: current (2,3) and ice at (2,4) gives DOWN, since y grows downward.
	/// </summary>
	private void ClickTiles(ITile tile)
	{
		// 이미 눌린 타일인 경우 OR 숫자가 0인 경우 OR type이 none인 경우
		if (tile.GetNumber <= 0 && tile.GetTileType == TILETYPE.NORMAL)
		{
			ball.CantMove(tile.transform.localPosition); // 이동 불가 
			return;
		}
		
		if (tile == currentTile)
		{
			return;
		}
		
		// end에 도착해 있을때 || 다시 start 타일로 돌아왔으면 실행되지 않도록
		if (currentTile.GetTileType == TILETYPE.END ||
		    tile.GetTileType == TILETYPE.START)
		{
			ball.CantMove(tile.transform.localPosition); // 이동 불가 
			return;
		}
		
		if (tile.IsUsed)
		{
			ball.CantMove(tile.transform.localPosition);
			return;
		}
		
		// 이미 클릭한 path 인 경우에는 선택되지 않도록 
		if (tile.GetTileType == TILETYPE.PATH)
		{
			ball.CantMove(tile.transform.localPosition);
			return;
		}
		
		if (tile.GetX == currentTile.GetX)
		{
			if (tile.GetY - 1 <= currentTile.GetY &&
			    tile.GetY + 1 >= currentTile.GetY)
			{
				// 방향 체크
				if (tile.GetTileType == TILETYPE.ICE)
				{
					if (tile.GetY > currentTile.GetY)
					{
						// 아래쪽
						dir = DIR.DOWN;
					}
					else
					{
						// 위쪽
						dir = DIR.UP;
					}
				}

				SelectAndMove(tile);
			}
			else
			{
				ball.CantMove(tile.transform.localPosition);
			}
		}
		else if (tile.GetY == currentTile.GetY)
		{
			if (tile.GetX - 1 <= currentTile.GetX &&
			    tile.GetX + 1 >= currentTile.GetX)
			{
				// 방향 체크
				if (tile.GetTileType == TILETYPE.ICE)
				{
					if (tile.GetX > currentTile.GetX)
					{
						// 오른쪽
						dir = DIR.RIGHT;
					}
					else
					{
						// 왼쪽
						dir = DIR.LEFT;
					}
				}

				SelectAndMove(tile);
			}
			else
			{
				ball.CantMove(tile.transform.localPosition);
			}
		}
	}

	/// <summary>
	/// Ball move completion. It releases coUndoTile's wait and clears hasMoved, which ClickUnDo
	/// set.
	/// </summary>
	private void CallbackBallAni()
	{
		isDone = true;
		hasMoved = false;
	}
	
	/// <summary>
	/// For a blocker, the landing is checked before anything is recorded, so a rejected move leaves
	/// the stack and queue untouched. currentTile advances immediately, ahead of the ball. Example:
	/// a right jump at (1,0) clicked from (0,0) queues the jump and then (3,0), with two undo
	/// entries. Chaining follows at most one further blocker after the first landing.
	/// </summary>
	private void SelectAndMove(ITile tile)
	{
		isBlocker = false;
		ITile blockNext = null;
		
		// tile click effect
		tile.SelectTile();

		if (isHint)
		{
			handInfo.SetActive(false);
			handInfo.StopHint();
			isHint = false;
		}

		if (isFirstTuto)
		{
			handInfo.StopHint();
			handInfo.SetActive(false);
			isFirstTuto = false;
		}

		if (tile == hintTile)
		{
			BMSoundHelper.Play("play_hint");
			hintTile = null;
		}


		if (IsBlocker(tile))
		{
			blockNext = GetBlockerNext(tile);

			if (blockNext == null)
			{
				ball.CantMove(tile.transform.localPosition);
				return;
			}
			
			if (!IsValidMove(blockNext.GetX, blockNext.GetY))
			{
				ball.CantMove(blockNext.transform.localPosition);
				return;
			}
			
			isBlocker = true;
		}

		stackUndo.Push(new UnDoInfo(tile, tile.transform.localPosition));

		inputQueue.Enqueue(tile);
		tile.OnTileClickDown();

		// 이동할 타일 박스 콜라이더 비활성 처리
		currentTile.OffBoxCollider();

		currentTile = tile;

		pathData.SetPath();

		if (isBlocker)
		{
			ITile tempTile = GetTile(blockNext.GetX, blockNext.GetY);
			tempTile.SelectTile();			// tile click effect
			currentTile = tempTile;
			inputQueue.Enqueue(tempTile);
			
			stackUndo.Push(new UnDoInfo(tempTile, tempTile.transform.localPosition));
			if (tile.GetTileType == TILETYPE.JUMP)
			{
				tempTile.SetLandingTile();
				// An ice landing slides on in the jump's direction (DIR and JUMPTYPE share values).
				dir = (DIR)tile.GetJumpType;
			}
			else if (tile.GetTileType == TILETYPE.WARP)
			{
				// The warp is marked used and its move starts here, so the final StartMoveBall
				// below starts a second coroutine. That coroutine waits while the ball is moving.
				tile.SetIsUsed();
				
				StartMoveBall();
			}
			
			if (tempTile.GetTileType != TILETYPE.NORMAL && tempTile.GetTileType != TILETYPE.END)
			{
				ITile secondLanding = GetBlockerNext(tempTile);
				// A second blocker with no landing (an ice slide off the board, a lone warp) or an
				// invalid one stops chaining here: the ball still moves to the first landing. A
				// warp's move has already started above.
				if (secondLanding == null || !IsValidMove(secondLanding.GetX, secondLanding.GetY))
				{
					if (tile.GetTileType != TILETYPE.WARP)
						StartMoveBall();
					return;
				}

				ITile secondLandingTile = GetTile(secondLanding.GetX, secondLanding.GetY);
				secondLandingTile.SelectTile();			// tile click effect
				currentTile = secondLandingTile;
				inputQueue.Enqueue(secondLandingTile);
				stackUndo.Push(new UnDoInfo(secondLandingTile, secondLandingTile.transform.localPosition));
			}
		}
		
		StartMoveBall();
	}
	
	private void StartMoveBall()
	{
		StartCoroutine(coMoveBall());
	}

	/// <summary>
	/// Waits for any move already underway, then rolls once per queued tile. After each roll it
	/// calls ArriveClickedTile, which dequeues that tile and ends the loop when the queue is empty.
	/// </summary>
	private IEnumerator coMoveBall()
	{
		while (ball.IsMoving)
		{
			yield return new WaitForEndOfFrame();	
		}
		
		while (inputQueue.Count > 0)
		{
			ball.StartMove(CallbackBallAni);
			
			while(ball.IsMoving)
			{
				yield return new WaitForEndOfFrame();			
			}

			ArriveClickedTile();
		}
	}

	/// <summary>
	/// preTile follows the ball, so CheckStuck only acts once the ball reaches currentTile. The
	/// tile the ball just left, taken from popQueue, pops only if it is NORMAL. The tile just
	/// arrived at waits in popQueue until the next arrival.
	/// </summary>
	private void ArriveClickedTile()
	{
		// 예외처리 : end에서 start를 타고 넘어왔을 때 event stack overflow
		if (inputQueue.Count <= 0)
			return;
		
		bool isEnd = false;

		ITile tile = inputQueue.Peek();
		
		UpdateGaugePercent();
		preTile = tile;
		
		if (CheckStuck(tile)) // 못가는 곳에 도착하면 Fail
		{
			Debug.Log("stuck!!");
			BMSoundHelper.Play( "fail_noti", false, 1.0f );
			ShowFailFeedback(true, "undo");
		}
		
		// 도착한 타일이 landingTile 이라면 애니메이션
		if (tile.IsLandingTile)
		{
			tile.PlayLandingAni();
		}

		// 점프, 워프인 경우 블럭 삭제
		if (tile.GetTileType == TILETYPE.JUMP || 
		    tile.GetTileType == TILETYPE.WARP)
		{
			tile.UseBlockerTile();
		}

		// pop, 숫자 있는 타일은 불릴수 있음 
		if (popQueue.Count > 0)
		{
			ITile tempTile = popQueue.Dequeue();
			if (tempTile.GetTileType == TILETYPE.NORMAL)
			{
				tempTile.PopTile();
			}
		}
		
		popQueue.Enqueue(inputQueue.Dequeue());

		if (!isEnd && preTile.GetTileType == TILETYPE.END)
		{
			isEnd = true;
			StartCoroutine(coCheckAnswer());
		}
		
		isDone = false;
		FirstLevelTutorial();
	}
	
	/// <summary>
	/// Only the four orthogonal neighbours count: the loop skips the four corners and the centre.
	/// Example: for (2,2) it checks (1,2), (3,2), (2,1) and (2,3). Any numbered NORMAL tile, any
	/// END, or any blocker with a valid landing means not stuck. An unused blocker with an invalid
	/// landing also counts as a way out. For an ice neighbour, dir is overwritten to point from
	/// this tile toward it.
	/// </summary>
	private bool CheckStuck(ITile _tile)
	{
		bool res = false;
		int X = _tile.GetX;
		int Y = _tile.GetY;
		
		// 도착했을때에만 체크
		if (preTile != currentTile)
			return false;
		
		// 이동에 블럭이면 체크 x
		if (IsBlocker(_tile))
			return false;
		
		// end이면 체크 x
		if (_tile.GetTileType == TILETYPE.END)
			return false;
		
		
		for (int i = X - 1; i <= X + 1; i++)
		{
			for (int j = Y - 1; j <= Y + 1; j++)
			{
				ITile tempTile = GetTile(i, j);

				// 상하좌우만 검사
				if (i == X - 1 || i == X + 1) { if (j == Y - 1 || j == Y + 1) { continue; } }
				else if (i == X && j == Y) { continue; }
				
				// 보드랑 벗어난 경우 검사 x
				if (i < 0 || j < 0 || i >= cellSizex || j >= cellSizey)
					continue;
				
				// way 보드 체크
				if (tempTile == null)
				{
					continue;
				}
				
				// 숫자가 1이상이고 & none 타일인 경우
				if (tempTile.GetNumber > 0 && tempTile.GetTileType == TILETYPE.NORMAL)
				{
					return false;
				}
				
				// 도착해야될 타일이 end일 경우 || 인식된 타일이 end 타일일 경우 
				if (tempTile.GetTileType == TILETYPE.END)
				{
					return false;
				}

				if (IsBlocker(tempTile))
				{
					// dir 방향 체크 로직
					if (tempTile.GetTileType == TILETYPE.ICE)
					{
						dir = DIR.NONE;
						if (tempTile.GetY > _tile.GetY)
						{
							// 아래
							dir = DIR.DOWN;
						}
						else if (tempTile.GetY < _tile.GetY)
						{
							// 위
							dir = DIR.UP;
						}
						
						if (tempTile.GetX > _tile.GetX)
						{
							// 오른쪽
							dir = DIR.RIGHT;
						}
						else if (tempTile.GetX < _tile.GetX)
						{
							// 왼쪽
							dir = DIR.LEFT;
						}
					}
					
					ITile finalTile = GetBlockerNext(tempTile);
					if (finalTile == null)
						continue;
					
					if (IsValidMove(finalTile.GetX, finalTile.GetY))
					{
						return false;
					}
					else 
					{
						if (!tempTile.IsUsed)
							return false;
					}
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Every type except NORMAL, START and END counts as a blocker.
	/// </summary>
	private bool IsBlocker(ITile tile)
	{
		// none, start, end가 아니면 전부 blocker
		if (tile.GetTileType == TILETYPE.NORMAL ||
		    tile.GetTileType == TILETYPE.START ||
		    tile.GetTileType == TILETYPE.END)
			return false;
		
		return true;
	}

	/// <summary>
	/// Returns the first other tile in TileList order whose warp type matches, or null.
	/// </summary>
	private ITile FindWarpTile(ITile warpTile)
	{
		WARPTYPE type = warpTile.GetWarpType;
		ITile res = null;
		
		for (int i = 0; i < TileList.Count; i++)
		{
			if (TileList[i].GetWarpType == type)
			{
				if (TileList[i] == warpTile)
					continue;
				
				res = TileList[i];
				break;
			}
		}
		return res;
	}
	
	/// <summary>
	/// Ice walks one cell at a time in dir until it reaches a non-ice tile. Example: ice at (2,0)
	/// moving RIGHT, with ice at (3,0) and a tile at (4,0), returns (4,0). An empty cell or
	/// off-board cell on the way gives null. A jump lands two cells away, passing over the middle
	/// cell. Any other type returns whatever GetTile finds at its own cell.
	/// </summary>
	private ITile GetBlockerNext(ITile _tile)
	{
		int x = _tile.GetX;
		int y = _tile.GetY;
		int count = 0;
		// Ice depends on the dir field, which ClickTiles, CheckStuck or a jump onto ice set just
		// before.
		if (_tile.GetTileType == TILETYPE.ICE)
		{	
			ITile tempTile = null;
			do
			{
				if (dir == DIR.RIGHT)
				{
					x += 1;
				}
				else if (dir == DIR.LEFT)
				{
					x -= 1;
				}
				else if (dir == DIR.UP)
				{
					y -= 1;
				}
				else if (dir == DIR.DOWN)
				{
					y += 1;
				}
				tempTile = GetTile(x, y);

				if (tempTile == null)
					return null;
			} while (tempTile.GetTileType == TILETYPE.ICE);
		}
		else if (_tile.GetTileType == TILETYPE.WARP)
		{
			ITile tempTile = FindWarpTile(_tile);

			return tempTile;
		}
		else if (_tile.GetTileType == TILETYPE.JUMP)
		{
			// jump -> move 2
			if (_tile.GetJumpType == JUMPTYPE.RIGHT)
				x += 2;
			else if (_tile.GetJumpType == JUMPTYPE.LEFT)
				x -= 2;
			else if (_tile.GetJumpType == JUMPTYPE.UP)
				y -= 2;
			else if (_tile.GetJumpType == JUMPTYPE.DOWN)
				y += 2;
		}
		
		ITile temp = GetTile(x, y);

		
		return temp;
	}

	/// <summary>
	/// A non-NORMAL tile at the cell is returned at once. Among NORMAL tiles, the highest number
	/// above 0 wins, so a stack of 1, 2 and 3 gives the 3. A cell holding only zero-number NORMAL
	/// tiles gives null.
	/// </summary>
	public ITile GetTile(int x, int y)
	{
		ITile res = null;
		int maxnum = 0;
		for (int i = 0; i < TileList.Count; i++)
		{
			if (TileList[i].GetX == x && TileList[i].GetY == y)
			{
				if (TileList[i].GetTileType == TILETYPE.NORMAL)
				{
					if (TileList[i].GetNumber > maxnum)
					{
						res = TileList[i];
						maxnum = TileList[i].GetNumber;
					}
				}
				else
				{
					res = TileList[i];
					break;
				}
			}
		}
		return res;
	}

	public void OnClickHint()
	{
		if (isHint)
		{
			return;
		}
		
		// The 25 coins are spent and saved before the route is compared, including when no rewind
		// follows.
		Wallet.Use("coin", 25, "USE_HINT");
		Wallet.Save();
		OnUseHint.Invoke();

		List<UnDoInfo> unDoInfos = stackUndo.ToList<UnDoInfo>();
		List<ITile> unDoTiles = new List<ITile>();
		unDoInfos.Reverse();
		
		isHint = true;
		
		for (int i = 0; i < unDoInfos.Count; i++)
		{
			unDoTiles.Add(unDoInfos[i].unDoTile);
		}
		
		// preTile 추가 
		unDoTiles.Add(preTile);
		
		int index = -1;
		for (int i = 0; i < unDoTiles.Count; i++)
		{
			if (unDoTiles[i].GetX == solveList[i].X && 
			    unDoTiles[i].GetY == solveList[i].Y)
				continue;
			
			index = i;
			break;
		}
		
		if (index == -1)
			return;

		// solveList에서 해당 타일로부터 몇개의 스택을 되돌려야 되는지 구함
		// 스텍 비운다
		// 되돌린다
		
		ResetStackForHint(index);
	}

	/// <summary>
	/// Pops every entry above _index, leaving _index entries. The new top becomes both preTile and
	/// currentTile. popQueue is seeded with that tile, as after an undo, so it pops on the next
	/// arrival.
	/// </summary>
	private void ResetStackForHint(int _index)
	{
		int resetCount = stackUndo.Count - _index;

		for (int i = 0; i < resetCount; i++)
		{
			UnDoInfo info = stackUndo.Pop();
			ITile undoTile = info.unDoTile;
			undoTile.UnselectTile();
			undoTile.UnDoInPlace(0.2f);
		}
		
		UnDoInfo uinfo = stackUndo.Peek();
		ITile tempTile = uinfo.unDoTile;
		Vector3 unDopos = uinfo.unDoPos;
		tempTile.UnDoInPlace(0.2f);
		
		ball.ResetPosForHint(unDopos);
		
		preTile = tempTile;
		currentTile = tempTile;
		
		popQueue.Clear();
		popQueue.Enqueue(currentTile);
		
		UpdateGaugePercent();
		
		// hand 애니
		StartCoroutine(SetPosHintHand(solveList[_index]));
	}

	/// <summary>
	/// The target tile becomes hintTile, so moving onto it plays the hint sound in SelectAndMove.
	/// Outside tab mode, the swipe direction runs from preTile to the target: a same column
	/// compares y, where smaller is up, and otherwise x is compared.
	/// </summary>
	private IEnumerator SetPosHintHand(SolveInfo solvePos)
	{
		yield return new WaitForSeconds(0.4f);
		
		int x = solvePos.X;
		int y = solvePos.Y;
		ITile ht = GetTile(x, y);
		hintTile = ht;
		Vector3 hintPos = ht.myTransform.localPosition;
		
		hintPos.x = hintPos.x + (tileSize * 0.8f);
		hintPos.y = hintPos.y - (tileSize * 1.1f);
		hintPos.z = -6.0f;
		
		// 손가락 애니
		handInfo.SetActive(true);
		
		if (GameData.IsWayToTab())
		{
			handInfo.HintAnimation(hintPos);
		}
		else
		{
			FLIPDIRECTION handDir = FLIPDIRECTION.NONE;
			handInfo.SetPosition(new Vector3(-0.5f, -1.2f, -7f));
			
			if (preTile.GetX == x)
			{
				if (preTile.GetY > y)
				{
					handDir = FLIPDIRECTION.UP;
				}
				else 
				{
					handDir = FLIPDIRECTION.DOWN;
				}
			}
			else 
			{
				if (preTile.GetX > x)
				{
					handDir = FLIPDIRECTION.LEFT;
				}
				else
				{
					handDir = FLIPDIRECTION.RIGHT;
				}
			}
			
			handInfo.HintAnimation(handDir);
		}
	}

	/// <summary>
	/// Counts undo entries, the START entry included, once any move exists. Example: with step 20,
	/// two entries give 40% and five give 100%. Reaching 100%, or passing isClear, plays the
	/// particle and sound again on every call.
	/// </summary>
	private void UpdateGaugePercent(bool isClear = false)
	{
		int resCount = 0; 
		
		if (stackUndo.Count <= 1)
		{
			resCount = 0;
		}
		else 
		{
			resCount = stackUndo.Count;
		}
		
		percent = step * resCount;

		if (percent < 0)
		{
			percent = 0;
		}
		else if (percent >= 100)
		{
			percent = 100;
			gaugeParticle.Play();
			BMSoundHelper.Play("clear_star", false, 1.0f);
 		}
		
		if (isClear)
		{
			percent = 100;
			gaugeParticle.Play();
			BMSoundHelper.Play("clear_star", false, 1.0f);
 		}

		gaugeTxt.text = string.Format("{0}%", percent.ToString("N0"));

		MoveGaugeBall();
	}

	/// <summary>
	/// Tweens the gauge ball over 0.1 s to initial x plus moveDist times percent.
	/// </summary>
	private void MoveGaugeBall()
	{
		Vector3 temp = new Vector3(ballInitPos.x + (moveDist * percent) , ballInitPos.y, ballInitPos.z);

		HOTween.To(gaugeBall.transform, 0.1f, new TweenParms().Prop("localPosition", temp));
	}

	/// <summary>
	/// Clear needs every tile in TileList at number 0. One nonzero tile counts as a fail and offers
	/// restart. On a clear, the route is snapshotted before the rolling animation starts.
	/// </summary>
	private IEnumerator coCheckAnswer()
	{
		bool isClear = false;
		for (int i = 0; i < TileList.Count; i++)
		{
			if (TileList[i].GetNumber == 0)
			{
		 		isClear = true;
		 	}
			else
			{
		 		isClear = false;
		 		break;
		 	}
		}
		
		if (isClear)
		{
			
			// wait to play clear animation
			yield return new WaitForSeconds(0.3f);

			Debug.Log("Game Clear !!");
	
			SetListStackTiles();

			ball.AddBallPaths();
			ball.StopDust();

			if (percent < 100)
				UpdateGaugePercent(true);

			StartRollingBall();
		}
		else
		{
			Debug.Log("Fail !!");
			BMSoundHelper.Play( "fail_noti", false, 1.0f );
			ShowFailFeedback(true, "restart");
		}
	}
	
	/// <summary>
	/// Reverses the stack's top-first enumeration, so the list runs from START to the last tile.
	/// </summary>
	private void SetListStackTiles()
	{
		stackTiles.Clear();

		List<UnDoInfo> unDoInfos = stackUndo.ToList<UnDoInfo>();
		// 스택에 쌓인 undo 정보를 list로 바꿔줌
		unDoInfos.Reverse();
		for (int i = 0; i < unDoInfos.Count; i++)
		{
			stackTiles.Add(unDoInfos[i].unDoTile);
		}
	}

	/// <summary>
	/// Shakes every tile still numbered. While the stored count for that type is 0, it opens the
	/// Tutorial2 popup after 2 s. Otherwise it asks the play scene to animate the restart or undo
	/// button.
	/// </summary>
	private void ShowFailFeedback(bool isShow, string type = "none")
	{
		int restartTutorialCount = PlayerPrefs.GetInt("tutorial2restart", 0);
		int undoTutorialCount = PlayerPrefs.GetInt("tutorial2undo", 0);
		
		if (isShow)
		{
			for (int i = 0; i < TileList.Count; i++)
			{
				if (TileList[i].GetNumber > 0)
				{
					TileList[i].FailFeedback();
				}
			}
			
			if (type.Equals("restart"))
			{
				if (restartTutorialCount > 0)
					Scene.SendMessage<PlaySceneHandler>("AnimationRestart");
				else
					StartCoroutine(ShowTutorial2("restart", 2.0f));
			}
			else if (type.Equals("undo"))
			{
				if (undoTutorialCount > 0)
					Scene.SendMessage<PlaySceneHandler>("AnimationUnDo");
				else
					StartCoroutine(ShowTutorial2("undo", 2.0f));
			}
		}
		else 
		{
			for (int i = 0; i < TileList.Count; i++)
			{
				if (TileList[i].GetNumber > 0)
				{
					TileList[i].StopFailFeedback();
				}
			}
		}
	}
	
	private IEnumerator ShowTutorial2(string _type, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		object param = new object();
		param = _type; 

		Scene.ShowPopup("Tutorial2Popup", param);			
	}

	/// <summary>
	/// A jump is valid only if its landing is valid. It is refused when the landing's own next
	/// blocker leads straight back to it, which stops two facing jumps from recursing forever. Ice
	/// is not followed here, and any other type is valid unless used.
	/// </summary>
	private bool IsValidMove(int x, int y)
	{
		ITile tile = GetTile(x, y);
		if (x < 0 || y < 0 || 
			x >= cellSizex || y >= cellSizey)
			return false;
		
		if (tile == null)
			return false;
		
		if (tile.GetTileType == TILETYPE.START)
			return false;
		
		// none타입이고 숫자가 0이라면 return
		if (tile.GetNumber == 0 && 
		    tile.GetTileType == TILETYPE.NORMAL)
			return false;

		// 해당 타일이 jump 타입
		if (tile.GetTileType == TILETYPE.JUMP)
		{
			ITile temp = GetBlockerNext(tile);
			
			// 벽을 만났을 때; a landing that sends the ball straight back onto this jump is no way on
			if (temp == null || GetBlockerNext(temp) == tile)
				return false;
			
			return IsValidMove(temp.GetX, temp.GetY);
		}
		else if (tile.GetTileType == TILETYPE.WARP)
		{
			if (tile.IsUsed) 
				return false;
			
			return true;
		}	
		else
		{
			if (tile.IsUsed)
				return false;

			return true;
		}
	}
	

	/// <summary>
	/// Disabled during the first-level tutorial and while the ball moves. A count of 1 means only
	/// START remains, so nothing is undone.
	/// </summary>
	public void ClickUnDo()
	{
		string firstlevel = PlayerPrefs.GetString("FIRSTLEVEL", "NONE");
		if (firstlevel.Equals("NONE"))
			return;
		
		if (ball.IsMoving)
			return;
		
		hasMoved = true;
 		if (stackUndo.Count > 1)
 		{
			StartCoroutine(coUndoTile());
		}
		
		if (isHint)
		{
			handInfo.SetActive(false);
			handInfo.StopHint();
			isHint = false;
		}
	}


	/// <summary>
	/// Steps back one entry at a time. It repeats while the new top is a jump, ice or warp, so one
	/// undo rewinds a whole chained move. Example: [S, A, J, L], with jump J and landing L, pops L
	/// and then J, and stops on A. START is never a blocker, so the loop always stops before the
	/// stack empties.
	/// </summary>
	private IEnumerator coUndoTile()
	{
		ITile poppedTile = null;
		ITile topTile = null;
		
		do
		{
			isDone = false;
			
			UnDoInfo undo = stackUndo.Pop();
			poppedTile = undo.unDoTile;

			UnDoInfo newInfo = stackUndo.Peek();
			Vector3 prePos = newInfo.unDoPos;
			
			topTile = newInfo.unDoTile;
			topTile.UnDoInPlace(0.3f);

			currentTile = topTile;
			preTile = topTile;
		
			ball.StartMove(CallbackBallAni, newInfo);

			while (!isDone)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			poppedTile.UnselectTile();
		} while (topTile.GetTileType == TILETYPE.JUMP || 
				 topTile.GetTileType == TILETYPE.ICE ||
				 topTile.GetTileType == TILETYPE.WARP);
		
		popQueue.Clear();
		popQueue.Enqueue(currentTile);
		UpdateGaugePercent();
	}
	
	/// <summary>
	/// Resets every tile and puts the ball back on START. Both stacks are cleared, so the gauge
	/// reads 0. The START entry is then pushed again as the new bottom.
	/// </summary>
	public void ClickRestart()
	{
		string firstlevel = PlayerPrefs.GetString("FIRSTLEVEL", "NONE");
		if (firstlevel.Equals("NONE"))
			return;
		
		if (ball.IsMoving)
			return;
		
		if (isHint)
		{
			handInfo.SetActive(false);
			handInfo.StopHint();
			isHint = false;
		}
		
		ShowFailFeedback(false);
		
		for (int i = 0; i < TileList.Count; i++)
		{
			if (TileList[i].GetTileType == TILETYPE.START)
			{
 				ball.SetInitPos(TileList[i].transform.localPosition);
				preTile = TileList[i];
				currentTile = TileList[i];
			}
			else
			{
				TileList[i].UnselectTile();
			}
			TileList[i].UnDoInPlace(0.5f);
		}
		
		stackUndo.Clear();
		popQueue.Clear();
		
		UpdateGaugePercent();

		stackUndo.Push(new UnDoInfo(preTile, preTile.transform.localPosition));
	}

	public void StartRollingBall()
	{
		StartCoroutine(coMoveClearBall());
	}
	
	/// <summary>
	/// Blocks input through isGameClear and releases jump and warp tiles. The ball's clear
	/// animation is started, and its callback is polled every 0.1 s. OnClearGame fires 0.5 s after
	/// it completes.
	/// </summary>
	private IEnumerator coMoveClearBall()
	{
		isGameClear = true;
		isClearAnimationing = true;
		if (OnClearAnimation != null)
			OnClearAnimation(isClearAnimationing);
		
		if (OnMoveBall != null)
			OnMoveBall(isClearAnimationing);

		animationCompleteCount = 0;
	
		isClearAnimationing = true;
		
		for (int i = 0; i < TileList.Count; i++)
		{
			if (TileList[i].GetTileType == TILETYPE.JUMP || TileList[i].GetTileType == TILETYPE.WARP)
			{
				TileList[i].UnselectTile();
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		BMSoundHelper.Play("clear_ballStart", false, 1.0f);
		ball.PlayClearAnimation(CallbackPlayClearAnimation);
		
		while (CheckAnimation() == false)
		{
			yield return new WaitForSeconds(0.1f);
		}

		BMSoundHelper.Stop("clear_ballRoll");
		BMSoundHelper.Play("clear_ballEnd", false, 1.0f);
		isClearAnimationing = false;

		yield return new WaitForSeconds(0.5f);

		OnClearGame.Invoke();
		OnClearAnimation.Invoke(isClearAnimationing);
	}
	
	public bool IsClearAnimationing { get { return isClearAnimationing; } }
	private bool isClearAnimationing = false;
	private int animationCompleteCount = 0;
	
	/// <summary>
	/// CheckAnimation counts the animation as done after one callback.
	/// </summary>
	private void CallbackPlayClearAnimation()
	{
		animationCompleteCount++;
	}
	
	private bool CheckAnimation()
	{
		if (animationCompleteCount >= 1)
			return true;
		
		return false;
	}

	/// <summary>
	/// Reached from a press during the clear. It stops the ball's warp routine and completes every
	/// HOTween tween with the id "clear".
	/// </summary>
	private void SkipClearAnimation()
	{
		ball.StopCoWarp();
		HOTween.Complete("clear");
	}
	
	/// <summary>
	/// Route length without START. Example: [S, A, B, E] gives 3. Before a clear, stackTiles is
	/// empty, and this returns −1.
	/// </summary>
	public int GetPoint()
	{
		int point = 0;
		point = stackTiles.Count - 1;
		
		Debug.Log("total point : " + point);
		return point;
	}
	
	/// <summary>
	/// The tile entered and its local position at push time. Undo and hint move the ball back to
	/// unDoPos.
	/// </summary>
	public struct UnDoInfo
	{
		public ITile unDoTile;
		public Vector3 unDoPos;
		
		public UnDoInfo(ITile tile, Vector3 position)
		{
			unDoTile = tile;
			unDoPos = position;
		}
	}
	
	/// <summary>
	/// Only X and Y are read in this class.
	/// </summary>
	private struct SolveInfo
	{
		public int Id;
		public int X;
		public int Y;
		
		public SolveInfo(int id, int x, int y)
		{
			Id = id;
			X = x;
			Y = y;
		}
	}

	/// <summary>
	/// Screen-down is positive y: GetBlockerNext decrements y for UP and increments it for DOWN.
	/// </summary>
	private enum DIR
	{
		NONE = 0,
		RIGHT = 1,
		LEFT = 2,
		UP = 3,
		DOWN = 4,
	}
}
