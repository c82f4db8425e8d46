/*
 * Builds and edits puzzle levels and writes them to the Package.txt and Solve.txt data files.
 * RoadPack loads both files into packList and solveList. The pack and level arrows rebuild the
 * tile grid under tileParent from the chosen level; tiles are painted with the palette choice and
 * erased with a right click. AddLevel or EditLevelAndSave copy the grid back into packList, while
 * AddSolve or EditSolve record the board manager's stacked tiles as that level's solution.
 * ChangeMode switches the grid between editing and playing through the board manager, and
 * CreatePackageFile writes both lists to disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx;
using JsonFx.Json;
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine.UI;


////////////////////////////////////////////////////////////////////////////////
//
// LevelEditerHandler
//
////////////////////////////////////////////////////////////////////////////////
public class LevelEditorSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	/// <summary>
	/// Text used by the next AddPackage; SetInputContents refreshes theme and description from the
	/// UI, and inputLevel is only parsed there.
	/// </summary>
	private string inputTheme = "theme";
	private string inputDes = "description";
	private string inputLevel = "0";
	
	public string FileName = string.Empty;

	/// <summary>
	/// Every package with its levels, filled by RoadPack and written out by CreatePackageFile;
	/// currentPackIdx indexes into it.
	/// </summary>
	private List<Data.Package> packList = new List<Data.Package>();
	/// <summary>
	/// Scratch copy of the current pack's levels, rebuilt from the pack's array by AddLevel and
	/// DeleteLevel and then stored back as a new array.
	/// </summary>
	private List<Data.LevelInfo> levelList = new List<Data.LevelInfo>();
	/// <summary>
	/// One solution per level, kept in package-then-level order so that GetSolveIndex can find a
	/// level's solve by counting the levels before it.
	/// </summary>
	private List<Data.Solve> solveList = new List<Data.Solve>();

	/// <summary>
	/// Grid size in tiles; the make-board window keeps each between 2 and 10, and LevelInfo
	/// overwrites both with the loaded level's size.
	/// </summary>
	public int widthCount = 4;
	public int heightCount = 4;

	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;

	public BoardManager boardManager;
	public GameObject eTilego = null;
	public GameObject makeboardWnd;
	public tk2dTextMesh widthTextMesh;
	public tk2dTextMesh heightTextMesh;
	
	/// <summary>
	/// In EDITOR, clicks paint and erase tiles; in PLAY the board manager runs the grid and Update
	/// does nothing.
	/// </summary>
	private MODE editorMode;

	private int inputPackage = 0;
	/// <summary>
	/// Zero-based pack and level indexes; they are shown and used in keys one-based.
	/// </summary>
	private int currentPackIdx = 0;
	private int currentLevelIdx = 0;


	/// <summary>
	/// Tiles of the current grid in creation order, which is also the order that pieces are written
	/// in.
	/// </summary>
	private List<editorTile> tileList = new List<editorTile>();

	/// <summary>
	/// Last palette choice, applied by OnClickEditorTile; all three start at 0.
	/// </summary>
	private int selectedTileType = 0;
	private int jumpTileType = 0;
	private int warpTileType = 0;

	public GameObject goBoard;
	public GameObject goEditorBoard;

	public Transform tileParent;

	public Text themeTxt = null;
	public Text packageTxt = null;
	public Text levelInfoTxt = null;
	public Text descriptionTxt = null;

	RaycastHit hit;
	Ray ray;
	
	
	public void DoDataExchange()
	{
	}
	
	/// <summary>
	/// Starts in edit mode with a fresh widthCount by heightCount grid of NORMAL_1 tiles; the board
	/// manager stays disabled until ChangeMode switches to play.
	/// </summary>
	public void OnEnterScene(object param)
	{
		this.editorMode = MODE.EDITOR;
		
		this.widthTextMesh.text = widthCount.ToString();
		this.heightTextMesh.text = heightCount.ToString();
		
		CreateBoardTile();
		
		this.boardManager.enabled = false;
	}
	
	public void OnLeaveScene()
	{
		ClearBoardTile();
	}
	

	void Update()
	{
		if (this.editorMode == MODE.PLAY)
		{
			return;
		}
		
		if (this.editorMode == MODE.EDITOR)
		{
			// Releasing the right mouse button over a tile's collider sets that tile to EMPTY;
			// hits on other colliders, or no hit, are ignored.
			if(Input.GetMouseButtonUp(1))
			{
				ray = cam.ScreenPointToRay(Input.mousePosition);
                
				if(Physics.Raycast(ray, out hit))
				{
					GameObject hitObject = hit.collider.gameObject;
					editorTile tile = hitObject.GetComponent<editorTile>();
                    
					if (tile != null)
                    {
						tile.SetType((int)editorTile.EDITORTILE.EMPTY, 0, 0);
                    }
				}
			}
		}
		
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount does not shrink during the loop
	/// and every child is reached.
	/// </summary>
	private void ClearBoardTile()
	{
		for (var i = 0; i < tileParent.childCount; ++i)
		{
			Destroy(tileParent.GetChild(i).gameObject);
		}
	}
	private void CreateBoardTile()
	{
		
		GameObject go = null;
		editorTile tile = null;
		tk2dUIItem item = null;
		
		tileList.Clear();
		
		int row = 0;
		int col = 0;
		
		// Index i maps to x = i / heightCount and y = i % heightCount, so with heightCount 3 tile
		// 5 becomes x 1, y 2 and is named "1,2". Each tile's tk2dUIItem sends OnClickEditorTile to
		// this handler.
		for (int i = 0; i < widthCount * heightCount; ++i)
		{
			row = i / heightCount;
			col = i % heightCount;
			
			go = Instantiate(eTilego, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			go.transform.parent = tileParent;
			
			int xPos = row;
			int yPos = col;
			
			go.transform.localPosition = GameData.CalcPos(row, col, 0f, widthCount, heightCount);
			go.transform.localScale = GameData.CalcScale(widthCount, heightCount);
			go.name = string.Format("{0},{1}", xPos, yPos);
			
			tile = go.GetComponent<editorTile>();
			tile.SetPos(xPos, yPos);
			tile.SetType((int)editorTile.EDITORTILE.NORMAL_1, 0, 0);
			
			tileList.Add(tile);
			
			item = go.GetComponent<tk2dUIItem>();
			item.sendMessageTarget = gameObject;
			item.SendMessageOnClickMethodName = string.Format("OnClickEditorTile");
		}
	}
	
	/** 보드 클리어 정보 제작 */
	private string MakeBoardInfo()
	{
        // Builds the same JSON shape as Data.LevelInfo so that ChangeMode can deserialize it. x
        // and y are recomputed from each child's index with the CreateBoardTile formula, so child
        // order must still match creation order; answer is filled with the same number as num.
        Dictionary<string, object> board = new Dictionary<string, object>();
        
        board.Add("cellSizex", widthCount);
        board.Add("cellSizey", heightCount);
        List<object> pieces = new List<object>();

        editorTile tile = null;
        
		for (int i = 0; i < tileParent.childCount; ++i)
		{
			Dictionary<string, object> piece = new Dictionary<string, object>();
			piece.Add("x", (i / heightCount));
			piece.Add("y", (i % heightCount));
            
			tile = tileParent.GetChild(i).GetComponent<editorTile>();
			piece.Add("type", tile.GetTileType);
			piece.Add("jumpDir", tile.GetJumpType);
			piece.Add("warpCol", tile.GetWarpType);
			piece.Add("num", tile.GetNumber);
			piece.Add("answer", tile.GetNumber);
            
            pieces.Add(piece);
		}
		
		board.Add("pieces", pieces);
		
        string jsonBoard = JsonWriter.Serialize(board);
        
        return jsonBoard;
	}
	
	// 정답 테이블에 정보 추가
	public void AddSolve()
	{
		// Captures the board manager's stacked tiles, in stack order, as the solution for the
		// current pack and level; the key is one-based, so pack index 0, level 2 gives "pack 1 -
		// Level 3".
		Data.Solve solve = new Data.Solve();
		
		int convertPackage = currentPackIdx + 1;
		int convertLevel = currentLevelIdx + 1;
		
		solve.key = string.Format("pack {0} - Level {1}", convertPackage, convertLevel);
		solve.id = this.solveList.Count;
		solve.package = currentPackIdx;
		solve.level = currentLevelIdx;
		solve.solves = new Data.solveInfo[this.boardManager.GetStackTile.Count];
		
		for (int i = 0; i < this.boardManager.GetStackTile.Count; ++i)
		{	
			solve.solves[i] = new Data.solveInfo();
			solve.solves[i].id = i;
			solve.solves[i].x = this.boardManager.GetStackTile[i].GetX;
			solve.solves[i].y = this.boardManager.GetStackTile[i].GetY;
		}
		
		// insertPos counts the solves that sort before the new one: a lower package, or the same
		// package with a lower level. With solves for (0,0), (0,1) and (1,0), a new (0,2) goes in
		// at 2. A solve with the same package and level is not counted, so the new one lands
		// before it.
		int insertPos = 0;
		
		for (int i = 0; i < this.solveList.Count; ++i)
		{
			if (this.solveList[i].package < solve.package)
			{
				++insertPos;
            }
			else if (this.solveList[i].package == solve.package)
			{
				if (this.solveList[i].level < solve.level)
				{
					++insertPos;
				}
				else
				{
					continue;
				}
			}
			else
			{
				continue;
			}
		}
		
		this.solveList.Insert(insertPos, solve);
		
		Debug.Log("Solve : " + solve.package + " - " + solve.level + " Save.");
	}
	
	/// <summary>
	/// Renumbers ids to list positions, then writes the whole list as JSON to Solve.txt under the
	/// current data postfix; the path is relative to the working directory, while RoadPack reads
	/// under Application.dataPath.
	/// </summary>
	private void SaveSolve()
	{
		for (int i = 0; i < this.solveList.Count; ++i)
		{
            this.solveList[i].id = i;
        }
        
		string path = string.Format("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/Solve.txt");
		
		string jsonSolve = JsonWriter.Serialize(this.solveList);
        System.IO.File.WriteAllText(path, jsonSolve);
        
        Debug.Log("Save Solve : " + jsonSolve);
	}
	
	private void DeleteSolve()
	{
		int deleteIndex = 0;
		
		// The index comes from currentLevelIdx and the counts of levels before it, which removing
		// the current level in DeleteLevel does not change.
		deleteIndex = GetSolveIndex();
		
		Debugger.Assert(deleteIndex == this.solveList[deleteIndex].id, "Not Matched Solve File. Please Confirm.");
		
		this.solveList.RemoveAt(deleteIndex);
		
		// The pack's later solves move down one level with their levels, so they keep in step.
		for (int i = 0; i < this.solveList.Count; ++i)
        {
            this.solveList[i].id = i;
			if (this.solveList[i].package == currentPackIdx && this.solveList[i].level > currentLevelIdx)
			{
				--this.solveList[i].level;
				this.solveList[i].key = string.Format("pack {0} - Level {1}", currentPackIdx + 1, this.solveList[i].level + 1);
			}
        }
        
		Debug.Log("Delete Solve Index : " + deleteIndex);
	}
	
	public void EditSolve()
	{
		// Overwrites the solve at the current level's running position in place; its slot in
		// solveList does not move.
		int editIndex = GetSolveIndex();
		
		int convertPackage = currentPackIdx + 1;
		int convertLevel = currentLevelIdx + 1;
		
		this.solveList[editIndex].key = string.Format("pack {0} - Level {1}", convertPackage, convertLevel);
		this.solveList[editIndex].id = this.solveList[editIndex].id;
		this.solveList[editIndex].package = currentPackIdx;
		this.solveList[editIndex].level = currentLevelIdx;
		
		Debug.Log("stack count : " + this.boardManager.GetStackTile.Count);
		
		// The old steps are replaced by the current stack, which may have a different length.
		this.solveList[editIndex].solves = new Data.solveInfo[this.boardManager.GetStackTile.Count];
		
		for (int i = 0; i < this.boardManager.GetStackTile.Count; ++i)
		{
			this.solveList[editIndex].solves[i] = new Data.solveInfo();
			this.solveList[editIndex].solves[i].id = i;
			this.solveList[editIndex].solves[i].x = this.boardManager.GetStackTile[i].GetX;
			this.solveList[editIndex].solves[i].y = this.boardManager.GetStackTile[i].GetY;
        }
        
		Debug.Log("Edit Solve  : " + convertPackage + " - " + convertLevel);
	}
	
	/// <summary>
	/// Renumbers every solve id to its position, then returns the number of levels in all earlier
	/// packs plus currentLevelIdx. With packs of 3 and 4 levels, pack 1 level 2 gives 3 + 2 = 5.
	/// The break leaves only the inner loop; the outer loop ends anyway, because the current pack
	/// is the last one it visits.
	/// </summary>
	private int GetSolveIndex()
	{
		for (int i = 0; i < this.solveList.Count; ++i)
        {
            this.solveList[i].id = i;
        }
		
		int totalLevelIndex = 0;
		
		for (int i = 0; i <= currentPackIdx; ++i)
		{
			for (int j = 0; j < this.packList[i].levels.Length; ++j)
			{
				if ((i == currentPackIdx) && (j == currentLevelIdx))
				{
					break;
				}
				
				++totalLevelIndex;
			}
		}
		
		return totalLevelIndex;
	}
	
	/// <summary>
	/// Replaces both lists with the contents of Package.txt and Solve.txt for the current data
	/// postfix, and the read throws if either file is absent. The current indexes are left
	/// unchanged.
	/// </summary>
	public void RoadPack()
	{
		string packageJson = System.IO.File.ReadAllText(Application.dataPath + "/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/Package.txt");
		Data.Package[] convertPack = JsonFx.Json.JsonReader.Deserialize<Data.Package[]>(packageJson);
		this.packList = new List<Data.Package>(convertPack);
        
		string solveJson = System.IO.File.ReadAllText(Application.dataPath + "/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/Solve.txt");
		Data.Solve[] convertSolve = JsonFx.Json.JsonReader.Deserialize<Data.Solve[]>(solveJson);
		this.solveList = new List<Data.Solve>(convertSolve);
        
		Debug.Log("Road Packages : " + DataContainer<Data.Root>.GetPostfix() + " :: " + packList.Count + " , Solves : " + this.solveList.Count);
	}
	
	public void ChangeMode()
	{
		if (editorMode == MODE.EDITOR)
		{
			this.goEditorBoard.SetActive(false);
			this.goBoard.SetActive(true);
			
			boardManager.enabled = true;
			
			// The grid goes through JSON to become a Data.LevelInfo, which the board manager then
			// loads in EDITOR game mode.
			string boardJson = MakeBoardInfo();
			
			Data.LevelInfo level = JsonFx.Json.JsonReader.Deserialize<Data.LevelInfo>(boardJson);
			GameManager.BM.SetData(level, GAMEMODE.EDITOR);
			
			editorMode = MODE.PLAY;
		}
		else if (editorMode == MODE.PLAY)
		{
			// Returning to edit mode only swaps the boards back; the editor tiles keep what they
			// had before play.
			this.boardManager.enabled = false;
			this.goEditorBoard.SetActive(true);
			this.goBoard.SetActive(false);
			
			editorMode = MODE.EDITOR;
		}
	}
	
	public void SetInputContents()
	{
		inputTheme = themeTxt.text;
		inputDes = descriptionTxt.text;
	}
	
	/// <summary>
	/// Opens the size window; size changes take effect only when its confirm button reaches
	/// OnClickMakeBoardWnd.
	/// </summary>
	public void MakeBoard()
	{
		this.widthTextMesh.text = widthCount.ToString();
		this.heightTextMesh.text = heightCount.ToString();
		this.makeboardWnd.SetActive(true);
	}
	
	public void PackMoveLeft()
	{
		// Stays on the first pack but always resets to level 0 and reloads the grid; LevelInfo
		// needs the chosen pack to have at least one level.
		if (currentPackIdx > 0)
		{
			--currentPackIdx;
		}
		currentLevelIdx = 0;
		LevelInfo();
	}
	
	public void PackMoveRight()
	{
		if (currentPackIdx < this.packList.Count - 1)
		{
			++currentPackIdx;
		}
		currentLevelIdx = 0;
		LevelInfo();
	}
	
	public void LevelMoveLeft()
	{
		if (currentLevelIdx > 0)
		{
			--currentLevelIdx;
		}
		
		LevelInfo();
	}
	
	public void LevelMoveRight()
	{
		// Stops at the pack's last level; LevelInfo then reloads the grid even when the index did
		// not move.
		if (currentLevelIdx < this.packList[currentPackIdx].levels.Length - 1)
		{	
			++currentLevelIdx;		
		}
		
		LevelInfo();
	}
	
	public void DeleteLevel()
	{
		// Removes the current level from its pack and renumbers the remaining ids to 0..n-1 before
		// storing them as a new array.
		this.levelList = new List<Data.LevelInfo>(this.packList[currentPackIdx].levels);
        
		this.levelList.RemoveAt(currentLevelIdx);
        
		for (int i = 0; i < this.levelList.Count; ++i)
        {
            this.levelList[i].id = i;
        }
        
        this.packList[currentPackIdx].levels = this.levelList.ToArray();
        
		Debug.Log("Delete : " + currentLevelIdx);
		
		// DeleteSolve runs before currentLevelIdx moves, because it uses the removed level's index
		// both to find the solve and to shift the later levels.
		DeleteSolve();
		
		// Deleting the pack's last level leaves the level before it current.
		if (currentLevelIdx > 0 && currentLevelIdx == this.levelList.Count)
		{
			--currentLevelIdx;
		}
	}
	
	public void AddPackage()
	{
		// Appends an empty pack with id = count and the name "Package N", where N = count + 1, and
		// makes it current at level 0. LevelInfo indexes levels[0], so the pack needs a level from
		// AddLevel before the arrows can show it.
		int count = this.packList.Count;
		
		int convertLevel = int.Parse(inputLevel);
		
		int convertPackage = count + 1;
		
		
		Data.Package pack = new Data.Package();
		
		pack.id = count;
		pack.theme = inputTheme;
		pack.package = string.Format("Package " + convertPackage);
		pack.description = inputDes;
		pack.levels = new Data.LevelInfo[0];
		
		
		this.packList.Add(pack);
		
		this.currentPackIdx = count;
		this.currentLevelIdx = 0;
		
		Debug.Log("Create pack : " + pack.package);
	}
	
	public void AddLevel()
	{
		this.levelList = new List<Data.LevelInfo>(this.packList[currentPackIdx].levels);
		
		int addLevelInfoCount = levelList.Count;
        
		Data.LevelInfo level = new Data.LevelInfo();
        
		// Unlike solve keys, the level key uses zero-based pack and level numbers.
		level.key = string.Format("pack {0}. level {1}", currentPackIdx, addLevelInfoCount);
		level.id = addLevelInfoCount;
		level.cellSizex = widthCount;
		level.cellSizey = heightCount;
		level.point = this.boardManager.GetPoint();
		// pieces is sized from widthCount*heightCount and filled from tileList in the same order,
		// so both must describe the grid on screen.
		level.pieces = new Data.pieceInfo[widthCount*heightCount];
		
		for (int i = 0; i < this.tileList.Count; ++i)
		{
			level.pieces[i] = new Data.pieceInfo();
			level.pieces[i].x = this.tileList[i].GetX;
			level.pieces[i].y = this.tileList[i].GetY;
			level.pieces[i].type = this.tileList[i].GetTileType;
			level.pieces[i].jumpDir = this.tileList[i].GetJumpType;
			level.pieces[i].warpCol = this.tileList[i].GetWarpType;
			level.pieces[i].num = this.tileList[i].GetNumber;
			level.pieces[i].answer = this.tileList[i].GetNumber;
		}
		
		levelList.Add(level);
		
        this.packList[currentPackIdx].levels = levelList.ToArray();
    
		// The new level becomes current before AddSolve, which reads currentLevelIdx to file the
		// solution under it.
		currentLevelIdx = addLevelInfoCount;
		
		Debug.Log(level.key.ToString() + " Save ");
		AddSolve();
	}
	
	public void CreatePackageFile()
	{
		// Writes packList to Package.txt and then solveList to Solve.txt, both under the current
		// data postfix; edits reach disk only through this call.
		string path = string.Format("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/Package.txt");
		
		Debug.Log("package list :  " + packList.Count);
		
		string jsonPackage = JsonWriter.Serialize(packList);
		System.IO.File.WriteAllText(path, jsonPackage);
		Debug.Log("Create File : \n" + jsonPackage);
		SaveSolve();
	}
	
	
	
	
	
	private void LevelInfo()
	{
		// delete Board
		int levelInfoIndex = currentLevelIdx + 1;
		// Shows "<package name> - <level>" with a one-based level, removes the old tiles and
		// rebuilds the grid at the stored level's size.
		levelInfoTxt.text = packList[currentPackIdx].package + " - " + levelInfoIndex.ToString();
		
		int i = 0;
		for (i = 0; i < this.tileParent.transform.childCount; ++i)
		{
			Destroy(this.tileParent.transform.GetChild(i).gameObject);
		}
		
		Data.LevelInfo level = packList[currentPackIdx].levels[currentLevelIdx];
		
		widthCount = level.cellSizex;
		heightCount = level.cellSizey;
		
		
		GameObject go = null;
		editorTile tile = null;
		tk2dUIItem item = null;
		
		
		tileList.Clear();
		
		int row = 0;
		int col = 0;
		
		for (i = 0; i < widthCount * heightCount; ++i)
		{
			row = i / heightCount;
			col = i % heightCount;
		
			go = Instantiate(eTilego, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			go.transform.parent = tileParent;
		
			int xPos = row;
			int yPos = col;
		
			go.transform.localPosition = GameData.CalcPos(row, col, 0f, widthCount, heightCount);
			go.transform.localScale = GameData.CalcScale(widthCount, heightCount);
			go.name = string.Format("{0},{1}", xPos, yPos);
			
			tile = go.GetComponent<editorTile>();
			tile.SetPos(xPos, yPos);
			// Piece i is applied to the tile at x = i / heightCount, y = i % heightCount, so
			// stored pieces must be in that order, as AddLevel writes them.
			tile.SetDataType(level.pieces[i].type, level.pieces[i].answer,  level.pieces[i].jumpDir, level.pieces[i].warpCol);
		
			tileList.Add(tile);
		
			item = go.GetComponent<tk2dUIItem>();
			item.sendMessageTarget = gameObject;
			item.SendMessageOnClickMethodName = string.Format("OnClickEditorTile");
		}
	}
	
	public void EditLevelAndSave()
	{
		// Rewrites the current level in place from the grid and the board manager's point, and
		// sets the pack description from inputDes; id, theme and package name keep their values.
		// The matching solve is then updated.
		this.packList[currentPackIdx].id = this.packList[currentPackIdx].id;
		this.packList[currentPackIdx].theme = this.packList[currentPackIdx].theme;
		this.packList[currentPackIdx].package = this.packList[currentPackIdx].package;
		this.packList[currentPackIdx].description = inputDes;
		this.packList[currentPackIdx].levels[currentLevelIdx].cellSizex = widthCount;
		this.packList[currentPackIdx].levels[currentLevelIdx].cellSizey = heightCount;
		this.packList[currentPackIdx].levels[currentLevelIdx].point = this.boardManager.GetPoint();
		this.packList[currentPackIdx].levels[currentLevelIdx].pieces = new Data.pieceInfo[widthCount*heightCount];
		
		for (int i = 0; i < this.tileList.Count; ++i)
		{
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i] = new Data.pieceInfo();
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].x = this.tileList[i].GetX;
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].y = this.tileList[i].GetY;
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].type = this.tileList[i].GetTileType;
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].jumpDir = this.tileList[i].GetJumpType;
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].warpCol = this.tileList[i].GetWarpType;
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].num = this.tileList[i].GetNumber;
			this.packList[currentPackIdx].levels[currentLevelIdx].pieces[i].answer = this.tileList[i].GetNumber;
		}
		
		Debug.Log("edit level");
		
		EditSolve();
	}
	
	private void GetPoint()
	{
		Debug.Log("point : " + this.boardManager.GetPoint());
	}

	private void OnClickMenuTile(tk2dUIItem item)
	{
		// A palette click stores the tile's editor type and its jump and warp types for later
		// paint clicks.
		editorTile tile = item.gameObject.GetComponent<editorTile>();
		
		if (tile != null)
		{
			this.selectedTileType = tile.GetEditorType;
			this.jumpTileType = tile.GetJumpType;
			this.warpTileType = tile.GetWarpType;
		}
		
		Debugger.Assert(tile != null);
	}
	
	private void OnClickEditorTile(tk2dUIItem item)
	{
		editorTile tile = item.gameObject.GetComponent<editorTile>();
		
		if (tile != null)
		{
			// Before any palette click, all three values are 0.
			tile.SetType(this.selectedTileType, this.jumpTileType, this.warpTileType);
		}
	}
	
	private void OnClickMakeBoardWnd(tk2dUIItem item)
	{
		string name = item.gameObject.name;
		
		// confirmBtn discards the current grid and builds a new default grid at the chosen size.
		// The other buttons clamp to 2..10, so pressing widthUpBtn at 10 keeps it at 10.
		if (name.Equals("confirmBtn"))
		{
			this.editorMode = MODE.EDITOR;
			
			ClearBoardTile();
			
			CreateBoardTile();
			
			this.makeboardWnd.SetActive(false);
		}
		else if (name.Equals("widthUpBtn"))
		{
			++widthCount;
			if (widthCount > 10)
			{
				widthCount = 10;
			}
			this.widthTextMesh.text = widthCount.ToString();
		}
		else if (name.Equals("widthDownBtn"))
		{
			--widthCount;
			if (widthCount < 2)
			{
				widthCount = 2;
			}
			this.widthTextMesh.text = widthCount.ToString();
		}
		else if (name.Equals("heightUpBtn"))
		{
			++heightCount;
			if (heightCount > 10)
			{
				heightCount = 10;
			}
			
			this.heightTextMesh.text = heightCount.ToString();
		}
		else if (name.Equals("heightDownBtn"))
		{
			--heightCount;
			if (heightCount < 2)
			{
				heightCount = 2;
			}
			this.heightTextMesh.text = heightCount.ToString();
		}
	}
}
