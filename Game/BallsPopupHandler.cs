/*
 * Shows the ball-selection popup as scrollable pages, one ball per page, where ball 0 is always
 * available and each later ball i counts as gained once theme i-1 is cleared. On entry every ball
 * page from 1 on gets its progress text and gained or not-gained look, the select button is set
 * for the current page, and the ball saved under the BALLTYPE preference is highlighted. Page
 * changes arrive through OnChangedPage, which keeps currentIndex, the select button and the arrows
 * in step. Pressing select stores currentIndex as the chosen ball and asks the play and main
 * scenes to redraw their ball sprite.
 */
using UnityEngine;
using Data;

public class BallsPopupHandler : MonoBehaviour, IScrollPage, IHandlerBase, IPopupWnd {

	[SerializeField]Camera cam = null;
	[SerializeField]GameObject curtain = null;
	public tk2dUIScrollPage scrollPage;
	public tk2dUIScrollableArea scrollableArea;
	public GameObject[] balls;
	public GameObject leftBtn;
	public GameObject rightBtn;
	public GameObject selectBtn;
	/// <summary>
	/// Page index of the ball being viewed; OnClickSelectBtn saves this value, so it has to follow
	/// every page change.
	/// </summary>
	int currentIndex = 0;
	public tk2dTextMesh description;
	tk2dTextMesh currentPoint;
	tk2dTextMesh minPoint;
	int[] BPoint = new int[4]{0, 65, 715, 4214};

	public void DoDataExchange() {}

	public void OnEnterPopup(object param)
	{
		// Starts at 1 because ball 0 has no theme behind it; OpenNewBall reads themes[index-1].
		for(int i = 1 ; i < balls.Length ; i++)
		{
			OpenNewBall(i);
		}

		GameData.InitBallsPopupPoint();
		currentIndex = scrollPage.PageIndex;
		ChangeButton(currentIndex);

		// 초기값으로 고른 공의 위치를 나타냄
		SelectBall();
		ShowButton();
	}

	public void OnLeavePopup()
	{}

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		currentIndex = pageIndex;
		ChangeButton(pageIndex);
		ShowButton();
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{}

	void ShowButton()
	{
		// Reads scrollPage.PageIndex rather than the event's argument; page 0 is treated as the
		// first page and 3 as the last, with both arrows shown in between.
		if(scrollPage.PageIndex <= 0)
		{
			leftBtn.SetActive(false);
		}
		else if(scrollPage.PageIndex >= 3)
		{
			rightBtn.SetActive(false);
		}
		else
		{
			leftBtn.SetActive(true);
			rightBtn.SetActive(true);
		}
	}

	void ChangeButton(int index)
	{
		tk2dSprite btnSpr = selectBtn.GetComponent<tk2dSprite>();

		// Page index maps to theme index minus one, so page 2 checks themes[1]. An uncleared theme
		// gets the disabled sprite, a hidden check mark and a disabled collider, so the button
		// cannot be pressed.
		if(index >= 1)
		{
			if(DataContainer<Data.Root>.Data.themes[index-1].record.IsClear)
			{
				btnSpr.SetSprite("shop_bt");
				selectBtn.transform.Find("check").gameObject.SetActive(true);
				selectBtn.GetComponent<BoxCollider>().enabled = true;
				description.text = string.Format(GameData.GetBallName(index-1));
			}
			else
			{
				btnSpr.SetSprite("bt_disabled");
				selectBtn.transform.Find("check").gameObject.SetActive(false);
				selectBtn.GetComponent<BoxCollider>().enabled = false;
				description.text = string.Format("Need more rolling points!");
			}
		}
		else
		{
			// Ball 0 needs no cleared theme and is always selectable.
			btnSpr.SetSprite("shop_bt");
			description.text = string.Format("Ball");
			selectBtn.transform.Find("check").gameObject.SetActive(true);
			selectBtn.GetComponent<BoxCollider>().enabled = true;
		}
	}

	void OnClickSelectBtn(tk2dUIItem item)
	{
		PriveLio.Diagnostics.Debugger.Assert(item != null);
		string itemName = item.gameObject.name;
		BMSoundHelper.Play("common_click");

		// Only the select button stores the choice; the highlight refresh and scene messages below
		// run for any item routed here.
		if(itemName.Equals("selectBtn"))
		{
			PlayerPrefs.SetInt("BALLTYPE",currentIndex);
			PlayerPrefs.Save();
		}

		SelectBall();
		// Each scene handler that receives SetBallSpr redraws its ball; PlaySceneHandler passes it
		// on to the board's gauge ball.
		Scene.SendMessage<PlaySceneHandler>("SetBallSpr");
		Scene.SendMessage<MainSceneHandler>("SetBallSpr");
	}

	public void OpenNewBall(int index)
	{
		currentPoint = balls[index].transform.Find("currentPoint").gameObject.GetComponent<tk2dTextMesh>();
		// Every ball page shows the same total rolling points, but the count stays visible only
		// while that ball's theme is not cleared.
		currentPoint.text = string.Format("{0}",GameData.TotalRollingPoint());

		if(DataContainer<Data.Root>.Data.themes[index-1].record.IsClear)
		{
			balls[index].transform.Find("gain").gameObject.SetActive(true);
			balls[index].transform.Find("notGain").gameObject.SetActive(false);
			currentPoint.gameObject.SetActive(false);
		}
		else
		{
			balls[index].transform.Find("gain").gameObject.SetActive(false);
			balls[index].transform.Find("notGain").gameObject.SetActive(true);
			// A not-gained ball loses its selection mark here; SelectBall, which runs afterwards
			// on entry, sets it again if BALLTYPE points to that ball.
			balls[index].transform.Find("select").gameObject.SetActive(false);
			currentPoint.gameObject.SetActive(true);
		}

		ShowMinPoint(index);
	}

	void ShowMinPoint(int index)
	{
		minPoint = balls[index].transform.Find("notGain/moreBalls").gameObject.GetComponent<tk2dTextMesh>();
		int totalPoint = 0;
		// Point target for theme index-1, written after a slash with leading spaces, e.g. a target
		// of 500 reads as "/ 500" after the spaces.
		totalPoint = GameData.GetThemePoint(index-1);
		minPoint.text = string.Format("           / {0}",totalPoint);
	}

	void SelectBall()
	{
		// Defaults to ball 0 when nothing is saved; exactly the page matching this index is marked
		// and all others are cleared.
		int idx = PlayerPrefs.GetInt("BALLTYPE",0);

		for(int i = 0 ; i < balls.Length ; i++)
		{
			if(i == idx)
			{
				balls[i].transform.Find("select").gameObject.SetActive(true);
			}
			else
			{
				balls[i].transform.Find("select").gameObject.SetActive(false);
			}
		}
	}

	public void OnClick(tk2dUIItem item)
	{
		PriveLio.Diagnostics.Debugger.Assert(item != null);
		string itemName = item.gameObject.name;
		BMSoundHelper.Play("common_click");

		if(itemName.Equals("closeBtn"))
		{
			Scene.ClosePopup("BallsPopup");
		}
		else if(itemName.Equals("leftBtn"))
		{
			scrollPage.GoToPrevPage();
		}
		else if(itemName.Equals("rightBtn"))
		{
			scrollPage.GoToNextPage();
		}
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		 Scene.ClosePopup("BallsPopup");
	}
}
