/*
 * Runs a looping, animated demonstration of one puzzle mechanic inside a popup. OnEnterPopup
 * unpacks a level and pack index, maps four specific pairs to entries of the tutorial data, and
 * records in PlayerPrefs that the tutorial was shown. StartTutorial then builds the demo tiles and
 * their pooled path overlays, dims and disables the play button, and starts the coroutine chosen
 * by the tutorial's id. Each coroutine repeats without end: the pooled hand mimics taps, StartMove
 * tweens the ball between tile positions, tiles are popped or marked, and the board is restored
 * for the next pass. OnLeavePopup gives the hand and overlays back to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class TutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField] private Camera				cam;
	[SerializeField] private GameObject			curtain		= null;

	/// <summary>
	/// Background behind the board; each coroutine moves and rescales it to fit the size of its
	/// demo board.
	/// </summary>
	public GameObject BG = null;
	public GameObject board;
	public GameObject ball;
	public tk2dTextMesh message;
	public GameObject playBtn;
	/// <summary>
	/// Parent for the pooled hand; the hand positions set in the coroutines are local to this
	/// transform.
	/// </summary>
	public Transform middle;
	/// <summary>
	/// Pooled "Hand2" object taken in Init and given back in OnLeavePopup; hand below is its Hand
	/// component.
	/// </summary>
	GameObject goHand;
	/// <summary>
	/// Covers the board at the end of each demo pass so the tiles can be reset out of sight; its
	/// children "bgL" and "bgR" are what FadeBackBoard fades.
	/// </summary>
	public GameObject backBoard;
	/// <summary>
	/// Indexed directly by pieceInfo.type in CreateTile, so every type in the tutorial data must be
	/// a valid index here.
	/// </summary>
	public GameObject[] tilePrefabs;
	
	Data.Tutorial tutorial;
	/// <summary>
	/// Read by PlayClearAnimation as the list of points for the ball's path.
	/// </summary>
	List<ITile> tutorialTile = new List<ITile>();
	/// <summary>
	/// Demo tiles in the order of tutorial.pieces, minus empty pieces. The coroutines address them
	/// by fixed index, so the data order must match those indices.
	/// </summary>
	List<ITile> tiles = new List<ITile>();
	/// <summary>
	/// Pooled overlays created for eligible entries of tiles, kept in the same relative order.
	/// </summary>
	List<ITile> pathTiles = new List<ITile>();
	/// <summary>
	/// Zero-based, like packIndex; the comments in OnEnterPopup show them one-based, so pack 0
	/// level 0 is "1-1".
	/// </summary>
	int levelIndex;
	int packIndex;
	/// <summary>
	/// Raised by each completed ball move through CallbackPlayClearAnimation; CheckAnimation
	/// reports whether at least one move has finished.
	/// </summary>
	int Count;
	/// <summary>
	/// The play button's "image" and "txt" children and their components, dimmed to half alpha in
	/// StartTutorial and faded in after the first demo pass.
	/// </summary>
	GameObject buttonBg;
	tk2dSprite bg;

	GameObject buttonTxt;
	tk2dTextMesh text;

	Holoville.HOTween.Sequence seq;

	Hand hand;
	
	//-------------------------------------------------------------------------
	#region Implementation of IHandlerBase
	
	public void DoDataExchange() {}
	
	#endregion
	
	//-------------------------------------------------------------------------
	#region Implementation of IPopupWnd

	public void OnEnterPopup( object param )
	{
		// param must be an object[] holding two boxed ints, level index first and pack index
		// second; any other element type fails when unboxed below.
		PriveLio.Diagnostics.Debugger.Assert( !(param == null), "TutorialPopup : OnEnterPopup Param is null" );

		BMSoundHelper.Play( "common_click" );

		// Runs before the indices are read, so the previous showing's board is cleared and a fresh
		// hand exists before any tile is built.
		Init ();

		object[] paramArray = param as object[];
		levelIndex = (int)paramArray [0];
		packIndex = (int)paramArray [1];

		// Only these four pack and level pairs select a tutorial entry; for example, pack 2 level
		// 3 (shown as 3-4) uses entry 1.
		if (packIndex == 0 && levelIndex == 0) {//1-1
			this.tutorial = DataContainer<Data.Root>.Data.tutorial[0];
		}
		else if (packIndex == 2 && levelIndex == 3) {//3-4
			this.tutorial = DataContainer<Data.Root>.Data.tutorial[1];
		}
		else if (packIndex == 5 && levelIndex == 6) {//6-7
			this.tutorial = DataContainer<Data.Root>.Data.tutorial[2];
		}
		else if (packIndex == 8 && levelIndex == 0) {//9-1
			this.tutorial = DataContainer<Data.Root>.Data.tutorial[3];
		}

		// The key joins the two numbers with no separator, so pack 2 level 3 writes "TUTORIAL23"
		// with value 1; Save writes it out at once.
		PlayerPrefs.SetInt("TUTORIAL"+packIndex+levelIndex, 1);
		PlayerPrefs.Save ();
        
		// The coroutine is chosen by the entry's own id, not by the position it was taken from in
		// the tutorial array.
		StartTutorial(tutorial.id);
	}
	
	public void OnLeavePopup()
	{
		// The hand and the path tiles came from the pool in Init and StartTutorial, so they go back
		// here; otherwise each showing would take more.
		BMPool.Abandon (goHand);
		foreach (ITile pathTile in pathTiles) BMPool.Abandon (pathTile.gameObject);
	}
	
	#endregion
	
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	
	void Init (){
		// This destroys every child under the board, including the path tiles that the previous
		// showing gave back to the pool.
		if (tiles != null) {
			// Destroy is deferred to the end of the frame, so childCount and the child indices
			// stay stable while this loop runs.
			for (int i = 0; i < board.transform.childCount; i++) {
				Destroy(board.transform.GetChild(i).gameObject);
			}
		}

		//hand Create
		goHand = BMPool.GetItem ("Hand2", middle);
		goHand.transform.parent = middle;
		hand = goHand.GetComponent<Hand> ();

		// Cleared after the old objects are destroyed, so the new tiles start again at index 0,
		// which the coroutines depend on.
		tiles.Clear ();
		pathTiles.Clear ();
	}
	
	void StartTutorial (int index) {
		
		// Tiles are built before path tiles, because CreatePathTile reads each tile's type, number
		// and transform.
		for (int i = 0 ; i < tutorial.pieces.Length ; i++) {
			CreateTile (tutorial.pieces[i]);
		}

		// Fades the back board out over 2 seconds so the newly built board is revealed.
		backBoard.FadeOut (2f);

		for (int i = 0; i < tiles.Count; i++) {
			CreatePathTile (tiles [i]);
		}

		buttonBg = playBtn.transform.Find ("image").gameObject;
		bg = buttonBg.GetComponent<tk2dSprite> ();
		// Half alpha on both the image and the text marks the button as unavailable until the
		// first demo pass ends.
		bg.color = new Color (1f, 1f, 1f, 0.5f);

		buttonTxt = playBtn.transform.Find ("txt").gameObject;
		text = buttonTxt.GetComponent<tk2dTextMesh> ();
		text.color = new Color (1f, 1f, 1f, 0.5f);

		// Taps on the play button are ignored until a coroutine turns the collider back on.
		playBtn.GetComponent<BoxCollider> ().enabled = false;

		// Ids 0 to 3 each start one demo: blocks, jump, ice and warp. Any other id starts nothing.
		if (index == 0) {
			StartCoroutine (tutorial1 ());
		} else if (index == 1) {
			StartCoroutine (tutorial2 ());
		}
		else if (index == 2) {
			StartCoroutine (tutorial3 ());
		}
		else if (index == 3) {
			StartCoroutine (tutorial4 ());
		}
	}

	/// <summary>
	/// Creates the tile.
	/// </summary>
	/// <param name="info">piece info (type, number, position)</param>
	void CreateTile(Data.pieceInfo info)
	{
		// A piece with type 0 and answer 0 is an empty cell. It gets no object and takes no slot
		// in tiles, so later indices shift down.
		if (info.type == 0 && info.answer ==0)		//none
			return;
		
		// Instantiated rather than pooled; Init's destroy loop removes it when the popup is shown
		// again.
		GameObject goTile = Object.Instantiate( tilePrefabs[info.type], new Vector3( 0.0f,0.0f,-1.0f ), Quaternion.identity ) as GameObject;
		goTile.transform.parent = this.board.transform;

		// The collider is turned off so player taps cannot disturb the scripted demo.
		goTile.GetComponent<BoxCollider>().enabled = false;
		
		ITile tile = goTile.GetComponent<ITile> ();
		PriveLio.Diagnostics.Debugger.Assert( tile != null );
		
		tiles.Add(tile);

		tile.name = string.Format("tutorial");

		// Placed on the grid by CalcPos, and sized by CalcScale, from the tutorial's cell counts.
		tile.transform.localPosition = this.CalcPos(
			info.x, 
			info.y, 
			tile.transform.localPosition.z,
			tutorial.cellSizex, 
			tutorial.cellSizey );

		tile.transform.localScale   = this.CalcScale( tutorial.cellSizex, tutorial.cellSizey);
		
		// Id 0 for every demo tile; the rest of the piece data is passed through unchanged.
		tile.SetData( 0, info.x, info.y,info.num,info.answer,info.jumpDir,info.warpCol );
	}

	/// <summary>
	/// Adds a pooled overlay under an ordinary tile, one that is not ice, warp, jump, start or end.
	/// </summary>
	void CreatePathTile(ITile _tile)
	{
		//ice,warp,jump,start,end
		if (_tile.GetTileType != TILETYPE.ICE && //ice
		    _tile.GetTileType != TILETYPE.WARP && //warp
		    _tile.GetTileType != TILETYPE.JUMP && //jump
		    _tile.GetTileType != TILETYPE.START && //start
		    _tile.GetTileType != TILETYPE.END) { //end
		} else {
			// The empty if branch means those five tile types return here, and every other type
			// falls through.
			return;
		}

		//더미가 더 높은 타일이면 패스
		if (_tile.GetNumber > 1) {
			return;
		}

		// Parented under the board, so Init's destroy loop also reaches these on the next showing.
		GameObject goTile = BMPool.GetItem("pathTile", board.transform);
		goTile.GetComponent<BoxCollider>().enabled = false;
		goTile.name = string.Format("path");
		
		ITile tile = goTile.GetComponentInChildren<ITile>();
		pathTiles.Add (tile);
		// Copies only the id and grid position; number, answer and the other values are zeroed.
		tile.SetData (_tile.GetId, _tile.GetX, _tile.GetY, 0, 0, 0, 0);

		Vector3 pos = _tile.myTransform.localPosition;
		// z 0, against -1 for tiles, -7 for the ball and -8 for the hand, keeps a fixed depth
		// order.
		pos.z = 0;
		goTile.transform.localPosition = pos;
		goTile.transform.localScale = _tile.myTransform.localScale;
	}

	void FadeBackBoard (bool isFadeIn) {
		if (isFadeIn) {
			backBoard.transform.Find ("bgL").gameObject.FadeIn (2f);
			backBoard.transform.Find ("bgR").gameObject.FadeIn (2f);
		}
		else {
			backBoard.transform.Find ("bgL").gameObject.FadeOut (2f);
			backBoard.transform.Find ("bgR").gameObject.FadeOut (2f);
		}

	}

	/// <summary>
	/// Block-clearing demo: the ball runs from tiles[0] over tiles[1] and tiles[3] to tiles[2], and
	/// each tile it leaves is popped.
	/// </summary>
	System.Collections.IEnumerator tutorial1 ()
	{
		//a block
		bool isOn = false;
		board.transform.localPosition = new Vector3 (0f, 0.11f, 0f);
		BG.transform.localPosition = new Vector3 (0f, 0.7f, 0.5f);
		BG.transform.localScale = new Vector3 (1f, 1f, 1f);
		backBoard.transform.localPosition = new Vector3 (0f, 2.24f, -11f);
		backBoard.transform.localScale = new Vector3 (1f, 1f, 1f);
		// The hand is hidden at once and only appears after the message has shown for a second.
		hand.FadeOut (0);
		pathTiles [0].backImage.SetSprite ("block_wood_line_07");
		pathTiles [1].backImage.SetSprite ("block_wood_line_08");
		tiles [0].backImage.SetSprite ("block_gray_line_02");
		tiles [2].backImage.SetSprite ("block_red_line_02");
		// Tiles 1 and 3 are popped during each pass; their position and rotation are restored from
		// these values at the end of the pass.
		Vector3 tilePos1 = tiles [1].myTransform.localPosition;
		Vector3 tilePos3 = tiles [3].myTransform.localPosition;

		while (true) {

			ball.SetActive (true);
			// The ball starts over the first tile at z -7, the same depth StartMove gives its
			// targets.
			Vector3 startPos = tiles [0].transform.localPosition;
			startPos.z = -7f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(1f, 1f, 1f);
			goHand.transform.localPosition = new Vector3(-1.5f, -0.5f, -8f);
			message.text = string.Format ("Find the hidden path by clearing\nthe stacked number tiles");
			yield return new WaitForSeconds (1.0f);
			hand.FadeIn (0.1f);
			hand.ShowText (true);
			yield return new WaitForSeconds (1.0f);

			// Each step follows the same order: tap animation, a 0.3 s pause, a 0.2 s ball move,
			// then the tile behind the ball is popped or marked.
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds (0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [1].transform.localPosition, false);
			tiles [0].SetImage ();
			yield return new WaitForSeconds (0.3f);

			hand.ShowText (false);
			tiles [1].SelectTile ();
			yield return new WaitForSeconds (1.0f);

			hand.ShowText (true);
			// Slides the hand to the next tap spot in 0.5 s; the 0.4 s wait lets the tap start
			// just before the slide ends.
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(2f, -0.5f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [3].transform.localPosition, false);
			
			tiles [1].PopTile ();
			yield return new WaitForSeconds (0.3f);

			hand.ShowText (false);
			tiles [3].SelectTile ();
			yield return new WaitForSeconds (0.5f);

			hand.ShowText (true);
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(2f, 3f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [2].transform.localPosition, false);

			tiles [3].PopTile ();
			tiles [2].SetImage ();
			yield return new WaitForSeconds (0.3f);

			hand.FadeOut (0.1f);

			if (!isOn) {
				bg.gameObject.FadeIn (0.5f);
				text.gameObject.FadeIn (0.5f);
				playBtn.GetComponent<BoxCollider> ().enabled = true;
				isOn = true;
			}

			// The back board fades in over 2 s and the reset runs after 1.5 s, under that cover;
			// the fade-out below then shows the restored board.
			backBoard.FadeIn (2f);
			yield return new WaitForSeconds (1.5f);

			ball.SetActive (false);
			tiles [0].Reset ();
			tiles [1].myTransform.localPosition = tilePos1;
			tiles [1].myTransform.localRotation = Quaternion.identity;

			tiles [2].Reset ();

			tiles [3].myTransform.localPosition = tilePos3;
			tiles [3].myTransform.localRotation = Quaternion.identity;

			backBoard.FadeOut (2f);
		}

	}

	/// <summary>
	/// Jump demo on a board scaled to 0.75 height: the ball jumps from tiles[1] over to tiles[2],
	/// then moves on to tiles[3] and tiles[4].
	/// </summary>
	System.Collections.IEnumerator tutorial2 ()
	{

		//jump
		bool isOn = false;
		board.transform.localPosition = new Vector3 (0f, 0.11f, 0f);
		BG.transform.localPosition = new Vector3 (0f, 0.56f, 0.5f);
		BG.transform.localScale = new Vector3 (1f, 0.75f, 1f);
		backBoard.transform.localPosition = new Vector3 (0f, 1.7f, -11f);
		backBoard.transform.localScale = new Vector3 (1f, 0.75f, 1f);
		hand.ShowText (false);
		pathTiles [0].backImage.SetSprite ("block_wood_line_03");
		pathTiles [1].backImage.SetSprite ("block_wood_line_10");
		tiles [0].backImage.SetSprite ("block_gray_line_02");
		tiles [4].backImage.SetSprite ("block_red_line_01");
		Vector3 tilePos2 = tiles [2].myTransform.localPosition;
		Vector3 tilePos3 = tiles [3].myTransform.localPosition;

		while (true) {
		
			ball.SetActive (true);
			Vector3 startPos = tiles [0].transform.localPosition;
			startPos.z = -7f;
			ball.transform.localPosition = startPos;
			// A smaller ball to match the shorter board layout.
			ball.transform.localScale = new Vector3(0.55f, 0.55f, 1f);
			hand.FadeOut (0.1f);
			goHand.transform.localPosition = new Vector3(-2.08f, 0.7f, -8f);
			message.text = string.Format ("If the ball move to a jump tile,\nit jumps over 1 tile.");
			yield return new WaitForSeconds (1.0f);
			hand.FadeIn (1f);
			yield return new WaitForSeconds (1f);
			//------- 1-3
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [1].transform.localPosition, false);
			tiles [0].SetImage ();
			yield return new WaitForSeconds (0.3f);
			// Tile 1 is the jump tile. It is marked as used, and the move to tiles[2] runs as a
			// jump, with the scale pulse, over 0.5 s.
			tiles [1].UseBlockerTile ();
			StartMove (CallbackPlayClearAnimation, tiles [2].transform.localPosition, true);
			yield return new WaitForSeconds(0.3f);
			
			tiles [2].SelectTile ();
			yield return new WaitForSeconds (0.2f);
			tiles[2].PlayLandingAni();
			yield return new WaitForSeconds (0.8f);
			//-------- 3-4
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(3.1f, 0.7f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [3].transform.localPosition, false);
			
			tiles [2].PopTile ();
			yield return new WaitForSeconds (0.3f);
			//--------- 4-5
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(3.1f, -1.05f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [4].transform.localPosition, false);
			
			tiles [3].PopTile ();
			tiles [4].SetImage ();
			yield return new WaitForSeconds (0.3f);

			hand.FadeOut (1);

			if (!isOn) {
				bg.gameObject.FadeIn (0.5f);
				text.gameObject.FadeIn (0.5f);
				playBtn.GetComponent<BoxCollider> ().enabled = true;
				isOn = true;
			}
			
			backBoard.FadeIn (2f);
			yield return new WaitForSeconds (1.5f);
			ball.SetActive (false);
			tiles [0].Reset ();
			// UnDoTile reverses UseBlockerTile on the jump tile; the popped tiles get their saved
			// transforms back.
			tiles [1].UnDoTile ();
			tiles [2].myTransform.localPosition = tilePos2;
			tiles [2].myTransform.localRotation = Quaternion.identity;

			tiles [3].myTransform.localPosition = tilePos3;
			tiles [3].myTransform.localRotation = Quaternion.identity;

			tiles [4].Reset ();
			
			backBoard.FadeOut (2f);
		}

	}
	
	/// <summary>
	/// Ice demo on a board scaled to half height: the ball slides from tiles[2] to tiles[6] with no
	/// tap, and tile 2 is never popped.
	/// </summary>
	System.Collections.IEnumerator tutorial3 ()
	{

		//ice
		bool isOn = false;
		board.transform.localPosition = new Vector3 (0f, 1.4f, 0f);
		BG.transform.localPosition = new Vector3 (0f, 1.69f, 0.5f);
		BG.transform.localScale = new Vector3 (1f, 0.5f, 1f);
		backBoard.transform.localPosition = new Vector3 (0f, 2.46f, -11f);
		backBoard.transform.localScale = new Vector3 (1f, 0.5f, 1f);
		hand.ShowText (false);
		pathTiles [0].backImage.SetSprite ("block_wood_line_10");
		pathTiles [1].backImage.SetSprite ("block_wood_line_08");
		tiles [0].backImage.SetSprite ("block_gray_line_03");
		tiles [1].backImage.SetSprite ("block_red_line_03");
		Vector3 tilePos6 = tiles [6].myTransform.localPosition;
		Vector3 tilePos7 = tiles [7].myTransform.localPosition;
		while (true) {
			ball.SetActive (true);
			Vector3 startPos = tiles [0].transform.localPosition;
			// The 1.35 lift matches the one StartMove adds for packs 5 and 6. Pack 5 level 6
			// selects this demo, so the ball's start and its targets share the offset.
			startPos.y = startPos.y+1.35f;
			startPos.z = -7f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(0.55f, 0.55f, 1f);
			hand.FadeOut (0.1f);
			goHand.transform.localPosition = new Vector3(-0.33f, 2.56f, -8f);
			message.text = string.Format ("If the ball move to ice tile, it keeps\nslipping until reach other tile.\nthe ice tile can't be cleared!");
			yield return new WaitForSeconds (1.0f);
			hand.FadeIn (1f);
			yield return new WaitForSeconds (1f);
			//-------1-2
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.3f);
			StartMove (CallbackPlayClearAnimation, tiles [2].transform.localPosition, false);
			tiles [0].SetImage ();
			yield return new WaitForSeconds (0.3f);
			//-------2-7
			StartMove (CallbackPlayClearAnimation, tiles [6].transform.localPosition, false);
			yield return new WaitForSeconds (0.3f);

			tiles [6].SelectTile ();
			yield return new WaitForSeconds (1f);
			//--------7-8
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(3.35f, 0.7f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.4f);
			StartMove (CallbackPlayClearAnimation, tiles [7].transform.localPosition, false);
			
			tiles [6].PopTile ();
			yield return new WaitForSeconds (0.3f);

			tiles [7].SelectTile ();
			yield return new WaitForSeconds (1f);
			//---------8-6
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(1.45f, 0.7f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.4f);
			StartMove (CallbackPlayClearAnimation, tiles [5].transform.localPosition, false);
			
			tiles [7].PopTile ();
			yield return new WaitForSeconds (0.3f);
			//--------6-1
			StartMove (CallbackPlayClearAnimation, tiles [1].transform.localPosition, false);
			yield return new WaitForSeconds (0.3f);

			tiles [1].SetImage ();
			yield return new WaitForSeconds(0.5f);
			//---------1

			hand.FadeOut (1);

			if (!isOn) {
				bg.gameObject.FadeIn (0.5f);
				text.gameObject.FadeIn (0.5f);
				playBtn.GetComponent<BoxCollider> ().enabled = true;
				isOn = true;
			}
			
			backBoard.FadeIn (2f);
			yield return new WaitForSeconds (1.5f);
			ball.SetActive (false);
			// An extra second with the ball hidden before the tiles are reset.
			yield return new WaitForSeconds (1f);
			tiles [0].Reset ();
			tiles [1].Reset ();
			tiles [6].myTransform.localPosition = tilePos6;
			tiles [6].myTransform.localRotation = Quaternion.identity;

			tiles [7].myTransform.localPosition = tilePos7;
			tiles [7].myTransform.localRotation = Quaternion.identity;
			
			backBoard.FadeOut (2f);
		}
	}

	/// <summary>
	/// Warp demo: the ball moves onto warp tile 0, reappears at warp tile 3 through AnimationWarp,
	/// and then moves on to tiles[2].
	/// </summary>
	System.Collections.IEnumerator tutorial4 ()
	{

		//warp
		bool isOn = false;
		board.transform.localPosition = new Vector3 (0f, 0.11f, 0f);
		BG.transform.localPosition = new Vector3 (0f, 0.7f, 0.5f);
		BG.transform.localScale = new Vector3 (1f, 1f, 1f);
		backBoard.transform.localPosition = new Vector3 (0f, 2.24f, -11f);
		backBoard.transform.localScale = new Vector3 (1f, 1f, 1f);
		hand.ShowText (false);
		// Unlike the other demos, no path overlay sprites are set here.
		tiles [1].backImage.SetSprite ("block_gray_line_01");
		tiles [2].backImage.SetSprite ("block_red_line_02");
			
		while (true) {
			ball.SetActive (true);
			Vector3 startPos = tiles [1].transform.localPosition;
			startPos.y = startPos.y+0.1f;
			startPos.z = -7f;
			ball.transform.localPosition = startPos;
			ball.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			hand.FadeOut (0.1f);
			goHand.transform.localPosition = new Vector3(-1.66f, 3.65f, -8f);
			message.text = string.Format ("If the ball move to a warp tile,\nit warps to another warp tile.");
			yield return new WaitForSeconds (1.0f);
			hand.FadeIn (1f);
			yield return new WaitForSeconds (1.0f);
			
			//---------2-1
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.4f);
			StartMove(CallbackPlayClearAnimation, tiles [0].transform.localPosition, false);
			tiles [1].SetImage ();
			yield return new WaitForSeconds (0.3f);

			Vector3 warpPos = tiles [3].transform.localPosition;
			warpPos.y = warpPos.y+0.063f;
			warpPos.z = -7f;
			// Runs alongside this coroutine. The 0.7 s wait matches its 0.7 s shrink, so the ball
			// is at warpPos before the next move starts from there.
			StartCoroutine (AnimationWarp(warpPos));

			tiles [0].UseBlockerTile ();
			yield return new WaitForSeconds (0.7f);
			//---------3 -> 4
			Holoville.HOTween.HOTween.To (goHand.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop ("localPosition", new Vector3(3.22f, 1.3f, -8f)));
			yield return new WaitForSeconds (0.4f);
			hand.MoveHand (FLIPDIRECTION.NONE);
			yield return new WaitForSeconds(0.4f);
			//warp
			
			tiles [3].UseBlockerTile ();
			StartMove (CallbackPlayClearAnimation, tiles [2].transform.localPosition, false);
			tiles [2].SetImage ();
			yield return new WaitForSeconds (0.3f);

			hand.FadeOut (1);
				
			if (!isOn) {
				bg.gameObject.FadeIn (0.5f);
				text.gameObject.FadeIn (0.5f);
				playBtn.GetComponent<BoxCollider> ().enabled = true;
				isOn = true;
			}

			backBoard.FadeIn (2f);
			yield return new WaitForSeconds (1.5f);

			ball.SetActive (false);
			yield return new WaitForSeconds (1f);
			// Both warp tiles were marked with UseBlockerTile, so both are reverted with UnDoTile.
			tiles [0].UnDoTile ();
			tiles [1].Reset ();
			tiles [2].Reset ();

			tiles [3].UnDoTile ();
			
			backBoard.FadeOut (2f);
		}

	}


	
	//-------------------------------------------------------------------------
	private void CleanWidgets(string item)
	{
		// The list is taken first, and then each item is given back to the pool.
		List<GameObject> uitems = BMPool.GetUsingItems(item);
		for (int i = 0; i < uitems.Count; i++) {
			BMPool.Abandon(uitems[i]);		//풀 돌아 감.
		}
	}
	
	/// <summary>
	/// Maps grid cell (x, y) to a board position using 7 / the longer side as the cell pitch. For a
	/// 5x5 grid the pitch is 1.4, so cell (0,0) maps to (-2.8, 4.9). y grows downward.
	/// </summary>
	private Vector3	CalcPos( 
	                         float x, float y, float z,
	                         float sizex, float sizey )
	{
		float longsize		= ( sizex >= sizey ? sizex : sizey );
		
		float cellscalex	= 7 / longsize;
		float cellscaley	= 7 / longsize;
		
		float posx = (  x - sizex * 0.5f ) * cellscalex + ( cellscalex * 0.5f );
		float posy = ( sizey -  y -  sizey * 0.2f) * cellscaley - ( cellscaley * 0.5f );
		
		return new Vector3( posx, posy, -1 );
	}
	
	/// <summary>
	/// For a 5x5 grid: 2.97 / 5 = 0.594, and 0.594 * 0.7 ≈ 0.416 for both x and y; z stays 1.
	/// </summary>
	private Vector3 CalcScale( float sizex, float sizey )
	{
		float longsize		= ( sizex >= sizey ? sizex : sizey );
		
		float cellscalex	= 2.97f / longsize;
		float cellscaley	= 2.97f / longsize;
		
		Vector3 scale = Vector3.one;
		scale.x *= cellscalex *0.7f;
		scale.y *= cellscaley* 0.7f;
		
		return scale;
	}

	/// <summary>
	/// Tweens the ball to _target in a straight line over 0.2 s, or 0.5 s for a jump, and calls
	/// callBack when it arrives.
	/// </summary>
	void StartMove(Holoville.HOTween.Core.TweenDelegate.TweenCallback callBack, Vector3 _target, bool isJump = false) {
		float speed =  0.2f;
		// Read before the jump pulse starts, so the pulse returns the ball to the size it had at
		// the start of the call.
		Vector3 originalScale = ball.transform.localScale;
		// Packs 5 and 6 lift the target by 1.35, matching the ice demo's ball start; the target z
		// is always forced to -7.
		if (packIndex == 5 || packIndex == 6) {
			_target.y = _target.y+1.35f;
			_target.z = -7f;
		} else {
			_target.z = -7f;
		}
		if (isJump) {
			speed = 0.5f;
			Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence ();
			// 0.25 s growing to 1.5x plus 0.25 s shrinking back matches the 0.5 s jump move.
			seq.Append (Holoville.HOTween.HOTween.To(ball.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop ("localScale", originalScale*1.5f)));
			seq.Append (Holoville.HOTween.HOTween.To(ball.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop ("localScale", originalScale)));
			seq.Play();
		}

		// The false argument makes the target absolute rather than an offset from the current
		// position.
		Holoville.HOTween.HOTween.To(
			ball.transform,
			speed,
			new Holoville.HOTween.TweenParms ()
			.Prop ("localPosition", _target, false)
			.Ease (Holoville.HOTween.EaseType.Linear)
			.OnComplete(callBack));
	}

	void CallbackPlayClearAnimation() {
		Count++;
	}

	bool CheckAnimation() {
		if (Count >= 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spins the ball in a small circle as it shrinks to zero over 0.7 s, then snaps it to
	/// targetPos and pulses it back to its original scale.
	/// </summary>
	IEnumerator AnimationWarp (Vector3 targetPos) {
		Vector3 centerPos = ball.transform.localPosition;
		Vector3 myScale = ball.transform.localScale;
		centerPos.y -= 0.1f;
		float angle = 0f;
		float R = 0.05f;

		BMSoundHelper.Play( "play_warp" );
		Holoville.HOTween.HOTween.To(
			ball.transform,
			0.7f,
			new Holoville.HOTween.TweenParms ()
			.Prop ("localScale", Vector3.zero));

		// Each frame adds a step of length 0.05 at an angle that rises by 0.5 rad, so the ball
		// traces a circle of radius about 0.1 in roughly 12.6 frames. The loop ends once the
		// shrink tween reaches zero.
		while (ball.transform.localScale.x > 0) {
			float x = R * Mathf.Cos (angle);
			float y = R * Mathf.Sin (angle);
			angle+=0.5f;
			centerPos.x += x;
			centerPos.y += y;
			ball.transform.localPosition = centerPos;
			yield return null;
		}
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence ();
		// A zero-duration tween moves the ball to the target at once, inside the sequence.
		seq.Append (Holoville.HOTween.HOTween.To (ball.transform, 0, new Holoville.HOTween.TweenParms ().Prop ("localPosition", targetPos, false)));
		seq.Append (Holoville.HOTween.HOTween.To (ball.transform, 0.1f, new Holoville.HOTween.TweenParms ().Prop ("localScale", myScale * 1.3f)));
		seq.Append (Holoville.HOTween.HOTween.To (ball.transform, 0.1f, new Holoville.HOTween.TweenParms ().Prop ("localScale", myScale)));
		seq.Play ();
	}

	/// <summary>
	/// Plays a sequence with id "clear": the ball rests over tiles[0] for 0.15 s, snaps to the
	/// first tutorialTile point, then follows a curved path through all the points.
	/// </summary>
	void PlayClearAnimation (Holoville.HOTween.Core.TweenDelegate.TweenCallback callBack)
	{	
		List<Vector3> path = new List<Vector3>();
		ITile _tile = null;
		Holoville.HOTween.Sequence seq;

		Vector3 pos = new Vector3 ();
		float time = 0.0f;
		int pathCount = 0;
		pathCount = 0;
		ball.SetActive (true);
		//서클을 뜨기전에 컨테이너 위치에 잠깐 서있는처리.
		ball.transform.localPosition = tiles[0].myTransform.localPosition;
		
		seq = new Holoville.HOTween.Sequence(  
		                                     new Holoville.HOTween.SequenceParms()
		                                     .Id("clear")
		                                     .OnStart(
			() => {
			BMSoundHelper.Play( "clear_ballRoll" );
		}
		)
		                                     .OnComplete(callBack)
		                                     );


		seq.AppendInterval(0.15f);

		for( int i=0; i<tutorialTile.Count; ++i )
		{
			pos = tutorialTile[i].myTransform.localPosition;
			pos.z = -10;
			path.Add( pos );
			
			pathCount++;
		}
		// Allows 0.25 s per point; for example, four points take 1 s along the curve.
		time = pathCount*0.25f;
		
		// With no points, only the pause plays; with one point, the ball only snaps there.
		if( path.Count > 0 )
		{
			seq.Append(Holoville.HOTween.HOTween.To(ball.transform,0,"localPosition",path[0] ));
			
			if( path.Count > 1 )
			{
				seq.Append(Holoville.HOTween.HOTween.To(ball.transform,time,
				                                        new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Path(path.ToArray(),false, Holoville.HOTween.PathType.Curved ),false)
				                                        .Ease(Holoville.HOTween.EaseType.Linear)));
			}
		}
		
		
		
		seq.Play();
		// Makes HOTween draw its tween paths as gizmos in the editor.
		Holoville.HOTween.HOTween.showPathGizmos = true;
	}

	#region From Unity3D ( You Can Delete This Region, If You Don't Need )
	/// <summary>
	/// The play and close buttons both close the popup with a null result, after a click sound.
	/// </summary>
	void OnClick(tk2dUIItem item) {
		string itemName = item.gameObject.name;

		BMSoundHelper.Play( "common_click" );

		if (itemName.Equals("playBtn")) {
			Scene.ClosePopup( "TutorialPopup",null );
		} else if (itemName.Equals("closeBtn")) {
			Scene.ClosePopup( "TutorialPopup",null );
		}
	}

	private void OnEscape() {
		// Escape closes the popup with the result "close", unlike the buttons, which pass null.
		Scene. ClosePopup( "TutorialPopup", "close" );
	}
	#endregion
}
