/*
 * Shows the level list of the package that the saved game data records as current. OnEnterScene
 * starts the intro music if it is enabled and not already playing, marks the package as opened and
 * saves that, then fills in the title, the coin count, one pooled widget per level, the cleared
 * badge and, when allowed, the rating popups. OnLeaveScene returns the level and tile widgets to
 * their pools by name. The coin display is hidden while a shop or thank-you popup is open, and
 * OnCallbackThankyou shows it again with a refreshed count.
 */
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;


//////////////////////////
//
// LevelSceneHandler
//
//////////////////////////
public class LevelSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	
	public tk2dUIScrollableArea scrollableArea;
	public tk2dTextMesh title;
	public tk2dTextMesh txtCoin;
	public tk2dSlicedSprite board;
	public Transform levelList;
	public GameObject clearImage;

	public coinInfo coin;
	
	private int packageIdx;
	private Data.Package pack;

	public void DoDataExchange()
	{
	}
	
	public void OnEnterScene(object param)
	{
		Debugger.Assert(this.scrollableArea != null);
		Debugger.Assert(this.title != null);

		if ((BMSoundHelper.EnableBGM == true) && (BMSoundHelper.IsPlaying("bgm_intro") == false))
		{
			BMSoundHelper.PlayBGM("bgm_intro", 0, true, true);
		}
		
		packageIdx = DataContainer<Data.Root>.Data.gameData.record.currentPackageIndex;
		pack = DataContainer<Data.Root>.Data.packages[packageIdx];
		
		if (pack.record.IsOpened == false)
		{
			pack.record.IsOpened = true;
			pack.SaveContext();
		}

		this.title.text = string.Format("{0}", SetName(pack.package));

		UpdateCoin();

		SetLevelWidget();

		ShowClearBadge();
		
		ShowRatePopup();
	}

	public void OnLeaveScene()
	{
		GameData.CleanWidgets("levelWidget");
        GameData.CleanWidgets("NormalTile");
        GameData.CleanWidgets("IceTile");
        GameData.CleanWidgets("JumpTile");
        GameData.CleanWidgets("WarpTile");
        GameData.CleanWidgets("StartTile");
        GameData.CleanWidgets("EndTile");
	}
	
	public void ShowClearBadge()
	{
		if (pack.Cleared == true)
		{
			this.clearImage.SetActive(true);
		}
		else
		{
			this.clearImage.SetActive(false);
		}
		
	}
	
	public void SetLevelWidget()
	{
		// 첫번째 레벨 생성
		const float StartPosY = 5.8f;
		
		float posY = StartPosY;

		int count = 0;
		
		for (int i = 0; i < pack.levels.Length; ++i)
		{
			LevelWidget level = BMPool.GetItem<LevelWidget>("levelWidget", levelList);
			Debugger.Assert(level != null);
            
			// Widget i shows the level whose index is the id stored at position i, so every id
			// must be a valid index into levels.
			int index = pack.levels[i].id;
            
			level.InitLevel(packageIdx, pack.levels[index]);
			
			level.gameObject.transform.localPosition = new Vector3(0, posY, -3f);
            
			// Widgets step 2 units down from 5.8, so the third one sits at 1.8.
			posY -= 2f;
			
			++count;
		}
		
		// The board grows by 97 per level plus 90; 10 levels give 587 by 1060.
		var height = 97f * count + 90;
		
		board.dimensions = new Vector2(587, height);

		var boardBound = Scene.GetBound(board.gameObject);
		
		SetScrollLength(count);
	}
	
	private string SetName(string packName)
	{
		// Capitalises the first letter and lower-cases the rest, so "PACKAGE 1" becomes "Package
		// 1"; an empty name makes Substring throw.
		string output = packName.Substring(0,1).ToUpper() + packName.Substring(1, packName.Length-1).ToLower();
		return output;
	}

	private void SetScrollLength(int count)
	{
		const float length = 13f;
		
		scrollableArea.VisibleAreaLength = length;
		
		const float reservedWidgetSpace = 2f;
		
		// Each widget reserves 2 units, matching the step in SetLevelWidget; 10 levels give a
		// content length of 20 against a visible length of 13. levelList is then reset to the top.
		float contentLength = count * reservedWidgetSpace;
		scrollableArea.ContentLength = contentLength;
		
		levelList.localPosition = Vector3.zero;
	}
	
	private void UpdateCoin()
	{
		int count = Wallet.GetItemCount("coin");
		txtCoin.text = string.Format("{0}", count);
	}
	
	void ShowRatePopup()
	{
		// Skipped once the RATE preference reaches 2. Otherwise, when GameData.CanRate allows it,
		// a fun prompt leads to either a feedback or a rate popup, and a "thankyou" result from
		// either opens the thank-you popup with "RATE" as its argument.
		int rateCount = PlayerPrefs.GetInt("RATE", 0);
		
		if (rateCount >= 2)
			return;
		
		if( GameData.CanRate() == true )
		{
			Scene.ShowPopup("HavingFunPopup", null, (result) =>
			                                              {
				string key = (string)result;

				if( key == "feedback" )
				{
					Scene.ShowPopup("FeedBackPopup", null, (feedbackresult) =>
					                                             {
						string feedbackKey = (string)feedbackresult;
						
						if( feedbackKey == "thankyou" )
						{
							this.coin.gameObject.SetActive(false);
							Scene.ShowPopup("ThankyouPopup", new object[]{"RATE"}, OnCallbackThankyou);
						}
					});
				}
				else if( key == "rateus" )
				{
					Scene.ShowPopup("RatePopup", null, (rateusresult) =>
					                                   {
						string rateusKey = (string)rateusresult;
						
						if( rateusKey == "thankyou" )
						{
							this.coin.gameObject.SetActive(false);
							Scene.ShowPopup("ThankyouPopup", new object[]{"RATE"}, OnCallbackThankyou);
						}
					});
				}
			});
		}
	}

	
	private void OnCallbackThankyou(object result)
	{
		this.UpdateCoin();
		this.coin.gameObject.SetActive(true);
	}
	
	private void OnClick(tk2dUIItem item)
	{
		string itemName = item.gameObject.name;
		
		BMSoundHelper.Play("common_click", false, 1f);
		if (itemName.Equals("backBtn"))
		{
			Scene.ChangeTo("PackageScene", null);
		}
		else if (itemName.Equals("btnPlus"))
		{
			this.coin.gameObject.SetActive(false);
			Scene.ShowPopup("ShopPopup", null, OnCallbackThankyou);
		}
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("common_click", false, 1f);
		Scene.ChangeTo("PackageScene", false);
	}

}
