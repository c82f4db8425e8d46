/*
 * Drives one pack button in the theme list. InitPack loads the pack at an index from
 * DataContainer, sets the title, description and medal, and uses GameData.canOpenPack to lock or
 * unlock the button. An open pack that is not cleared pulses. A click stores the pack index
 * through GameData and switches to LevelScene. currentPack is set only in InitPack, so
 * IsClearedPackage and SetMedal depend on it having run.
 */
using System;
using UnityEngine;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PackageWidget : MonoBehaviour, IHandlerBase, IWidget
{
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public GameObject lockObj;
	public GameObject unlockObj;
	public GameObject medal;

	public Transform levelList;

	string packName;
	int packIdx = 0;
	Package currentPack;
	Sequence seq;
	bool isPackOpen;

	public void InitPack(int index)
	{
		// Completes every tween tagged "button", the tag that both this widget and LevelWidget
		// use, before a new pulse may start.
		HOTween.Complete("button");

		packIdx = index;
		currentPack = DataContainer<Root>.Data.packages[index];
		SetMedal();
		packName = DataContainer<Root>.Data.packages[index].package;
		title.text = string.Format("{0}", packName);
		description.text = string.Format("{0}", currentPack.description);

		// isPackOpen is reset on every InitPack, so a widget that is reused never keeps an earlier
		// open state.
		isPackOpen = false;

		if( GameData.canOpenPack(packIdx) )
		{
			isPackOpen = true;

			OpenPack(true);

			if( currentPack.Cleared == false )
				AnimationButton();
		}
		else
		{
			OpenPack(false);
		}
	}

	public void DoDataExchange ()
	{
	}

	public string GetPreviewMessage()
	{
		// Pack 0 has no previous pack and returns an empty string. For index 2 the result is
		// "<name of pack 2>/<name of pack 1>".
		int prevPackIdx = packIdx - 1;
		if( prevPackIdx < 0 )
		{
			return string.Empty;
		}

		string lastmessage =
		string.Format("{0}/{1}",
			DataContainer<Data.Root>.Data.packages[packIdx].package,
			DataContainer<Data.Root>.Data.packages[prevPackIdx].package);

		return lastmessage;
	}

	/// <summary>
	/// Returns currentPack.Cleared.
	/// </summary>
	public bool IsClearedPackage()
	{
		bool bReturn = false;

		if( currentPack.Cleared )
		{
			bReturn = true;
			return bReturn;
		}
		else
			return bReturn;
	}

	/// <summary>
	/// Any earlier sequence is killed and completed before a new one is built, so only one pulse
	/// runs on unlockObj.
	/// </summary>
	void AnimationButton()
	{
		if (seq != null) {
			seq.Kill ();
			seq.Complete ();
			seq = null;
		}

		// The pulse loops forever, swinging between 1.1 and 0.9 scale, and each half lasts 0.5 s.
		seq = new Sequence (new SequenceParms ().Id ("button").Loops ( -1, LoopType.Yoyo));
		TweenParms parms;
		parms = new TweenParms ().Prop ("localScale", Vector3.one * 1.1f);
		seq.Append (HOTween.To (unlockObj.transform, define.BALL_SPEED * 2, parms));
		
		parms = new TweenParms().Prop ("localScale", Vector3.one * 0.9f);
		seq.Append (HOTween.To (unlockObj.transform, define.BALL_SPEED * 2, parms));
		
		seq.Play();
	}

	void OpenPack(bool isOpen)
	{
		if( isOpen)
		{
			lockObj.SetActive(false);
			unlockObj.SetActive(true);

			// Same colour in both states; the locked text drops alpha to 170/255 and the collider
			// is disabled so it takes no clicks.
			Color textColor = new Color(243.0f / 255.0f, 211.0f / 255.0f, 135.0f / 255.0f, 255.0f / 255.0f);
			title.color = textColor;
			description.color = textColor;
	
			this.GetComponent<BoxCollider>().enabled = true;

		}
		else
		{
			lockObj.SetActive(true);
			unlockObj.SetActive(false);

			Color textColor = new Color(243.0f / 255.0f, 211.0f / 255.0f, 135.0f / 255.0f, 170.0f / 255.0f);
			title.color = textColor;
			description.color = textColor;

			this.GetComponent<BoxCollider>().enabled = false;
		}
	}

	void SetMedal()
	{
		if (currentPack.Cleared)
		{
			medal.SetActive(true);
		}
		else
		{
			medal.SetActive(false);
		}
	}

	void OnClick(tk2dUIItem item)
	{
		string itemName = item.gameObject.name;
		BMSoundHelper.Play("common_click", false, 1.0f);

		if (itemName.Equals("packageWidget"))
		{
			// The pack index is stored before the scene changes, because LevelScene is given no
			// parameter.
			GameData.SaveCurrentPack(packIdx);
			//Change to the LevelScene
			Scene.ChangeTo("LevelScene", null);
		}
	}
}
