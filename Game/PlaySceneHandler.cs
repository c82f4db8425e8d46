/*
 * Runs one puzzle level: the scene is entered with an object array holding the pack index and
 * LevelInfo, and InitGame loads the board, wires the board manager's callbacks back to this
 * handler and sets up the UI. The board reports clear animations, completed paths, hint use and
 * the final clear through those callbacks. GameClear saves progress and opens the clear popup, and
 * CallBackClearPopup either runs InitGame again in place for the next level or changes scene.
 * InitGame can therefore run several times in one scene visit, so it resets tweens, effects and
 * scales each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Data;


using UserStaticsBuilder;
using UserStatics;
using Holoville.HOTween;
using PriveLio;

public class PlaySceneHandler : MonoBehaviour , IHandlerBase, IGameScene {

	[SerializeField]Camera cam = null;
	[SerializeField]GameObject curtain = null;
	/// <summary>
	/// Coins needed before the hint button asks the board for a hint; with fewer, the shop or the
	/// thank-you bonus popup opens instead.
	/// </summary>
	const int HINTCOIN = 25;
	int packIdx = 0;
	LevelInfo levelInfo = null;
	Solve solveInfo = null;
	bool isFirstClear = true;

	public BoxCollider[] buttonColliders;
	public BoardManager boardManager;
	public tk2dTextMesh txtlevel;
	public tk2dTextMesh txtCoin;
	public Transform hintBtn;
	public GameObject findPathImg;
	public GameObject paticle;
	public coinInfo myCoin;
	public Transform topUIPos;
	public Transform bottomUIPos;
	public GameObject boardBg;
	public GameObject reStartBtn;
	public GameObject unDoBtn;

	public void OnEnterScene(object param)
	{
		if(levelInfo != null) {
			levelInfo = null;
		}

		PriveLio.Diagnostics.Debugger.Assert((param != null));
		// Expects this layout: element 0 is the pack index as a boxed int, element 1 the
		// LevelInfo.
		object[] paramArr = param as object[];
		packIdx = (int)paramArr[0];
		levelInfo = ((LevelInfo)paramArr[1]);

		GameData.SaveCurrentInfo(packIdx, levelInfo.id);
		InitGame();
	}
		
	public void OnLeaveScene()
	{
	}

	public void DoDataExchange(){}

	private void SetBoardRatio()
	{
		// Resetting to one before multiplying keeps the scale at 1.1 on every InitGame; without it
		// repeated calls would give 1.1, 1.21 and so on.
		boardManager.tileParent.transform.localScale = Vector3.one;

		float topOffSet = 0.3f; // 보드판의 시작 부분에 여분의 길이

		tk2dCamera tkCam = cam.GetComponent<tk2dCamera>();
		float scrHeight = (tkCam.ScreenExtents.bottom - tkCam.ScreenExtents.top) - (Mathf.Abs(topUIPos.localPosition.y)+topOffSet) - Mathf.Abs(bottomUIPos.localPosition.y); // cam의 사이즈 (카메라 viewport의 밑부분의 y - 카메라 viewport의 위 부분의 y
		float scrWidth = tkCam.ScreenExtents.right - tkCam.ScreenExtents.left;

		float tileLength = boardManager.tilehalfLength * 2;
		// Board size with one extra tile on each axis: a 5 by 7 board gives a width of 6 and a
		// height of 8 tile lengths.
		float wpixWidth = (boardManager.cellSizex+1) * tileLength; // 사용할 토탈 px
		float wpixHeight = (boardManager.cellSizey+1) * tileLength;

		// 비율
		float hratio = scrHeight / wpixHeight;
		float wratio = scrWidth / wpixWidth;

		float scaleValue = 1.1f;
		boardManager.tileParent.transform.localScale *= scaleValue;

		// Only the comparison of these two sizes matters in SetBoardTable, which picks the
		// stretched axis from it.
		SetBoardTable(wpixHeight, wpixWidth);
	}

	private void SetBoardTable(float height, float width)
	{
		float tableScale = 1.25f;
		float tileSize = boardManager.tileSize;

		float newScale;
		float newWidth = tileSize * boardManager.cellSizex;
		float newHeight = tileSize * boardManager.cellSizey;

		// A square board keeps the uniform 1.25 scale. A taller board stretches the background in
		// x from its column count, a wider one in y from its row count: with tileSize 1 on a 5 by
		// 7 board, x becomes 5 / 2.97 * 1.25, about 2.10, and y stays 1.25.
		if(height == width)
		{
			boardBg.transform.localScale = new Vector3(tableScale,tableScale,0);
		}
		else if(height > width)
		{
			newScale = (newWidth / 2.97f) * tableScale;
			boardBg.transform.localScale = new Vector3(newScale,tableScale,0);
		}
		else if(height < width)
		{
			newScale = (newHeight / 2.97f) * tableScale;
			boardBg.transform.localScale = new Vector3(tableScale,newScale,0);
		}
	}

	/// <summary>
	/// 스테이지에 들어오면 초기화 함 
	/// </summary>
	private void InitGame()
	{
		PriveLio.Diagnostics.Debugger.Assert(txtCoin != null);
		PriveLio.Diagnostics.Debugger.Assert(txtlevel != null);
		PriveLio.Diagnostics.Debugger.Assert(boardManager != null);

		// bgm
		BMSoundHelper.StopBGM();
		if(BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("bgm_play"))
		{
			BMSoundHelper.PlayBGM("bgm_play",0,true,true);
		}
		// Clears looping button tweens and hides the path effects left from a previous level,
		// since InitGame also runs when moving on in place.
		StopButtonAni();
		findPathImg.SetActive(false);
		paticle.SetActive(false);
		// Saved again here because CallBackClearPopup calls InitGame directly after changing
		// packIdx or levelInfo; the assertion below checks that the solve data belongs to this
		// pack and level.
		GameData.SaveCurrentInfo(packIdx, levelInfo.id);
		solveInfo = GameData.GetSolveData();

		PriveLio.Diagnostics.Debugger.Assert(solveInfo != null, "PlayScene :: SolveInfo is null");
		PriveLio.Diagnostics.Debugger.Assert((solveInfo.package == packIdx && solveInfo.level == levelInfo.id), "PlaySceneHandler :: solve.package is not match with packIdx.");

		boardManager.SetData(levelInfo,(GAMEMODE.GAME));
		boardManager.SetDataSolve(solveInfo);
		// ControlButton disables the listed button colliders while a clear animation runs,
		// CompletePath shows the path effect, and GameClear and UseHintAnimationCoin handle the
		// clear and the hint.
		boardManager.OnClearAnimation = this.ControlButton;
		boardManager.OnMoveBall = this.CompletePath;
		boardManager.OnClearGame = this.GameClear;
		boardManager.OnUseHint = this.UseHintAnimationCoin;

		// After the board is scaled, the level label is set one-based: pack index 2 with level id
		// 3 reads "3 - 4".
		SetBoardRatio();

		// ui setting
		txtlevel.text = string.Format("{0} - {1}",(packIdx+1),(levelInfo.id+1));
		int coinCount = PriveLio.Wallet.GetItemCount("coin");
		txtCoin.text = string.Format("{0}",coinCount);

		DwattStageInfo();
		ShowTutorialPopup();
	}

	void ShowTutorialPopup()
	{
		// popup already ohpen?
		int count = PlayerPrefs.GetInt("TUTORIAL" + packIdx + levelInfo.id,0);
		// The key joins the numbers as text, e.g. TUTORIAL23 for pack 2, level 3; a positive value
		// is treated as already shown.
		if(count > 0)
		{
			return;
		}

		// Only these four pack and level pairs have a tutorial; the parameter order is level id
		// first, then pack index, and GameData.IsWayToTab chooses TutorialPopup or
		// TutorialSlidePopup.
		if((packIdx == 0 && levelInfo.id == 0)
			|| (packIdx == 2 && levelInfo.id == 3)
			|| (packIdx == 5 && levelInfo.id == 6)
			|| (packIdx == 8 && levelInfo.id == 0))
		{
			object[] param = new object[2];
			param[0] = levelInfo.id;
			param[1] = packIdx;

			if(GameData.IsWayToTab())
			{
				Scene.ShowPopup("TutorialPopup", param);
			}
			else
			{
				Scene.ShowPopup("TutorialSlidePopup", param);
			}
		}
	}

	// 클리어 이모지, 파티클 키기
	void CompletePath(bool isOn)
	{
		findPathImg.SetActive(isOn);
		findPathImg.FadeIn(0.3f,1);
		paticle.SetActive(isOn);
		StartCoroutine(ShowCompleteObjs());
	}

	void DwattStageInfo()
	{
		string stageInfo = string.Empty;

		stageInfo = GameData.GetStageInfo(); // 스테지 정보

		// DWATT : 스테이지 진입 통계 // null처리 X:스테이지나 퍼즐 정보는 키값이기 때문에 무조건 있어야한다
		DWATTHelper.startStageEvent(stageInfo);
	}

	public void SetBallSpr()
	{
		// Called through Scene.SendMessage from BallsPopupHandler after a ball is chosen.
		boardManager.SetGaugeBallSpr();
	}

	public static void SetBGM()
	{
		BMSoundHelper.StopBGM();

		BMSoundHelper.PlayBGM("bgm_play",0,true,true);
	}

	/// <summary>
	/// 클리어시 PlayManager에서 실행
	/// </summary>
	public void GameClear()
	{
		object[] paramPopup = new object[2];
		// Popup parameters: the package data first, then the cleared LevelInfo.
		paramPopup[0] = DataContainer<Data.Root>.Data.packages[packIdx];
		paramPopup[1] = levelInfo;

		// 첫퍼즐 클리어
		if(levelInfo == (DataContainer<Data.Root>.Data.packages[0].levels[0])) {
			PlayerPrefs.SetString("FIRSTLEVEL","CLEAR");
			PlayerPrefs.Save();
		}

		// Ends the stage statistics as cleared and saves clear data and coins before the popup
		// opens.
		DWATTHelper.endStageEvent(true,-1);
		GameData.SaveClearData(packIdx,levelInfo.id);
		GameData.SaveCurrentCoin();
		PriveLio.Diagnostics.Debugger.Assert(paramPopup != null, "PlaySceneHandler.GameClear : param is null");
		Scene.ShowPopup("ClearPopup",paramPopup,this.CallBackClearPopup);
	}

	public void HideCoin()
	{
		myCoin.gameObject.SetActive(false);
	}

	public void AnimationRestart()
	{
		// Pulses the restart button without end: scale 1.2 over 0.5 s, then 0.9 over 0.5 s,
		// looping yoyo; the id lets StopButtonAni kill it.
		Sequence seq = new Sequence(new SequenceParms()
			.Id("reStartAni")
			.Loops(-1,LoopType.Yoyo));
		TweenParms tp = new TweenParms ()
			.Prop("localScale",(Vector3.one * 1.2f));
		seq.Append(HOTween.To(reStartBtn.transform,0.5f,tp));

		tp = new TweenParms().Prop("localScale",(Vector3.one * 0.9f));
		seq.Append(HOTween.To(reStartBtn.transform,0.5f,tp));

		seq.Play();
	}

	public void AnimationUnDo()
	{
		// Same pulse as AnimationRestart, on the undo button under its own id.
		Sequence seq = new Sequence(new SequenceParms()
			.Id("unDoAni")
			.Loops(-1,LoopType.Yoyo));
		TweenParms tp = new TweenParms ()
			.Prop("localScale",(Vector3.one * 1.2f));
		seq.Append(HOTween.To(unDoBtn.transform,0.5f,tp));

		tp = new TweenParms().Prop("localScale",(Vector3.one * 0.9f));
		seq.Append(HOTween.To(unDoBtn.transform,0.5f,tp));

		seq.Play();
	}

	void UseHintAnimationCoin()
	{
		// Runs when the board reports hint use: animates the coin icon, refreshes the count from
		// the wallet and records the hint for this pack and level.
		myCoin.CoinAnimation();
		UpdateCoin();
		GameData.SaveUseHintCount(packIdx,levelInfo.id);
	}

	void UpdateCoin()
	{
		int coinCount = PriveLio.Wallet.GetItemCount("coin");
		txtCoin.text = string.Format("{0}",coinCount);
		myCoin.gameObject.SetActive(true);
	}

	IEnumerator ShowCompleteObjs()
	{
		// Pops the image from zero to 1.2 in 0.3 s and settles to 1 in 0.2 s; the 0.7 s wait
		// covers that 0.5 s and holds briefly before the 0.5 s fade-out.
		findPathImg.transform.localScale = Vector3.zero;
		Sequence seq = new Sequence();
		TweenParms tp = new TweenParms().Prop("localScale",(Vector3.one * 1.2f));
		seq.Append(HOTween.To(findPathImg.transform, 0.3f,tp));
		tp = new TweenParms().Prop("localScale",Vector3.one);
		seq.Append(HOTween.To(findPathImg.transform, 0.2f,tp));
		seq.Play();

		yield return new WaitForSeconds(0.7f);

		findPathImg.FadeOut(0.5f);
	}

	void ControlButton(bool isOn)
	{
		for(int i = 0 ; i < buttonColliders.Length ; i++)
		{
			buttonColliders[i].enabled = !isOn;
		}
	}

	void StopButtonAni()
	{
		// Killing by id stops the looping pulse, and the scale is reset so the button does not
		// stay mid-pulse.
		HOTween.Kill("reStartAni");
		this.reStartBtn.transform.localScale = Vector3.one;

		HOTween.Kill("unDoAni");
		this.unDoBtn.transform.localScale = Vector3.one;
	}

	void CallBackClearPopup(object result)
	{
		// A null result does nothing.
		if(result == null) {
			return;
		}

		PriveLio.Diagnostics.Debugger.Assert((result != null), "PlaySceneHandler.CallBackClearPopup : result is null");
		// Level position comes from saved game data, not from levelInfo; the branches compare it
		// with the pack's last level index.
		int levelIdx = DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex;

		// next
		if((int)result == (int)CLEAR.NEXT)
		{
			// With 10 levels, levelIdx 9 is last: in the final package that leads to the package
			// scene, otherwise packIdx advances and the level scene opens. Any earlier level loads
			// the next one in this scene through InitGame.
			if(GameData.IsLastPackage(packIdx) && (levelIdx == DataContainer<Data.Root>.Data.packages[packIdx].levels.Length-1))
			{
				Scene.ChangeTo("PackageScene");
			}
			else if(levelIdx == DataContainer<Data.Root>.Data.packages[packIdx].levels.Length-1)
			{
				packIdx += 1;
				Scene.ChangeTo("LevelScene", null);
			}
			else
			{
				levelIdx += 1;
				levelInfo = DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx];
				InitGame();
			}
		}
		else if((int)result == (int)CLEAR.LEVEL)
		{
			Scene.ChangeTo("LevelScene", null);
		}
		else if((int)result == (int)CLEAR.PACK)
		{
			// A cleared theme for this pack leads to the package scene, otherwise to the level
			// list.
			UpdateCoin();
			if(GameData.IsThemeClear(DataContainer<Data.Root>.Data.packages[packIdx].theme))
			{
				Scene.ChangeTo("PackageScene");
			}
			else
			{
				Scene.ChangeTo("LevelScene", null);
			}
		}
		else if((int)result == (int)CLEAR.NEXTPACK)
		{
			UpdateCoin();
			if(GameData.IsThemeClear(DataContainer<Data.Root>.Data.packages[packIdx].theme))
			{
				Scene.ChangeTo("PackageScene");
			}
			else
			{
				// Saves the next pack as current before loading its first level in place.
				GameData.SaveCurrentPack(packIdx+1);
				packIdx += 1;
				levelIdx = 0;
				Debug.Log("level index : NEXTPACK  " + levelIdx);
				levelInfo = DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx];
				InitGame();
			}
		}
		else if((int)result == (int)CLEAR.THEME)
		{
			Scene.ChangeTo("PackageScene", null);
		}
	}

	void OnCallBackPaused(object param)
	{
		if(param == null) {
			return;
		}

		// True means quitting from the pause popup: the stage statistics end as not cleared and
		// the level list opens; false keeps playing.
		bool isQuit = (bool)param;
		if(isQuit)
		{
			DWATTHelper.endStageEvent(false, -1);
			Scene.ChangeTo("LevelScene", null);
		}
	}

	void OnCallBackShop(object param)
	{
		if(param == null) {
			return;
		}

		UpdateCoin();
		string result = (string)param;

		// close
		if(result.Equals("close"))
		{
			int coinCount = PriveLio.Wallet.GetItemCount("coin");
			txtCoin.text = string.Format("{0}",coinCount);
			myCoin.gameObject.SetActive(true);
		}
	}

	void OnCallBackThankyou(object param)
	{
		UpdateCoin();
	}

	void OnClick(tk2dUIItem item)
	{
		// Buttons are ignored once the level is cleared or while the clear animation plays; these
		// early returns also skip the click sound.
		if (boardManager.IsGameClear) {
			return;
		}
		if(boardManager.IsClearAnimationing) {
			return;
		}

		string itemName = item.gameObject.name;
		// Any click stops the restart and undo pulses.
		StopButtonAni();

		if(itemName.Equals("pauseBtn"))
		{
			Scene.ShowPopup("PausedPopup",null,this.OnCallBackPaused);
		}
		else if(itemName.Equals("restartBtn"))
		{
			// DWATT : 리스타트 통계
			GameData.SaveRestartCount(packIdx,levelInfo.id);
			boardManager.ClickRestart();
		}
		else if(itemName.Equals("undoBtn"))
		{
			boardManager.ClickUnDo();
		}
		else if(itemName.Equals("hintBtn"))
		{
			// With at least HINTCOIN coins the board handles the hint. Otherwise a positive BONUS
			// preference opens the shop, and zero opens the thank-you popup with the BONUS option.
			int coinCount = PriveLio.Wallet.GetItemCount("coin");

			// bonus
			if(coinCount >= PlaySceneHandler.HINTCOIN)
			{
				boardManager.OnClickHint();
			}
			else
			{
				int bonus = PlayerPrefs.GetInt("BONUS",0);
				if(bonus > 0)
				{
					myCoin.gameObject.SetActive(false);
					Scene.ShowPopup("ShopPopup",null,this.OnCallBackShop);
				}
				else
				{
					object[] paramopt = new object[]{"BONUS"};
					Scene.ShowPopup("ThankyouPopup",paramopt,this.OnCallBackThankyou);
				}
			}
		}
		else if(itemName.Equals("plusBtn"))
		{
			myCoin.gameObject.SetActive(false);
			Scene.ShowPopup("ShopPopup",null,this.OnCallBackShop);
		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		Scene.ShowPopup("PausedPopup",null,this.OnCallBackPaused);
	}
}
