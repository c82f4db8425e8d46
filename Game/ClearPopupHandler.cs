/*
 * Runs the level-clear popup. OnEnterPopup takes a package and a level from an object array, hides
 * or zero-scales every animated piece, and then takes one of two paths. If the level's record
 * already has rolling points, ReClear sets the finished layout at once. Otherwise CoBall slides
 * the ball in, and its completion starts coIncreasePoint, which counts the score up, saves it,
 * starts ShiningLight and then runs coPackageClear or ShowNextButton. The seq field holds
 * whichever tween sequence was started last, and the click handlers complete it before closing.
 * isPackClear picks between the level and package buttons and close results.
 */
using System;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using Holoville.HOTween;
using UnityEngine;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	[Header("- Level Clear")]
	public GameObject clearIcon;
	public tk2dTextMesh title;
	public GameObject light;
	public GameObject starsBg;
	public GameObject effect;
	public GameObject ball;
	public GameObject crown;
	public GameObject ribbon;
	public GameObject txtComplete;
	public GameObject txtRibbon;
	public GameObject rollingPoint;
	public tk2dTextMesh txtPoint;
	public GameObject nextBtn;
	public GameObject questionBtn;
	public GameObject balloon;

	[Header("- Package Clear")]
	public GameObject packClearIcon;
	public GameObject nextPackBtn;
	public GameObject backGround;
	public GameObject badge;
	public tk2dTextMesh packageName;
	public GameObject particle;
	public GameObject closeBtn;

	public coinInfo coinInfo;

	Data.Package pack;
	Data.LevelInfo level;
	int levelPoint;
	/// <summary>
	/// True only when this is the last level of the package and its record had no rolling points
	/// yet.
	/// </summary>
	bool isPackClear;
	/// <summary>
	/// Guards coCloseClearPopup so the coin reward and close run once even if the button or escape
	/// is pressed again.
	/// </summary>
	bool isGain;
	Ball ballInfo;
	tk2dTextMesh reward;

	GameObject clearTxt;

	/// <summary>
	/// Overwritten by each animation step (CoBall, ShiningLight, coIncreasePoint, coPackageClear),
	/// so it only ever refers to the latest sequence.
	/// </summary>
	Sequence seq;

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup(object param)
	{
		Debugger.Assert(param != null);

		// The param is expected to be an object array holding the Package at index 0 and the
		// LevelInfo at index 1.
		var args = param as object[];

		pack = (Data.Package)args[0];
		level = (Data.LevelInfo)args[1];

		BMSoundHelper.Play("common_click");
		BMSoundHelper.StopBGM(0, true, 0.5f);
		BMSoundHelper.Play("clear_popup");

		// The ids are zero-based and shown one-based: pack.id 0 with level.id 4 displays "Package
		// 1 - 5".
		title.text = string.Format("Package {0} - {1}", pack.id + 1, level.id + 1);

		ballInfo = ball.GetComponentInChildren<Ball>();

		// The close button stays inert until ReClear or ShowNextButton turns its collider back on,
		// so the popup can't be closed by tapping mid-animation.
		closeBtn.GetComponent<BoxCollider>().enabled = false;
		clearIcon.SetActive(true);
		crown.SetActive(false);
		ribbon.SetActive(false);
		txtComplete.SetActive(false);
		rollingPoint.SetActive(false);
		effect.SetActive(false);
		particle.SetActive(false);
		light.transform.localScale = Vector3.zero;
		starsBg.transform.localScale = Vector3.zero;
		nextBtn.SetActive(false);
		nextPackBtn.SetActive(false);
		packClearIcon.SetActive(false);
		coinInfo.gameObject.SetActive(false);
		isPackClear = false;
		isGain = false;

		questionBtn.SetActive(false);
		balloon.transform.localScale = Vector3.zero;

		reward = nextPackBtn.transform.Find("getCoin/reward").gameObject.GetComponent<tk2dTextMesh>();
		levelPoint = level.point;

		SetBallSpr();

		// backGround, packageName and clearTxt are parked at x = -15 so that coPackageClear can
		// tween them into place.
		backGround.transform.localPosition = new Vector3(-15f, 0f, 0f);
		packageName.gameObject.transform.localPosition = new Vector3(-15f, 0.6f, -1f);

		clearTxt = packClearIcon.transform.Find("clearTxt").gameObject;
		clearTxt.transform.localPosition = new Vector3(-15f, -.78f, -1f);
		badge.transform.localScale = Vector3.zero;

		// With 20 levels, only level.id 19 qualifies, and only on its first clear.
		if (level.id == pack.levels.Length - 1 && level.record.RollingPoint <= 0)
		{
			isPackClear = true;
		}

		// A record that already has rolling points gets the static layout; a first clear gets the
		// full animation.
		if (level.record.RollingPoint > 0)
		{
			ReClear();
		}
		else
		{
			CoBall();
		}
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Stop("clear_popup");
	}

	/// <summary>
	/// Makes the ribbon text transparent, picks one of nine sprites at random and fades its alpha
	/// up to 1 over 0.5 seconds.
	/// </summary>
	void SetRibbonMsg()
	{
		var spr = txtRibbon.GetComponent<tk2dSprite>();
		spr.color = new Color(1f, 1f, 1f, 0f);

		// Range(0, 9) returns 0 through 8, one for each of the nine messages.
		int idx = UnityEngine.Random.Range(0, 9);

		switch (idx)
		{
		case 0:
			spr.SetSprite("ribbon_txt_1");	break;
		case 1:
			spr.SetSprite("ribbon_txt_2");	break;
		case 2:
			spr.SetSprite("ribbon_txt_3");	break;
		case 3:
			spr.SetSprite("ribbon_txt_4");	break;
		case 4:
			spr.SetSprite("ribbon_txt_5");	break;
		case 5:
			spr.SetSprite("ribbon_txt_6");	break;
		case 6:
			spr.SetSprite("ribbon_txt_7");	break;
		case 7:
			spr.SetSprite("ribbon_txt_8");	break;
		case 8:
			spr.SetSprite("ribbon_txt_9");	break;
		}

		HOTween.To(spr, 0.5f, new TweenParms()
		           .Prop("color", new Color(1f, 1f, 1f, 1f))
		           );
	}

	public void SetBallSpr()
	{
		ballInfo.SetBallSprite();
	}

	/// <summary>
	/// Puts every element straight into its end state with no tweens and no count-up, showing the
	/// stored total points as they are.
	/// </summary>
	void ReClear()
	{
		closeBtn.GetComponent<BoxCollider>().enabled = true;
		if (isPackClear)
		{
			nextPackBtn.SetActive(true);
			packClearIcon.SetActive(true);
			badge.transform.localPosition = new Vector3(0f, 3.5f, -5f);
			badge.transform.localScale = Vector3.one * 1.2f;
			packageName.text = string.Format("Riddle {0}", pack.id + 1);
		}
		else
		{
			nextBtn.SetActive(true);
			nextBtn.transform.localPosition = new Vector3(0f, -4.8f, -1.5f);
			txtComplete.SetActive(true);
		}

		crown.SetActive(true);
		ribbon.SetActive(true);
		rollingPoint.SetActive(true);
		light.transform.localScale = Vector3.one;
		starsBg.transform.localScale = Vector3.one;
		ball.transform.localPosition = new Vector3(0f, 1.33f, -3f);
		// The question button appears only from the third package on (pack.id 2 and up).
		if (pack.id >= 2)
		{
			questionBtn.SetActive(true);
		}

		var point = DataContainer<Root>.Data.TotalRollingPoint;
		txtPoint.text = string.Format("{0}", point);
	}

	/// <summary>
	/// Starts the ball at x = -10 and tweens it to x = 0 over 1.5 seconds with an overshoot ease;
	/// the sequence's OnComplete reveals the point counter and starts coIncreasePoint.
	/// </summary>
	void CoBall()
	{
		ball.SetActive(true);
		ball.transform.localPosition = new Vector3(-10f, 1.33f, -3f);

		seq = new Sequence(new SequenceParms()
		                   .OnComplete(() => {
			rollingPoint.SetActive(true);

			StartCoroutine(coIncreasePoint());
											  })
		                   );

		var parms = new TweenParms()
			.Prop("localPosition", new Vector3(0f, 1.33f, -3f))
			.Ease(EaseType.EaseOutBack);

		seq.Append(HOTween.To(ball.transform, 1.5f, parms));
		seq.Play();

		ballInfo.StartRollingBall();
	}

	/// <summary>
	/// The short wait starts this after the coroutine that launched it; it then plays light to 1.1,
	/// starsBg to 1.2 and starsBg back to 1, each for 0.3 seconds, in order.
	/// </summary>
	IEnumerator ShiningLight()
	{
		yield return new WaitForSeconds(0.01f);

		seq = new Sequence();

		var parms = new TweenParms().Prop("localScale", Vector3.one * 1.1f);
		seq.Append(HOTween.To(light.transform, 0.3f, parms));

		parms = new TweenParms().Prop("localScale", Vector3.one * 1.2f);
		seq.Append(HOTween.To(starsBg.transform, 0.3f, parms));

		parms = new TweenParms().Prop("localScale", Vector3.one);
		seq.Append(HOTween.To(starsBg.transform, 0.3f, parms));

		seq.Play();

		// Runs in parallel, so the effect appears as the light's first 0.3-second tween ends.
		StartCoroutine(coEffect());

		crown.SetActive(true);
		ribbon.SetActive(true);
		SetRibbonMsg();
	}

	IEnumerator coEffect()
	{
		yield return new WaitForSeconds(0.3f);
		effect.SetActive(true);

		BMSoundHelper.Play("clear_pang");
	}

	/// <summary>
	/// Shows the stored total first, then counts up from it to the total plus levelPoint.
	/// </summary>
	IEnumerator coIncreasePoint()
	{
		int currentPoint = DataContainer<Root>.Data.TotalRollingPoint;
		txtPoint.text = string.Format("{0}", currentPoint);

		yield return new WaitForSeconds(0.1f);

		int max = currentPoint + levelPoint;

		// The loop runs levelPoint + 1 times, with i from 0 through levelPoint. Steps 0 to 10 wait
		// 0.05 s and later ones wait 0.01 s, so a levelPoint of 30 takes 11 × 0.05 + 20 × 0.01 =
		// 0.75 s.
		for (int i = 0 ; i <= levelPoint ; i++)
		{
			txtPoint.text = string.Format("{0}", currentPoint + i);
			BMSoundHelper.Play("clear_point");

			if (i > 10)
			{
				yield return new WaitForSeconds(0.01f);
			}
			else
			{
				yield return new WaitForSeconds(0.05f);
			}
		}

		StartCoroutine(ShiningLight());

		yield return new WaitForSeconds(0.1f);

		// The points are saved only once the count-up has finished.
		GameData.SaveRollingPoint(pack.id, level.id);

		seq = new Sequence();

		// The same parms object scales txtPoint and then ribbon up to 1.5 in turn, while the
		// crown's pulse is inserted at 0.3 s so that it overlaps them. All three are then scaled
		// back to 1 one after another.
		var parms = new TweenParms().Prop("localScale", Vector3.one * 1.5f);
		seq.Append(HOTween.To(txtPoint.transform, 0.2f, parms));
		seq.Append(HOTween.To(ribbon.transform, 0.2f, parms));
		seq.Insert(0.3f, HOTween.To(crown.transform, 0.2f, parms));

		parms = new TweenParms().Prop("localScale", Vector3.one);
		seq.Append(HOTween.To(txtPoint.transform, 0.2f, parms));
		seq.Append(HOTween.To(ribbon.transform, 0.2f, parms));
		seq.Append(HOTween.To(crown.transform, 0.2f, parms));

		seq.Play();

		// A package clear runs its own animation before showing buttons; a level clear shows the
		// Next button at once.
		if (isPackClear)
		{
			StartCoroutine(coPackageClear());
		}
		else
		{
			ShowNextButton();
		}

		// The question button appears one second after the buttons start.
		yield return new WaitForSeconds(1f);

		if (pack.id >= 2)
		{
			questionBtn.SetActive(true);
		}
	}

	/// <summary>
	/// After one second this swaps the level-clear icon for the package-clear icon and slides the
	/// background, package name and clear text into place. It then pulses the badge to 1.3 twice,
	/// turns on the particles and shows the buttons 0.2 s later.
	/// </summary>
	IEnumerator coPackageClear()
	{
		yield return new WaitForSeconds(1f);

		packClearIcon.SetActive(true);

		clearIcon.FadeOut(1f);
		clearIcon.SetActive(false);

		packageName.text = string.Format("Package {0}", pack.id + 1);

		HOTween.To(backGround.transform, 0.3f, new TweenParms()
		           .Prop("localPosition", Vector3.zero));

		seq = new Sequence();
		seq.Append(HOTween.To(packageName.gameObject.transform, 0.3f, new TweenParms()
		                      .Prop("localPosition", new Vector3(0f, 0.55f, -1f))));
		seq.Append(HOTween.To(clearTxt.transform, 0.3f, new TweenParms()
		                      .Prop("localPosition", new Vector3(-0.2f, -0.95f, -1f))));

		seq.Play();

		yield return new WaitForSeconds(0.5f);

		BMSoundHelper.Play("clear_medal");
		badge.transform.localPosition = new Vector3(0f, 3.5f, -5f);
		badge.FadeIn(0.8f);

		seq = new Sequence();
		seq.Append(HOTween.To(badge.transform, 0.1f, new TweenParms()
		           .Prop("localScale", Vector3.one * 1.3f)));
		seq.Append(HOTween.To(badge.transform, 0.1f, new TweenParms()
		           .Prop("localScale", Vector3.one)));
		seq.Append(HOTween.To(badge.transform, 0.1f, new TweenParms()
		           .Prop("localScale", Vector3.one * 1.3f)));
		seq.Append(HOTween.To(badge.transform, 0.1f, new TweenParms()
		           .Prop("localScale", Vector3.one)));
		seq.Play();

		particle.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		ShowNextButton();
	}

	/// <summary>
	/// Re-enables closing and fades in either the next-package button or the next-level button,
	/// depending on isPackClear.
	/// </summary>
	void ShowNextButton()
	{
		closeBtn.GetComponent<BoxCollider>().enabled = true;

		if (isPackClear)
		{
			// The coin reward is ten times the level's points: 25 points shows 250.
			reward.text = string.Format("{0}", (levelPoint * 10));

			coinInfo.gameObject.SetActive(true);
			nextPackBtn.SetActive(true);
			nextPackBtn.transform.localPosition = new Vector3(0f, -4.5f, -1.5f);

			nextPackBtn.transform.Find("bg").gameObject.FadeIn(0.5f);
			nextPackBtn.transform.Find("getCoin").gameObject.FadeIn(0.5f);
		}
		else
		{
			nextBtn.SetActive(true);
			nextBtn.transform.localPosition = new Vector3(0f, -4.6f, -1.5f);

			nextBtn.transform.Find("bg").gameObject.FadeIn(0.5f);
			nextBtn.transform.Find("next").gameObject.FadeIn(0.5f);
		}
	}

	/// <summary>
	/// Sets the same layout as ShowNextButton but without fades; OnEscape uses it.
	/// </summary>
	void ShowNextButtonWithoutFade()
	{
		closeBtn.GetComponent<BoxCollider>().enabled = true;

		if (isPackClear)
		{
			reward.text = string.Format("{0}", (levelPoint * 10));

			coinInfo.gameObject.SetActive(true);
			nextPackBtn.SetActive(true);
			nextPackBtn.transform.localPosition = new Vector3(0f, -4.5f, -1.5f);
		}
		else
		{
			nextBtn.SetActive(true);
			nextBtn.transform.localPosition = new Vector3(0f, -4.6f, -1.5f);
		}
	}

	/// <summary>
	/// MoveCoin gets the button coin's world position and levelPoint × 10. The popup waits 2.5 s
	/// before closing with the given result, and any later call does nothing.
	/// </summary>
	IEnumerator coCloseClearPopup(CLEAR param)
	{
		if (!isGain)
		{
			isGain = true;

			coinInfo.MoveCoin(nextPackBtn.transform.Find("getCoin/coin").transform.position, levelPoint * 10);
			coinInfo.SetDepth(-12f);
			Scene.SendMessage<PlaySceneHandler>("HideCoin");

			yield return new WaitForSeconds(2.5f);

			BMSoundHelper.Play("common_click");
			Scene.ClosePopup("ClearPopup", param);
		}
	}

	void OnClickQuestion()
	{
		// Finishing any running balloon tween first stops quick open/close taps from stacking
		// tweens on the same transform.
		HOTween.Complete(balloon.transform);
		HOTween.To(balloon.transform, 0.4f, new TweenParms()
		           .Prop("localScale", Vector3.one));
	}

	void OnClickCloseQuestion()
	{
		HOTween.Complete(balloon.transform);
		HOTween.To(balloon.transform, 0.4f, new TweenParms()
		           .Prop("localScale", Vector3.zero));
	}

	void OnClickClose()
	{
		// Completing the sequence jumps it to its end state before the popup closes.
		if (seq != null)
		{
			seq.Complete();
			seq = null;
		}

		// A package clear closes through the coin-reward coroutine, which plays the click sound
		// itself after the delay; a level clear closes at once with CLEAR.LEVEL.
		if (isPackClear)
		{
			Debug.Log("package close");
			StartCoroutine(coCloseClearPopup(CLEAR.PACK));
		}
		else
		{
			Debug.Log("level close");
			BMSoundHelper.Play("common_click");
			Scene.ClosePopup("ClearPopup", CLEAR.LEVEL);
		}
	}

	void OnClickNext()
	{
		if (seq != null)
		{
			seq.Complete();
			seq = null;
		}

		Debug.Log("level next");
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("ClearPopup", CLEAR.NEXT);
	}

	void OnClickNextPack()
	{
		if (seq != null)
		{
			seq.Complete();
			seq = null;
		}

		Debug.Log("pack next");
		StartCoroutine(coCloseClearPopup(CLEAR.NEXTPACK));
	}

	/// <summary>
	/// Escape is ignored while the current sequence is still playing. Once it has finished, the
	/// buttons are set without fades before closing, and when seq is null the popup closes
	/// directly.
	/// </summary>
	void OnEscape()
	{
		if (seq != null)
		{
			if (!seq.isComplete)
			{
				return;
			}
			else
			{
				ShowNextButtonWithoutFade();
			}
		}

		if (isPackClear)
		{
			Debug.Log("package close");
			StartCoroutine(coCloseClearPopup(CLEAR.PACK));
		}
		else
		{
			Debug.Log("level close");
			BMSoundHelper.Play("common_click");
			Scene.ClosePopup("ClearPopup", CLEAR.LEVEL);
		}
	}
}
