/*
 * Builds the theme list screen: on entry it lays pooled theme widgets out vertically under
 * content, sizes the scroll area to fit them, shows the coin count and starts the intro music. The
 * setup runs in coAnimation, which has no yield before its final yield break, so all of it
 * completes inside the StartCoroutine call. While laying out widgets it remembers the highest
 * cleared theme, and ShowThemeClearPopup may then announce it. Leaving the scene abandons every
 * pooled theme and package widget in use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Data;

public class PackageSceneHandler : MonoBehaviour , IHandlerBase, IGameScene
{
	[SerializeField]Camera cam = null;
	[SerializeField]GameObject curtain = null;

	public tk2dUIScrollableArea scrollableArea;
	public Transform content;
	public coinInfo coin;
	public tk2dTextMesh coinTxt;

	/// <summary>
	/// Holds the widget most recently taken from the pool; ShowReward acts on this one widget.
	/// </summary>
	ThemeWidget tw;
	int currentIndex = 0;
	Theme currentTheme;
	/// <summary>
	/// -1 means no cleared theme was found; otherwise the highest cleared theme index from the last
	/// layout.
	/// </summary>
	int clearThemeIndex = -1;

	public void DoDataExchange(){}

	public void OnEnterScene(object param)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollableArea != null);

		StartCoroutine(coAnimation());
		UpdateCoin();

		// bgm playing
		if(BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("bgm_intro"))
		{
			BMSoundHelper.PlayBGM("bgm_intro",0,true,true);
		}
	}

	public void OnLeaveScene()
	{
		CleanWidgets("themeWidget");
		CleanWidgets("packageWidget");
	}

	void SetPackageWidget()
	{
		// Widgets stack downward: each is placed at y, then y drops by its height plus a gap of 2.
		// With heights 5 and 6, the first sits at -0.8, the second at -7.8 and a third would start
		// at -15.8.
		float y = -0.8f;
		for(int i = 0 ; i < DataContainer<Data.Root>.Data.themes.Length ; i++)
		{
			tw = BMPool.GetItem<ThemeWidget>("themeWidget", content);
			PriveLio.Diagnostics.Debugger.Assert(tw != null);
			tw.InitTheme(i);
			tw.gameObject.transform.localPosition = new Vector3(0,y,-1);
			y -= tw.GetThemeHeight() + 2;

			if(GameData.IsThemeClear(i))
			{
				// Overwritten on every cleared theme, so it ends as the last cleared theme in list
				// order.
				clearThemeIndex = i;
			}
		}

		SetScrollLength();
		ShowThemeClearPopup();
	}

	void SetScrollLength()
	{
		// 보여지는 부분
		float visibleScrollLength = 13.0f;
		scrollableArea.VisibleAreaLength = visibleScrollLength;

		// content 전체 크기
		Bounds totalScrollSize = Scene.GetBound(content.gameObject);
		// Extents are half sizes, so doubling gives the full content height the scroll area needs;
		// the content is then reset to its origin.
		float scrollY = totalScrollSize.extents.y * 2;
		scrollableArea.ContentLength = scrollY;
		content.localPosition = Vector3.zero;
	}

	void ShowReward(int index)
	{
		if(GameData.IsThemeClear(index))
		{
			// 보상 보여줌
			clearThemeIndex = index;
			tw.transform.Find("YesReward").gameObject.SetActive(true);
			tw.transform.Find("NoReward").gameObject.SetActive(false);
		}
		else
		{
			tw.transform.Find("YesReward").gameObject.SetActive(false);
			tw.transform.Find("NoReward").gameObject.SetActive(true);
		}
	}

	void CleanWidgets(string item)
	{
		// Every widget of this name still in use goes back to the pool, so the next entry takes
		// fresh ones from it.
		List<GameObject> usingWidgets = BMPool.GetUsingItems(item);
		for(int i = 0 ; i < usingWidgets.Count ; i++)
		{
			BMPool.Abandon(usingWidgets[i]);
		}
	}

	void ShowThemeClearPopup()
	{
		// popup already ohpen?
		int count = PlayerPrefs.GetInt("THEME_CLEAR" + clearThemeIndex,0);
		// A positive value under THEME_CLEAR plus the index, e.g. THEME_CLEAR2 for theme 2, marks
		// the popup as already shown.
		if(count > 0)
		{
			return;
		}

		// The final theme never gets this popup, and -1 (no cleared theme) shows nothing.
		if(clearThemeIndex == DataContainer<Data.Root>.Data.themes.Length-1)
		{
			return;
		}

		if(clearThemeIndex >= 0)
		{
			Scene.ShowPopup("ThemeClearPopup", clearThemeIndex);
		}
	}

	void UpdateCoin()
	{
		int coinCount = PriveLio.Wallet.GetItemCount("coin");
		coinTxt.text = string.Format("{0}",coinCount);
	}

	private IEnumerator coAnimation()
	{
		// With no cleared levels at all, the first package is marked opened and saved before the
		// widgets are built.
		if(DataContainer<Data.Root>.Data.TotalClearedLevelCount == 0) {
			Data.Package mainPack = DataContainer<Data.Root>.Data.packages[0];
			mainPack.record.IsOpened = true;
			mainPack.SaveContext();
		}

		SetPackageWidget();
		yield break;
	}

	void OnCallBackShop(object result)
	{
		UpdateCoin();
		coin.gameObject.SetActive(true);
	}

	private void OnClick(tk2dUIItem item)
	{
		string itemName = item.gameObject.name;

		if(itemName.Equals("backBtn"))
		{
			Scene.ChangeTo("MainScene", null);
		}
		else if(itemName.Equals("btnPlus"))
		{
			coin.gameObject.SetActive(false);
			Scene.ShowPopup("ShopPopup", null, OnCallBackShop);
		}
		else if(itemName.Equals("package(Clone)"))
		{
			// A package item without a PackageWidget returns early and skips the click sound;
			// every other path plays it after acting.
			PackageWidget pw = item.GetComponent<PackageWidget>();
			if(pw == null)
			{
				return;
			}
		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ChangeTo("MainScene", null);
	}
}
