/*
 * Builds one theme panel in the theme list. InitTheme formats the theme name as the title, places
 * a pooled PackageWidget for each pack whose theme matches, and adds a "coming soon" row on the
 * last theme. It then shows the reward state and the ball sprite for the theme and resizes the
 * board to fit the rows. A reward click opens BallsPopup, and closing it records in PlayerPrefs
 * that the theme's exclamation mark has been seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;

public class ThemeWidget : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dSlicedSprite board;
	public Transform packList;

	public tk2dSprite ball;
	public tk2dSprite shadow;

	public GameObject noReward;
	public GameObject yesReward;
	public GameObject exclaMark;
	public GameObject commingSoon;

	int themeIndex;
	Theme currentTheme;

	public void InitTheme(int index)
	{
		string theme = DataContainer<Root>.Data.themes[index].name;
		title.text = string.Format("{0}", SetName( theme ));
		themeIndex = index;

		exclaMark.SetActive(false);

		// Rows start at y = 7.1 and step down by 2. With three matching packs they sit at 7.1, 5.1
		// and 3.1, and posY ends at 1.1.
		float posY = 7.1f;
		int packCount = 0;

		for( int i=0; i<DataContainer<Root>.Data.packages.Length; ++i)
		{
			if(theme.Equals( DataContainer<Root>.Data.packages[i].theme ))
			{
				PackageWidget widget = BMPool.GetItem<PackageWidget>("packageWidget", packList);
				PriveLio.Diagnostics.Debugger.Assert(widget != null);
				packCount++;

				widget.InitPack(i);
				widget.gameObject.transform.localPosition = new Vector3(0.0f, posY, -1.0f);
				posY -= 2.0f;
			}
		}

		// Only the last theme keeps "coming soon", one row below the packs at posY + 0.1, and it
		// counts as a row for the board height.
		if (index == DataContainer<Root>.Data.themes.Length - 1)
		{
			packCount++;
			commingSoon.transform.localPosition = new Vector3 (0.0f, posY + 0.1f, -1.0f);
		}
		else
		{
			commingSoon.SetActive (false);
		}

		OpenReward(index);
		SetBallSprite(index);

		// Each row adds 97 units on top of a base of 80: three packs plus "coming soon" give 97 *
		// 4 + 80 = 468.
		float boardHeight = (97.0f * (float)packCount) + 80.0f;
		board.dimensions = new Vector2(587.0f, boardHeight);
		Bounds boardBound = Scene.GetBound(this.board.gameObject);
	}

	public float GetThemeHeight()
	{
		Bounds boardBounds = Scene.GetBound(board.gameObject);
		float themeHeight = boardBounds.extents.y * 2;

		return themeHeight;
	}

	/// <summary>
	/// The name must not be empty, since Substring(0, 1) throws on an empty string. "FOREST"
	/// becomes "Forest".
	/// </summary>
	string SetName(string themeName)
	{
		string formattedName = themeName.Substring(0, 1).ToUpper() + themeName.Substring(1, themeName.Length - 1).ToLower();
		return formattedName;
	}

	void CleanWidgets(string item)
	{
		List<GameObject> objectlist = BMPool.GetUsingItems(item);
		for(int i = 0; i< objectlist.Count; i++)
		{
			BMPool.Abandon( objectlist[i] );
		}
	}

	/// <summary>
	/// The last theme always shows noReward, even when it is cleared.
	/// </summary>
	void OpenReward(int index)
	{
		if( GameData.IsThemeClear(index) && index != DataContainer<Root>.Data.themes.Length - 1)
		{
			yesReward.SetActive(true);
			noReward.SetActive(false);

			ShowExclamationMark(index);
		}
		else
		{
			yesReward.SetActive(false);
			noReward.SetActive(true);
		}
	}

	void ShowExclamationMark(int index)
	{
		// A stored value of 1 or more means the mark was already dismissed; a missing key counts
		// as 0.
		int isGot = PlayerPrefs.GetInt("Exclamation " + index, 0);
		
		if(isGot >= 1)
		{
			return;
		}
		else
		{
			exclaMark.SetActive(true);
		}
	}

	void CloseExclamationMark()
	{
		// Saved at once, so the mark stays hidden in later sessions.
		PlayerPrefs.SetInt("Exclamation " + themeIndex, 1);
		PlayerPrefs.Save();
		
		exclaMark.SetActive(false);
	}

	/// <summary>
	/// Indexes 0 to 4 set a ball and its shadow; silver and golden reuse ball_normal_shadow, and
	/// any other index leaves the sprites unchanged.
	/// </summary>
	void SetBallSprite(int idx)
	{
		switch(idx)
		{
		case 0:
			ball.SetSprite("ball_wooden");
			shadow.SetSprite("ball_wooden_shadow");
			break;

		case 1:
			ball.SetSprite("ball_iron");
			shadow.SetSprite("ball_iron_shadow");
			break;
			
		case 2:
			ball.SetSprite("ball_bronze");
			shadow.SetSprite("ball_bronze_shadow");
			break;
			
		case 3:
			ball.SetSprite("ball_silver");
			shadow.SetSprite("ball_normal_shadow");
			break;
			
		case 4:
			ball.SetSprite("ball_golden");
			shadow.SetSprite("ball_normal_shadow");
			break;
		}
	}

	void OnClickReward()
	{
		BMSoundHelper.Play ("common_click", false, 1.0f);			
		// The mark is cleared whatever result the popup returns.
		Scene.ShowPopup("BallsPopup", null, (object result) => {
			CloseExclamationMark();
		});
	}
}
