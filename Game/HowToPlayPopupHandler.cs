/*
 * Shows help pages in a scroll page and keeps the arrow buttons in step with the current page.
 * ShowButton runs on entry and again whenever the scroll page reports a page change through
 * OnChangedPage. Page index 0 hides the left arrow and index 4 or above hides the right one.
 */
using System;
using UnityEngine;

public class HowToPlayPopupHandler : MonoBehaviour, IScrollPage, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dUIScrollPage scrollPage;
	public tk2dUIScrollableArea scrollableArea;

	public GameObject leftBtn;
	public GameObject rightBtn;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");
		ShowButton();
	}

	public void OnLeavePopup()
	{

	}

	/// <summary>
	/// At the first page only the left arrow is touched and at the last only the right one; both
	/// are shown on any page in between.
	/// </summary>
	void ShowButton()
	{
		if (scrollPage.PageIndex <= 0)
		{
			leftBtn.SetActive(false);
		}
		else if (scrollPage.PageIndex >= 4)
		{
			rightBtn.SetActive(false);
		}
		else
		{
			leftBtn.SetActive(true);
			rightBtn.SetActive(true);
		}
	}

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		ShowButton();
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
	}

	void OnClick(tk2dUIItem item)
	{
		var name = item.gameObject.name;

		if (name.Equals("leftBtn"))
		{
			// The scroll page changes page and then calls OnChangedPage, which refreshes the
			// arrows.
			scrollPage.GoToPrevPage();
		}
		else if (name.Equals("rightBtn"))
		{
			scrollPage.GoToNextPage();
		}
		else if (name.Equals("closeBtn"))
		{
			Scene.ClosePopup("HowToPlayPopup");
		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("HowToPlayPopup");
	}
}
