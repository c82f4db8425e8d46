/*
 * Runs the title screen. On entry it starts the intro music if enabled and idle, sets the ball
 * sprite, the total rolling points and the coin count, and may queue the daily reward popup. A
 * missing FIRSTLEVEL preference marks a first run: package 0 is opened and saved, the play button
 * goes straight to package 0's first level instead of the package list, and the daily reward is
 * held back. Popups that can change coins hide the coin display until their callback refreshes and
 * shows it.
 */
using System;
using UnityEngine;
using JsonFx.Json;
using PriveLio;
using PriveLio.Diagnostics;

//////////////////////////////////////////////////////////////////////////////////
//
// MainSceneHandler
//
//////////////////////////////////////////////////////////////////////////////////
public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{	
	private const string GOOGLE_PLAY_IMAGE = "btn_google-play";
	private const string GOOGLE_PLAY_ON_IMAGE = "btn_google-play_on";
	
	private const string GAMECENTER_IMAGE = "btn_game-center";
	private const string GAMECENTER_ON_IMAGE = "btn_game-center_on";
	
	private const float DONT_PRESS_PLAY_BUTTON_POSY = 0.2f;
	private const float PRESS_PLAY_BUTTON_POSY = 0f;
	
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	
	public Transform playButton;
	public Ball ball;
	public tk2dTextMesh rollingPoint;
	public tk2dTextMesh txtCoin;
	public coinInfo coin;
	
	public tk2dTextMesh selectData;
	
	private string firstLevel;
	
	public void OnEnterScene(object param)
	{
		if ((BMSoundHelper.EnableBGM == true) && (BMSoundHelper.IsPlaying("bgm_intro") == false))
		{
			BMSoundHelper.PlayBGM("bgm_intro", 0, true, true);
		}
		
		SetBallSpr();
		
		this.rollingPoint.text = string.Format("{0}", GameData.TotalRollingPoint());
		
		UpdateCoin();

		firstLevel = PlayerPrefs.GetString("FIRSTLEVEL", "NONE");
		
		if( firstLevel.Equals("NONE") )
		{
			DataContainer<Data.Root>.Data.packages[0].record.IsOpened = true;
			DataContainer<Data.Root>.Data.packages[0].SaveContext();
		}

		Scene.TransitionName = "Spotlight";

		this.selectData.gameObject.SetActive(false);
		// The label gets the stored CONTROL_AB_TEST value, or NONE, but stays hidden.
		string controlString = PlayerPrefs.GetString("CONTROL_AB_TEST", "NONE");

		selectData.text = string.Format("Control "+controlString);

		ShowDailyRewardPopup();
	}
	
	public void OnLeaveScene()
	{
	}

	public void DoDataExchange()
	{
	}

	public void SetBallSpr()
	{
		ball.SetBallSprite();
	}
	
	private void ShowDailyRewardPopup()
	{
		
		// 첫판 플레이시 안보여줌... 튜토리얼 끝나면 보이게..
		if( firstLevel.Equals("NONE") )
			return;
		
		var rewardTime = PlayerPrefs.GetString("REWARD_TIME", "NONE");

		bool canreward = false;
		
		if( rewardTime.Equals("NONE") )	// RewardTime Key Value
		{
			canreward = true;
		}
		else
		{
			// A reward is due when at least one whole day has passed since REWARD_TIME and fewer
			// than 7 reward days are recorded (-1 when unset): 30 hours give delta.Days 1, while
			// 23 hours give 0. DateTime.Parse throws if the stored text is not a date.
			var delta = System.DateTime.Now - System.DateTime.Parse(rewardTime);

			int day = PlayerPrefs.GetInt("REWARD_DAY", -1);
			
			if( delta.Days > 0 && day < 7 )
			{
				canreward = true;
			}
		}
		
		if( canreward == true )
		{
			this.coin.gameObject.SetActive(false);
			Scene.QueuePopup("DailyRewardPopup", null, OnCloseDailyReward);
		}
		else
		{
			// 이미 받은 상태니까 아무것도 안해줌.
			return;
		}
	}
	
	private void OnCloseDailyReward(object result)
	{
		// Unlocks the scene if it is still locked when the reward popup closes, before refreshing
		// and showing the coins.
		if( Scene.IsLocked == true)
		{
			Scene.Unlock();
		}
		
		UpdateCoin();
		this.coin.gameObject.SetActive(true);
	}
	
	private void UpdateCoin()
	{
		int count = Wallet.GetItemCount("coin");
		txtCoin.text = string.Format("{0}", count);
	}
	
	private void OnCallBackShop(object result)
	{
		UpdateCoin();
		this.coin.gameObject.SetActive(true);
	}
	
	private void OnClick(tk2dUIItem item)
	{
		Debugger.Assert(item != null, "onclick tk2duiitem is cant be null");
		
		string itemName = item.gameObject.name;

		BMSoundHelper.Play("common_click", false, 1f);
        if (itemName.Equals("playBtn"))
        {
			if( firstLevel.Equals("NONE") )
			{
				// PlayScene receives package index 0 and that package's first level data as its
				// parameter array.
				Scene.ChangeTo("PlayScene", new object[] {0, DataContainer<Data.Root>.Data.packages[0].levels[0]});
			}
			else
			{
				Scene.ChangeTo("PackageScene", null);
			}
		}
		else if (itemName.Equals("settingBtn"))
		{
			Scene.ShowPopup("SettingPopup");
		}
		else if (itemName.Equals("supportBtn"))
		{
			BMSoundHelper.Play("common_click", false, 1f);
			SeltaVex.Share.SendFeedback();
		}
		else if (itemName.Equals("shopBtn"))
		{
			this.coin.gameObject.SetActive(false);
			Scene.ShowPopup("ShopPopup", null, OnCallBackShop);
		}
	}
	
	private void OnEscape()
	{
		Scene.ShowPopup("QuitPopup");
	}
}
