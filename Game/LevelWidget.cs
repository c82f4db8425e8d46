/*
 * Drives one level button in the level list. InitLevel binds the widget to a pack index and a
 * LevelInfo, sets the title and size text, locks or unlocks the button through the pack's
 * IsOpenedLevel, pulses it when the level is open but not cleared, and draws a miniature of the
 * board from pooled tile prefabs. A click plays a sound and switches to PlayScene with the pack
 * index and the level. The pulse sequence is kept in seq, so it can be stopped before the widget
 * is set up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LevelWidget : MonoBehaviour, IHandlerBase, IWidget {

	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public GameObject lockObj;
	public GameObject unlockObj;
	public GameObject board;

	int packageIdx;
	int levelIdx;
	Data.LevelInfo level;
	/// <summary>
	/// Null whenever no pulse is running.
	/// </summary>
	Sequence seq;

	void Awake()
	{
	}

	public void InitLevel(int packIdx, Data.LevelInfo lv)
	{
		// Stops any pulse left over from an earlier InitLevel, so a widget that is set up again
		// never runs two sequences.
		StopAnimationButton();

		packageIdx = packIdx;
		level = lv;
		levelIdx = level.id;
		// The id is zero-based, so an id of 0 shows as "Level 1".
		title.text = string.Format("Level {0}", level.id + 1);
		// Rows come first, then columns: 3 rows of 4 cells show as "3x4".
		description.text = string.Format("{0}x{1}", level.cellSizey, level.cellSizex);

		if (DataContainer<Data.Root>.Data.packages[packageIdx].IsOpenedLevel(level))
		{
			OpenLevel(true);

			if( level.record.IsClear == false )
				AnimationButton();
			else
				StopAnimationButton();
		}
		else
		{
			OpenLevel(false);
		}

		// Expects pieces to hold at least cellSizex * cellSizey entries, one per cell.
		for (int i = 0; i < level.cellSizex * level.cellSizey; ++i)
		{
			CreatePreviewTile( level.pieces[i] );
		}
	}

	/// <summary>
	/// The widget's level, looked up by its id, which is its position in the pack.
	/// </summary>
	public Data.LevelInfo GetLevelInfo()
	{
		UnityEngine.Debug.Log("level index : " + levelIdx );
		return DataContainer<Data.Root>.Data.packages[packageIdx].levels[levelIdx];
	}

	public void DoDataExchange ()
	{
	}

	void OpenLevel(bool isOpen)
	{
		if(isOpen)
		{
			lockObj.SetActive(false);
			unlockObj.SetActive(true);

			// Both states use the same colour: alpha is 1 when open and 170/255 ≈ 0.67 when
			// locked, which dims the text.
			Color textColor = new Color(243.0f / 255.0f, 211.0f / 255.0f, 135.0f / 255.0f, 255.0f / 255.0f);
			title.color = textColor;
			description.color = textColor;

			// The collider is what takes clicks, so a locked level cannot be clicked.
			this.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			lockObj.SetActive(true);
			unlockObj.SetActive(false);

			Color textColor = new Color(243.0f / 255.0f, 211.0f / 255.0f, 135.0f / 255.0f, 170.0f / 255.0f);
			title.color = textColor;
			description.color = textColor;

			this.GetComponent<BoxCollider>().enabled = false;
		}
	}

	void AnimationButton()
	{
		StopAnimationButton();

		// It loops forever in Yoyo, swinging between 1.1 and 0.9 scale.
		seq = new Sequence (new SequenceParms ().Id ("button").Loops ( -1, LoopType.Yoyo ));

		TweenParms parms;
		parms = new TweenParms ().Prop ("localScale", Vector3.one * 1.1f);
		// Each half of the pulse runs for BALL_SPEED * 2 = 0.5 s.
		seq.Append (HOTween.To (unlockObj.transform, define.BALL_SPEED * 2, parms));

		parms = new TweenParms().Prop ("localScale", Vector3.one * 0.9f);
		seq.Append (HOTween.To (unlockObj.transform, define.BALL_SPEED * 2, parms));
		
		seq.Play();
	}

	void StopAnimationButton()
	{
		if (seq != null) {
			// Only this widget's pulse stops, and its scale is reset to 1.
			seq.Kill();
			unlockObj.transform.localScale = Vector3.one;
			seq = null;
		}
	}

	void OnClick(tk2dUIItem item)
	{
		string itemName = item.gameObject.name;
		BMSoundHelper.Play("common_click", false, 1.0f);

		if (itemName.Equals("levelWidget"))
		{
			// PlayScene receives an object array holding the pack index, then the LevelInfo.
			object[] parameter = {packageIdx, level};
			Scene.ChangeTo("PlayScene", parameter);
		}


	}

	/// <summary>
	/// Returns every in-use pooled object with the given name to the pool.
	/// </summary>
	void CleanWidgets(string item)
	{
		List<GameObject> objectlist = BMPool.GetUsingItems(item);
		for(int i = 0; i< objectlist.Count; i++)
		{
			BMPool.Abandon( objectlist[i] );
		}
	}

	void CreatePreviewTile( Data.pieceInfo info )
	{
		string prefabName = string.Empty;

		// A normal tile is drawn only when num > 0; EMPTY, PATH, the corner types and zero-valued
		// normal tiles leave no preview tile.
		if (info.type == (int)TILETYPE.NORMAL && info.num > 0)
		{
			prefabName = "NormalTile";
		}
		else if (info.type == (int)TILETYPE.ICE)
		{
			prefabName = "IceTile";
		}
		else if (info.type == (int)TILETYPE.WARP)
		{
			prefabName = "WarpTile";
		}
		else if (info.type == (int)TILETYPE.JUMP)
		{
			prefabName = "JumpTile";
		}
		else if (info.type == (int)TILETYPE.START)
		{
			prefabName = "StartTile";
		}
		else if (info.type == (int)TILETYPE.END)
		{
			prefabName = "EndTile";
		}
		else
			return;

		ITile tile = BMPool.GetItem<ITile>(prefabName, board.transform);
		// The collider is turned off so preview tiles never catch the click meant for the widget.
		tile.GetComponent<BoxCollider>().enabled = false;
		tile.SetData(0, info.x, info.y, info.num, info.answer, info.jumpDir, info.warpCol);

		tile.name = string.Format("miniBlock");
		tile.transform.localPosition = this.CalcPos( info.x, info.y, tile.transform.localPosition.z, level.cellSizex, level.cellSizey);
		tile.transform.localScale = this.CalcScale(level.cellSizex, level.cellSizey);
		
		// Only ice tiles get an extra SetImage call after SetData.
		if (tile.GetTileType == TILETYPE.ICE) {
			tile.SetImage();
		}

		PriveLio.Diagnostics.Debugger.Assert(tile != null);
	}

	/// <summary>
	/// The longer side spans 1.2 units and the grid is centred, with row 0 at the top. For a grid 4
	/// wide and 3 high, the step is 0.3: x=0 gives -0.45, x=3 gives 0.45, y=0 gives 0.3 and y=2
	/// gives -0.3. The z argument is not used; the result always has z = -1.
	/// </summary>
	Vector3 CalcPos(float x, float y, float z, float sizex, float sizey)
	{
		float length = sizex >= sizey ? sizex : sizey;
		float sx = 1.2f / length;
		float sy = 1.2f / length;
		float xpos = (x - (sizex * 0.5f)) * sx + (sx * 0.5f);
		float ypos = ((sizey - y) - (sizey * 0.5f)) * sy - (sy * 0.5f);
		return new Vector3(xpos, ypos, -1f);
	}

	/// <summary>
	/// The scale shrinks as the longer side grows: with a longer side of 4 it is 2.97 / 4 * 0.12 ≈
	/// 0.089 on x and y, and z stays 1.
	/// </summary>
	Vector3 CalcScale(float sizex, float sizey)
	{
		float length = sizex >= sizey ? sizex : sizey;
		float sx = 2.97f / length;
		float sy = 2.97f / length;
		Vector3 scale = Vector3.one;
		scale.x = scale.x * sx * 0.12f;
		scale.y = scale.y * sy * 0.12f;
		return scale;
	}
}
