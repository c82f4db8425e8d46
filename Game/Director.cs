/*
 * Startup object that sets the frame rate, stores an A/B control choice in PlayerPrefs, starts the
 * platform, and hooks ad and inventory events. It then starts or stops ads based on the purchase
 * state and loads MainScene. While an ad shows with sound effects off, the media volume is muted
 * and later restored.
 */
using System;
using PriveLio.Profile;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Etc;
using PriveLio.Native;
using PriveLio.Store;

using UnityEngine;


public class Director : MonoBehaviour
{
	
	private int preVolume = 0;
	
	void Awake()
	{
		Application.targetFrameRate = 60;
		
		string verStr = InstallVersion.ToString();
		
		string[] sp = verStr.Split('.');
        string completeVerStr = string.Empty;
		
		for (int i = 0; i < sp.Length; i++)
        {
			completeVerStr = completeVerStr + sp[i];
        }
		
		int appVerIntVal = Convert.ToInt32(completeVerStr);
		
		Debug.Log(" __________________________________________________ Version : " + completeVerStr);
		
		if(appVerIntVal > 1013)
		{
			int rand = BMTool.GetUniqueIndex(10);
			
			// Above 1013, a random index picks TAB for values over 1 and SLIDE otherwise. Versions
			// of 1013 or below always get TAB.
			if(rand > 1)
			{		
				PlayerPrefs.SetString("CONTROL_AB_TEST", "TAB");
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetString("CONTROL_AB_TEST", "SLIDE");
				PlayerPrefs.Save();
			}
		}
		else
		{
			PlayerPrefs.SetString("CONTROL_AB_TEST", "TAB");
			PlayerPrefs.Save();
		}
		
		DataContainer<Data.Root>.SetPostfix("B");
		
		
		Wallet.itemChangedCallback += OnItemChanged;
		Platform.Init();

		if (Application.systemLanguage == SystemLanguage.Korean && !BMTerms.IsTermsAgree())
		{
			BMTerms.ShowTerms();
		}
		
		PriveLio.Context.AdManager.OnShown += OnAdOpened;
		PriveLio.Context.AdManager.OnClosed += OnAdClosed;
		
		Handheld.StopActivityIndicator();
	}

	void Start()
	{
		if (!UncleBill.IsRich)
		{
			Context.AdManager.Run();
			if (Context.BMPlatform.isFirstRun)
				Context.AdManager.SkipInterstitial(3 * 60);
		}
		else
		{
			Context.AdManager.Stop();
			BannerAnchor.BannerActive = false;
		}

		Scene.EnableAndroidEscapeEvent = true;
		Scene.ChangeTo("MainScene", null);
	}
	
	void OnAdOpened(AdManagerV3.AdType adType)
	{
		if (!BMSoundHelper.EnableSFX)
		{
			// The current volume is kept so that OnAdClosed can put it back.
			preVolume = AndroidExt.GetMediaVolume();
			AndroidExt.SetMediaVolume(0);
		}
	}
	
	void OnAdClosed(AdManagerV3.AdType adType)
	{
		if (!BMSoundHelper.EnableSFX)
		{
			AndroidExt.SetMediaVolume(preVolume);
		}
	}

	void OnItemChanged(InventoryItem item, int count)
	{
		Debugger.Assert(item != null, "Director.InventoryItem : Item is null");

		switch (item.id)
		{
			case "adsfree":
				// Ads stop only for a positive count while the banner is still active, so later
				// changes to the item do nothing more.
				if (BannerAnchor.BannerActive && count > 0)
				{
					Context.AdManager.Stop();
					BannerAnchor.BannerActive = false;
				}
				break;
		}
	}
	
	
	// google login
	void SignInGoogle()
	{
		if(Context.SocialPlatformBase.Authenticated == true)
			return;
		
		Context.SocialPlatformBase.Authenticate((bool success) =>	
		{
			if(success == true )
			{			
				AchievementReporter.SyncAchievement();				
				Context.SocialPlatformBase.ShowAchievementsUI();
				Context.SocialPlatformBase.Authenticate(null);
			}
			else
			{
				Debug.LogWarning("SocialInit Fail");
			}
		});	
	}
	
}
