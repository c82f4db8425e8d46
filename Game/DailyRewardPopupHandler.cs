/*
 * Shows a seven-day reward strip. OnEnterPopup reads the stored day index from PlayerPrefs, dims
 * the earlier days and puts a ribbon on the current one. The OK button and escape both go through
 * OnClosePopup, which saves today's date and the next index, reads the reward from the day's
 * label, passes it to coinInfo and closes after 2.5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	const int DAILY = 7;

	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dSprite[] days;
	public tk2dSprite[] coin;
	public GameObject[] hover;
	public GameObject[] ribbon;

	public coinInfo coinInfo;

	bool isGain;
	/// <summary>
	/// Set in OnEnterPopup to the ribboned day's index; OnClosePopup uses it to pick the reward and
	/// the next stored index.
	/// </summary>
	int today = -1;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		isGain = false;

		for (int i = 0 ; i < DAILY ; i++)
		{
			hover[i].SetActive(false);
			ribbon[i].SetActive(false);
		}

		// With a stored index of 2, days 0 and 1 are dimmed to alpha 0.7 with their hover shown,
		// day 2 gets the ribbon, and days 3 to 6 are left as they are.
		int dateIdx = PlayerPrefs.GetInt("REWARD_DAY", 0);

		for (int i = 0 ; i < DAILY ; i++)
		{
			if (i == dateIdx)
			{
				ribbon[i].SetActive(true);
				today = i;
			}
			else if (i < dateIdx)
			{
				days[i].color = new Color(1f, 1f, 1f, 0.7f);
				days[i].GetComponentInChildren<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 0.7f);
				coin[i].color = new Color(1f, 1f, 1f, 0.7f);
				hover[i].SetActive(true);
			}
		}

		BMSoundHelper.Play("common_click");
	}

	public void OnLeavePopup()
	{
	}

	IEnumerator OnClosePopup()
	{
		string date = DateTime.Now.ToString("yyyy/MM/dd");
		PlayerPrefs.SetString("REWARD_TIME", date);
		PlayerPrefs.SetInt("REWARD_DAY", today + 1);
		PlayerPrefs.Save();

		// The reward comes from the day label's text, so that text must be an integer string or
		// Convert.ToInt32 throws.
		string coinTxt = days[today].GetComponentInChildren<tk2dTextMesh>().text;
		int reward = Convert.ToInt32(coinTxt);

		// The prefs are written on every call, but isGain lets the coins be sent only once.
		if (!isGain)
		{
			isGain = true;

			coinInfo.SetDepth(-12f);
			coinInfo.MoveCoin(coin[today].transform.position, reward);
		}

		yield return new WaitForSeconds(2.5f);

		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("DailyRewardPopup");
	}

	void OnClick(tk2dUIItem item)
	{
		var name = item.gameObject.name;

		if (name.Equals("okBtn"))
		{
			StartCoroutine(OnClosePopup());
		}
	}

	void OnEscape()
	{
		StartCoroutine(OnClosePopup());
	}
}
