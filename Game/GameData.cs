using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using SUI;
using PriveLio;
using PriveLio.Diagnostics;
using System;

/// <summary>
/// Static facade over the persisted progress tree and PlayerPrefs; every index is used directly as
/// an array index, so out-of-range pack, level or theme values throw.
/// </summary>
public class GameData {

		public const string RATE_KEY = "RATE_ON_KEY";

		public const string LEVEL_AB_TEST_KEY = "LEVEL_AB_TEST_KEY";

		public const string CONTROL_AB = "CONTROL_AB_TEST";

		public static LEVELABTYPE LevelType;

		/// <summary>
		/// 패키지 입니다.
		/// </summary>
		private static int packCurrentIndex;
		/// <summary>
		/// 레벨 입니다.
		/// </summary>
		private static int levelCurrentIndex;

		private static int themePoint;

		public static bool didShowRatePopup = false;

		public GameData(){

		}

	#region 데이터 저장

	/// <summary>
	/// Saves the clear data.
	/// </summary>
	/// <param name="packIdx">Pack index.</param>
	/// <param name="levelIdx">Level index.</param>

	public static void SaveClearData(int packIdx , int levelIdx)
	{
		// Marks the level cleared and persists it before the resume position is updated, so a
		// cleared level is always saved together with its position.
		DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx].record.IsClear = true;
		DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx].SaveContext();

		SaveCurrentPack(packIdx);
		SaveCurrentLevel(levelIdx);
	}

	public static void SaveRollingPoint(int packIdx , int levelIdx)
	{
		// Copies the level's point value into its saved record; nothing is accumulated, so calling
		// it twice has no extra effect.
		DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx].record.RollingPoint = DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx].point;
		DataContainer<Data.Root>.Data.packages[packIdx].levels[levelIdx].SaveContext();
	}

	/// <summary>
	/// Saves the current info.
	/// </summary>
	/// <param name="packIdx">Pack index.</param>
	/// <param name="levelIdx">Level index.</param>

	public static void SaveCurrentInfo(int packIdx , int levelIdx)
	{
		// Only in memory: GetSolveData, IsClearedLevel and GetStageInfo read these, not the saved
		// current indices.
		packCurrentIndex = packIdx;
		levelCurrentIndex = levelIdx;
	}



	#endregion

	#region 데이터 확인

	/// <summary>
	/// 패키지를 선택할 수 있는지 확인한다.
	/// </summary>
	/// <returns><c>true</c>, if open pack was caned, <c>false</c> otherwise.</returns>
	/// <param name="packIndex">Pack index.</param>
	public static bool canOpenPack(int packIndex)
	{
		bool isCanOpen = false;

		// The first pack is always open; for any other index, packIndex - 1 must exist.
		if(packIndex == 0)
		{
			return true;
		}

		if(DataContainer<Data.Root>.Data.packages[packIndex - 1].Cleared)
		{
			// Opening is persisted as a side effect of the check whenever the previous pack is
			// cleared.
			DataContainer<Data.Root>.Data.packages[packIndex].record.IsOpened = true;
			DataContainer<Data.Root>.Data.packages[packIndex].SaveContext();

			isCanOpen = true;
		}

		return isCanOpen;
	}

	public static bool IsClearedLevel()
	{
		bool isClear = false;

		// Reads the level set by SaveCurrentInfo, so that must be called first.
		isClear = DataContainer<Data.Root>.Data.packages[packCurrentIndex].levels[levelCurrentIndex].record.IsClear;

		return isClear;
	}

	public static int TotalRollingPoint()
	{
		int roll = 0;

		roll = DataContainer<Data.Root>.Data.TotalRollingPoint;

		return roll;
	}

	public static bool IsWayToTab()
	{
		// Any stored value other than "TAB", including the "NONE" default, selects the slide
		// control.
		string control = PlayerPrefs.GetString(CONTROL_AB,"NONE");
		if(control.Equals("TAB"))
		{
			return true;
		}

		return false;
	}

	public static bool IsLastPackage(int packIdx)
	{
		bool isLast = false;
		string theme = DataContainer<Data.Root>.Data.packages[packIdx].theme;
		int lastIndx = 0;
		// Keeps the highest index with the same theme, so the pack is last only if no later pack
		// shares its theme.
		for(int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; i++)
		{
			if(theme.Equals(DataContainer<Data.Root>.Data.packages[i].theme))
			{
				lastIndx  = i;
			}
		}

		if(packIdx == lastIndx)
		{
			isLast = true;
		}

		return isLast;
	}

	/// <summary>
	/// Determines whether this instance is theme clear.
	/// </summary>
	/// <returns><c>true</c> if this instance is theme clear; otherwise, <c>false</c>.</returns>
	public static bool IsThemeClear(string theme)
	{
		bool isClear = false;
		string curTheme = theme;
		int themeId     = 0;
		int itemCount   = 0;
		int clearCount  = 0;

		// Stops at the first uncleared pack of the theme; itemCount then exceeds clearCount, so
		// the result is false.
		for(int i = 0; i < DataContainer<Data.Root>.Data.packages.Length ; i++)
		{
			if(curTheme.Equals(DataContainer<Data.Root>.Data.packages[i].theme))
			{
				itemCount++;
				if(DataContainer<Data.Root>.Data.packages[i].Cleared)
				{
					clearCount++;
				}
				else{
					isClear = false;
					break;
				}
			}
		}

		// Takes the theme id, not the array position, and the last match wins; it stays 0 when no
		// theme matches.
		for(int i = 0; i < DataContainer<Data.Root>.Data.themes.Length ; i++)
		{
			if(curTheme.Equals(DataContainer<Data.Root>.Data.themes[i].name))
			{
				themeId = DataContainer<Data.Root>.Data.themes[i].id;
			}
		}

		// A theme with no packs counts as cleared, since both counts are 0.
		if(itemCount == clearCount)
		{
			isClear = true;
			SaveClearThemeData(themeId);
		}

		return isClear;
	}
	/// <summary>
	/// Here the array position is both the lookup and the saved index, unlike the overload that
	/// uses the theme id.
	/// </summary>
	public static bool IsThemeClear(int themeIdx)
	{
		bool isClear = false;
		string theme = DataContainer<Data.Root>.Data.themes[themeIdx].name;
		int itemCount = 0;
		int clearCount = 0;

		for(int i = 0; i < DataContainer<Data.Root>.Data.packages.Length ; i++)
		{
			if(theme.Equals(DataContainer<Data.Root>.Data.packages[i].theme))
			{
				itemCount++;
				if(DataContainer<Data.Root>.Data.packages[i].Cleared)
				{
					clearCount++;
				}
				else{
					isClear = false;
					break;
				}
			}
		}

		if(itemCount == clearCount)
		{
			isClear = true;
			SaveClearThemeData(themeIdx);
		}

		return isClear;
	}

	/// <summary>
	/// The index is used directly as a position in the themes array.
	/// </summary>
	private static void SaveClearThemeData(int index)
	{
		DataContainer<Data.Root>.Data.themes[index].record.IsClear = true;
		DataContainer<Data.Root>.Data.themes[index].SaveContext();
	}

	/// <summary>
	/// Gets the type of the theme ball.
	/// </summary>
	/// <returns>The theme ball type.</returns>
	/// <param name="themeIndex">Theme index.</param>
	public static string GetThemeBallType(int themeIndex)
	{
		string type = string.Empty;
		string ball = string.Empty;

		ball = DataContainer<Data.Root>.Data.themes[themeIndex].ball.ToLower();
		type = "ball_" + ball;

		return type;
	}

	/// <summary>
	/// Gets the type of the theme ball shadow.
	/// </summary>
	/// <returns>The theme ball shadow type.</returns>
	/// <param name="themeIndex">Theme index.</param>
	public static string GetThemeBallShadowType(int themeIndex)
	{
		string type = string.Empty;
		string ball = string.Empty;
		// Themes 3 and 4 share the normal shadow sprite instead of one named after their ball.
		if(themeIndex == 3 || themeIndex == 4 )
		{
			type = "ball_normal_shadow";
		}
		else{
			ball = DataContainer<Data.Root>.Data.themes[themeIndex].ball.ToLower();
			type = "ball_"+ball+"_shadow";	
		}


		return type;
	}

	public static string GetBallName(int index)
	{
		string name = string.Empty;
		string ball = string.Empty;
		ball = DataContainer<Data.Root>.Data.themes[index].ball;
		// Capitalizes only the first letter, e.g. "RED" gives "Red Ball"; an empty ball name
		// throws.
		name = ball.Substring(0,1).ToUpper() + ball.Substring(1,ball.Length - 1).ToLower() + " Ball";

		return name;
	}

	/// <summary>
	/// Gets the solve data and hint data.
	/// </summary>
	/// <returns>The solve data.</returns>
	public static Data.Solve GetSolveData()
	{
		int index = 0;
		// Counts the levels in every earlier pack plus the levels before the current one to get a
		// flat index into solves. Example: packs of 20 and 20 levels, pack 1, level 3 gives 23.
		for(int i = 0; i <= packCurrentIndex; i++)
		{
			for(int j = 0; j < DataContainer<Data.Root>.Data.packages[i].levels.Length; j++)
			{
				if( i == packCurrentIndex && j == levelCurrentIndex)
				{
					break;
				}
				index++;
			}
		}

		return DataContainer<Data.Root>.Data.solves[index];
	}
	#endregion

	/// <summary>
	/// 패키지 정보를 저장합니다.
	/// </summary>
	/// <param name="packIdx">Level index.</param>
	public static void SaveCurrentPack(int packIdx)
	{
		DataContainer<Data.Root>.Data.gameData.record.currentPackageIndex = packIdx;
		DataContainer<Data.Root>.Data.gameData.SaveContext();
	}

	/// <summary>
	/// 레벨 정보를 저장합니다.
	/// </summary>
	/// <param name="levelIdx">Level index.</param>

	public static void SaveCurrentLevel(int levelIdx)
	{
		DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex = levelIdx;
		DataContainer<Data.Root>.Data.gameData.SaveContext();
	}

	/// <summary>
	/// 평점 포인트를 획득한다.
	/// </summary>
	/// <param name="rate">Rate.</param>
	public static void SaveRate(int rate)
	{
		// Adds to the stored total rather than replacing it.
		int havePoint = PlayerPrefs.GetInt(RATE_KEY, 0);

		PlayerPrefs.SetInt(RATE_KEY, havePoint + rate);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Can the rate.
	/// </summary>
	/// <returns><c>true</c>, if rate was caned, <c>false</c> otherwise.</returns>
	public static bool CanRate()
	{
		bool isRate = false;

		int index = DataContainer<Data.Root>.Data.gameData.record.currentPackageIndex; 
		// The prompt is offered only on pack indices 5 and 7, and at most once for each, through a
		// "RATE"+index flag.
		if(index == 5 || index == 7)
		{
			int count = PlayerPrefs.GetInt("RATE"+index,0);
			if(count >= 1)
			{
				return false;
			}
			PlayerPrefs.SetInt("RATE"+index,1);
			PlayerPrefs.Save();
			
			isRate = true;
		}

		return isRate;
	}

	public static void CleanWidgets(string item)
	{
		// Returns every in-use pooled item of this kind to the pool.
		var usingItems = BMPool.GetUsingItems(item);

		for (int i = 0; i < usingItems.Count; ++i)
		{
			BMPool.Abandon(usingItems[i]);
		}
	}

	public static string GetStageInfo()
	{
		string info = string.Empty;

		int pack = DataContainer<Data.Root>.Data.gameData.record.currentPackageIndex;
		int level = DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex;
		
		
		// Uses the in-memory indices, not the saved pack and level read above. The numbers are
		// 1-based and zero-padded, e.g. pack 0, level 8 gives "01_09".
		info = string.Format("{0:D2}_{1:D2}",(packCurrentIndex + 1),(levelCurrentIndex + 1));
		
		return info;
	}

	/// <summary>
	/// Saves the restart count.
	/// </summary>
	/// <param name="pack">Pack.</param>
	/// <param name="level">Level.</param>
	public static void SaveRestartCount(int pack ,int level)
	{
		// The count is persisted before the event is logged, and the logged value is the new
		// total.
		int restartCount = DataContainer<Data.Root>.Data.packages[pack].levels[level].record.CountRestart;
		restartCount++;
		DataContainer<Data.Root>.Data.packages[pack].levels[level].record.CountRestart = restartCount;
		DataContainer<Data.Root>.Data.packages[pack].levels[level].SaveContext();

		string info = string.Empty;
		info = GameData.GetStageInfo();

		DWATTHelper.logEvent("RESTART",info,restartCount);
	}

	/// <summary>
	/// Saves the use hint count.
	/// </summary>
	/// <param name="pack">Pack.</param>
	/// <param name="level">Level.</param>
	public static void SaveUseHintCount(int pack ,int level)
	{
		int useHintCount = DataContainer<Data.Root>.Data.packages[pack].levels[level].record.CountUseHint;
		useHintCount++;
		DataContainer<Data.Root>.Data.packages[pack].levels[level].record.CountUseHint = useHintCount;
		DataContainer<Data.Root>.Data.packages[pack].levels[level].SaveContext();

		string info = string.Empty;
		info = GameData.GetStageInfo();
		DWATTHelper.logEvent("USE_HINT",info,useHintCount);
	}

	public static void SaveCurrentCoin()
	{
		string info = string.Empty;
		int remain = 0;
		info = GameData.GetStageInfo();
		remain = Wallet.GetItemCount("coin");

		DWATTHelper.logEvent("REMAIN_COIN",info,remain);	
	}

	public static Vector3 CalcPos(float x , float y , float z , float sizex , float sizey)
	{
		// Fits the longer board side into 10 units and centres the cells, flipping Y so row 0 is
		// at the top. Example: a 5x4 board, x=0, y=0 gives posX -4, posY 3.
		float longWidth = (sizex >= sizey)? sizex : sizey;
		float initX = 10f / longWidth;
		float initY = 10f / longWidth;
		float posX = (x - sizex * 0.5f) * initX + initX * 0.5f;
		float posY = (sizey - y - sizey * 0.5f) * initY - initY * 0.5f;

		return new Vector3(posX,posY,z);
	}

	public static Vector3 CalcScale(float sizex , float sizey)
	{
		float longWidth = (sizex >= sizey)? sizex : sizey;
		// Tile scale is 2.97 divided by the longer side, e.g. a 6-wide board gives 0.495.
		float initX = (2.97f / longWidth);
		float initY = (2.97f / longWidth);
		Vector3 scale = Vector3.one;
		scale.x = scale.x * initX;
		scale.y = scale.y * initY;

		return scale;
	}

	public static void InitBallsPopupPoint()
	{
		// GetThemePoint adds to this field, so reset it before each fresh total.
		themePoint = 0;
	}
	/// <summary>
	/// Gets the theme point.
	/// </summary>
	/// <returns>The theme point.</returns>
	/// <param name="_index">Index.</param>
	public static int GetThemePoint(int _index)
	{
		string theme = DataContainer<Data.Root>.Data.themes[_index].name;
		for(int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; i++)
		{
			if(theme.Equals(DataContainer<Data.Root>.Data.packages[i].theme))
			{
				for(int j = 0 ; j < DataContainer<Data.Root>.Data.packages[i].levels.Length;j++)
				{
					// Accumulates into the static field, not a local, so repeated calls without
					// InitBallsPopupPoint add up.
					themePoint += DataContainer<Data.Root>.Data.packages[i].levels[j].point;
				}
			}
		}

		return themePoint;

	}

	public static void SaveLevelAB()
	{
		// This only logs and then carries on; the type is still set from the postfix below.
		if(LevelType == LEVELABTYPE.NONE) Debug.LogError("GameData.SaveLevelAB : LevelType is NONE");

		// Any postfix other than "A" or "B" leaves LevelType as it was before it is saved.
		string postFix = DataContainer<Data.Root>.GetPostfix();
		if(postFix.Equals("A"))
		{
			LevelType = LEVELABTYPE.ATYPE;
		}

		if(postFix.Equals("B"))
		{
			LevelType = LEVELABTYPE.BTYPE;
		}

		PlayerPrefs.SetInt(LEVEL_AB_TEST_KEY,(int)LevelType);
		PlayerPrefs.Save();
	}

	public static LEVELABTYPE GetLevelAB()
	{
		// With no value stored, this gives 0, cast to LEVELABTYPE.
		int ab = PlayerPrefs.GetInt(LEVEL_AB_TEST_KEY , 0);

		LevelType = (LEVELABTYPE)ab;

		return LevelType;
	}

	#region 스핀

	/// <summary>
	/// The daily spin is free when no next spin time is saved yet, or when that time has come.
	/// SPIN_REWARD_TIME holds the next spin time as "yyyy/MM/dd HH:mm:ss", which PushAlarm also
	/// reads.
	/// </summary>
	public static bool canSpin()
	{
		DateTime spinTime;
		string saved = PlayerPrefs.GetString("SPIN_REWARD_TIME", "NONE");
		if(!DateTime.TryParse(saved, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out spinTime))
		{
			return true;
		}

		return DateTime.Now >= spinTime;
	}

	/// <summary>
	/// The time left until the next free spin, as hours, minutes and seconds: "11:59:59". Once the
	/// spin is free, or when no time is saved, it is "00:00:00".
	/// </summary>
	public static string GetSpinTime()
	{
		DateTime spinTime;
		string saved = PlayerPrefs.GetString("SPIN_REWARD_TIME", "NONE");
		TimeSpan remain = TimeSpan.Zero;
		if(DateTime.TryParse(saved, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out spinTime) && spinTime > DateTime.Now)
		{
			remain = spinTime - DateTime.Now;
		}

		return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remain.TotalHours, remain.Minutes, remain.Seconds);
	}

	/// <summary>
	/// Moves the next spin time by the given hours, counted from the saved time while that is still
	/// ahead, else from now: SetSpinTime(12) after a spin gives 12 hours to wait, and SetSpinTime(-4)
	/// while waiting takes 4 hours off the wait.
	/// </summary>
	public static void SetSpinTime(int hours)
	{
		DateTime now = DateTime.Now;
		DateTime spinTime;
		string saved = PlayerPrefs.GetString("SPIN_REWARD_TIME", "NONE");
		if(!DateTime.TryParse(saved, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out spinTime) || spinTime < now)
		{
			spinTime = now;
		}

		spinTime = spinTime.AddHours(hours);
		PlayerPrefs.SetString("SPIN_REWARD_TIME", spinTime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	#endregion

}
