/*
 * Builds the drawn path as PathInfo entries of previous, current and next tile, and sets each
 * tile's rail directions. SetPath rebuilds the entries from BoardManager's undo stack, reversing
 * that list before adding tiles in order. The first AddPath call only stores first. The second
 * creates an entry with first as its current tile. Each later call makes a new entry from the last
 * entry's tile and postTile. MakeRailInfo runs for each new entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PathData  {

	private List<PathData.PathInfo> PathTile = new List<PathInfo>();

	private List<ITile> HintPathTile;

	private List<RAILTYPE> RailType;

	private ITile first;

	private List<BoardManager.UnDoInfo> PathList;

	public PathData()
	{
		PathTile = new List<PathData.PathInfo>();
		HintPathTile = new List<ITile>();
		RailType = new List<RAILTYPE>();
	}

	public List<PathData.PathInfo> GetPathTile{
		get{
			return PathTile;
		}
	}
	 
	public List<ITile> GetHintPathTile{
		get{
			return HintPathTile;
		}
	}

	public List<RAILTYPE> GetRailType{
		get{
			return RailType;
		}
	}

	public void Clear()
	{
		if(PathTile != null)
		{
			PathTile.Clear();
		}	

		if(HintPathTile != null)
		{
			HintPathTile.Clear();
		}

		if(RailType != null)
		{
			RailType.Clear();
		}
	
	}

	public void SetPath()
	{
		PathList = new List<BoardManager.UnDoInfo>();
		PathList = GameManager.BM.GetStackUndo.ToList();
		PathList.Reverse();
		
		PathTile.Clear();
		
		// Clearing first makes the next AddPath start a new path.
		first = null;
		
		for(int i = 0; i < PathList.Count ; i++)
		{
			AddPath(PathList[i].unDoTile);
		}
	}
	
	public void AddPath(ITile tile)
	{	
		if(PathTile.Count > 0)
		{
			PathInfo info = new PathInfo();
			// With tiles A then B, the entry is (pre null, tile A, post B). Adding C gives (pre A,
			// tile B, post C).
			info.preTile = PathTile[PathTile.Count - 1].tile;
			info.tile = PathTile[PathTile.Count - 1].postTile;
			info.postTile = tile;
			PathTile.Add(info);
			
			MakeRailInfo(PathTile[PathTile.Count - 1]);
		}
		else if(first != null)
		{
			PathTile.Add(new PathInfo(first,null,tile));
			MakeRailInfo(PathTile[PathTile.Count - 1]);
		}
		else
		{
			first = tile;
		}
	}
	
	/// <summary>
	/// Needs at least one entry; an empty list makes RemoveAt throw.
	/// </summary>
	public void RemoveLastPath()
	{
		PathTile.RemoveAt(PathTile.Count - 1);
	}
	
	public  TILETYPE GetLastTileType()
	{
		if(PathTile.Count > 0) 
		{
			return PathTile[PathTile.Count - 1].tile.GetTileType;
		}
		
		// With no entries, NORMAL is returned.
		return TILETYPE.NORMAL;
	}
	
	public ITile GetLastTile()
	{
		if(PathTile.Count > 0) 
		{
			return PathTile[PathTile.Count - 1].tile;
		}
		
		return null;
	}
	
	public class PathInfo
	{
		public ITile tile;
		public ITile preTile;
		public ITile postTile;

		public RAILTYPE railType;

		public PathInfo()
		{
			tile = null;
			preTile = null;
			postTile = null;
			railType = RAILTYPE.NONE;
		}
		
		public PathInfo(ITile tile, ITile preTile,ITile postTile)
		{
			this.tile = tile;
			this.preTile = preTile;
			this.postTile = postTile;
			railType = RAILTYPE.NONE;
		}
	}

	public void MakeRailInfo(PathInfo info)
	{

		string preDir = "NONE";
		string postDir = "NONE";

		// JUMP, ICE and WARP tiles receive no rail directions.
		if(info.tile.GetTileType ==TILETYPE.JUMP || info.tile.GetTileType == TILETYPE.ICE || info.tile.GetTileType == TILETYPE.WARP)
		{
			return;
		}
		
		if(info.preTile != null)
		{
			if(info.preTile.GetTileType == TILETYPE.JUMP)
			{
				// A tile entered from a jump gets no incoming side.
				preDir = "NONE";
			}
			else if(info.preTile.GetY == info.tile.GetY)
			{
				// preDir names the side the path enters from: a previous tile at smaller X gives
				// LEFT, and one at smaller Y gives UP. Diagonal neighbours leave it NONE.
				if(info.preTile.GetX < info.tile.GetX)
				{
					preDir = "LEFT";
				}
				else{
					preDir = "RIGHT";
				}
			}
			else if(info.preTile.GetX == info.tile.GetX)
			{
				if(info.preTile.GetY < info.tile.GetY)
				{
					preDir = "UP";
				}
				else{
					preDir = "DOWN";
				}
			} 
		}

		if(info.postTile != null)
		{
			if(info.tile.GetY == info.postTile.GetY)
			{
				if(info.tile.GetX < info.postTile.GetX)
				{
					postDir = "RIGHT";
				}
				else{
					postDir = "LEFT";
				}
			}
			else if(info.tile.GetX == info.postTile.GetX)
			{
				if(info.tile.GetY < info.postTile.GetY)
				{
					postDir = "DOWN";
				}
				else{
					postDir = "UP";
				}
			}
		}

		// NORMAL tiles pass the directions on to their path tile; other types take them directly.
		if(info.tile.GetTileType == TILETYPE.NORMAL)
		{
			info.tile.GetPathTile.SetPathDir(preDir,postDir);
		}
		else{
			info.tile.SetPathDir(preDir,postDir);
		}

		// The END tile is entered from the side the current tile leaves by, and it has no exit.
		if(info.postTile.GetTileType == TILETYPE.END)
		{
			info.postTile.SetPathDir(postDir,"NONE");
		}
	}

	/// <summary>
	/// Joins the directions with "/", so [LEFT, UP] gives "LEFT/UP". It then empties the list it
	/// was given.
	/// </summary>
	string MakeDirFormat(List<FLIPDIRECTION> dirList)
	{
		string dir = string.Empty;
		for(int i = 0; i < dirList.Count; i++)
		{
			if(i == 0) dir = dirList[i].ToString();
			else{
				dir = string.Format("{0}/{1}",dir,dirList[i].ToString());
			}
		}

		dirList.Clear();
		dirList = null;

		Debug.Log(dir);
		return dir;
	}
}
