/*
 * Drives the hint hand, made of a finger, a caption image and a line. Init picks tap or slide mode
 * from GameData.IsWayToTab and resets the line and caption. MoveHand plays one tap pulse or one
 * slide. HintAnimation starts a looping coroutine kept in coHint, and StopHint stops it. A slide
 * moves parent from start to end while the line grows, turned for each direction by mirroring or
 * rotating both this transform and parent.
 */
using UnityEngine;
using System.Collections;
using SUI;
using PriveLio;
using Holoville.HOTween;


public class Hand : MonoBehaviour {
	
	public GameObject parent;
	public GameObject finger;
	public GameObject textImage;
	public GameObject line;

	public Transform start;
	public Transform end;

	private tk2dSprite spr;
	private IEnumerator coHint;
	/// <summary>
	/// spr must be set before Init runs, because Init calls spr.SetSprite.
	/// </summary>
	void Awake() {
		spr = textImage.transform.GetComponent<tk2dSprite>();
		Init();
		ShowText(false);
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		// The line starts at x scale 0 so that a slide can grow it to full length, and FadeOut(0f)
		// hides it at once.
		line.transform.localScale = new Vector3(0,1,1);
		textImage.transform.localPosition = new Vector3(2f,0.6f,0f);
		line.FadeOut(0f,false);
		
		if(GameData.IsWayToTab())
		{
			//tap
			spr.SetSprite("tap");
			// Tap mode has no line, and the finger sits at the hand's centre.
			line.SetActive(false);
			finger.transform.localPosition = Vector3.zero;
		}
		else{
			//slide
			spr.SetSprite("slide");
			finger.transform.localPosition = new Vector3(0.37f,-0.9f,0f);
		}
	}

	public void SetPosition( Vector3 _pos)
	{
		transform.localPosition = _pos;
	}

	public void FadeIn(float time)
	{	
		finger.FadeIn(time,1f);

		// The caption fades only while it is active, so a hidden caption stays hidden.
		if(textImage.activeSelf)
		{
			textImage.FadeIn(time,1f);
		}
		
	}

	public void FadeOut(float time)
	{
		finger.FadeOut(time,false);

		if(textImage.activeSelf)
		{
			textImage.FadeOut(time,false);
		}
	}

	public void SetActive(bool isOn)
	{
		finger.SetActive(isOn);
		textImage.SetActive(isOn);
		line.SetActive(isOn);
	}

	public void ShowText(bool isShow)
	{
		// Init puts the caption back at x 2, so TextToLeft takes effect only when it is called
		// after ShowText.
		Init();

		if(isShow)
		{
			textImage.SetActive(true);
		}
		else{
			textImage.SetActive(false);
		}
	}

	public void TextToLeft()
	{
		textImage.transform.localPosition = new Vector3(-2f,0.6f,0f);
	}

	/// <summary>
	/// 손가락 움직임
	/// </summary>
	public void MoveHand( FLIPDIRECTION dir = FLIPDIRECTION.NONE)
	{
		if(GameData.IsWayToTab())
		{
			TabbingHand();
		}
		else{
			StartCoroutine(coSlidingHand(dir));
		}
	}
	/// <summary>
	/// 힌트 시작시 애니메이션
	/// 탭핑 움직임
	/// </summary>
	public void HintAnimation(Vector3 _handPos)
	{
		// The caption is hidden and the finger shown at once, with no fade.
		ShowText(false);
		FadeIn(0f);
		// Keeping the coroutine lets StopHint stop this particular loop.
		coHint = coTabbingHint(_handPos);
		StartCoroutine(coHint);
	}
	/// <summary>
	/// Hints the animation.
	/// </summary>
	/// <param name="_dir">_dir.</param>
	public void HintAnimation(FLIPDIRECTION _dir)
	{
		ShowText(false);
		FadeIn(0f);
		coHint = coSlidingHint(_dir);
		StartCoroutine(coHint);
	}

	/// <summary>
	/// Stops the hint.
	/// </summary>
	public void StopHint()
	{
		StopCoroutine(coHint);
	}

	/// <summary>
	/// Taps the ping.
	/// Foating Click
	/// </summary>
	private void TabbingHand()
	{
		Holoville.HOTween.Sequence tp = new Holoville.HOTween.Sequence();

		// One tap pulse takes 0.6 s: the finger shrinks to 0.8 and then returns to 1.
		tp.Append( HOTween.To( finger.transform, 0.3f , new TweenParms().Prop( "localScale" , Vector3.one * 0.8f )));
		tp.Append( HOTween.To( finger.transform, 0.3f , new TweenParms().Prop( "localScale" , Vector3.one )));

		tp.Play();
	}

	private void InitPos()
	{
		parent.transform.localPosition = start.localPosition;
		line.transform.localScale = new Vector3(0,1,1);
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		parent.transform.localEulerAngles = Vector3.zero;
		parent.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Slidings the hand.
	/// </summary>
	private IEnumerator coSlidingHand(FLIPDIRECTION _dir)
	{
		// Resets position, rotation, scale and line length left over from the previous slide, so
		// the direction set below starts from a clean state.
		InitPos();
		FadeIn(0.5f);
		line.FadeIn(0.5f,1f);

		switch(_dir)
		{
		case FLIPDIRECTION.RIGHT:
			break;
		case FLIPDIRECTION.LEFT:
			transform.localScale = new Vector3(-1,1,1);
			parent.transform.localScale = new Vector3(-1,1,1);
			break;
		case FLIPDIRECTION.UP:
			transform.localEulerAngles = new Vector3(0,0,90f);
			parent.transform.localEulerAngles = new Vector3(0,0,270f);
			break;
		case FLIPDIRECTION.DOWN:
			transform.localEulerAngles = new Vector3(0,0,270f);
			parent.transform.localEulerAngles = new Vector3(0,0,90f);
			break;
		}
		
		// Waits for the 0.5 s fade-in before the finger starts to move.
		yield return new WaitForSeconds(0.5f);

		// After the 1 s move ends, the hand and the line fade out together over 0.5 s.
		Sequence seq = new Sequence(new SequenceParms().OnComplete(()=>{
				FadeOut(0.5f);
				line.FadeOut(0.5f,false);
		}));
		
		seq.Append( HOTween.To( parent.transform, 1f , new TweenParms().Prop( "localPosition" , end.localPosition )));
		// Inserting at time 0 grows the line together with the finger's move, so the line trails
		// the finger.
		seq.Insert(0,HOTween.To( line.transform, 1f , new TweenParms().Prop( "localScale" , new Vector3(1,1,1) )));

		seq.Play();
	}

	/// <summary>
	/// Tabbings the hint.
	/// </summary>
	/// <returns>The hint.</returns>
	/// <param name="_handPos">_hand position.</param>
	private IEnumerator coTabbingHint(Vector3 _handPos)
	{
		transform.localPosition = _handPos;

		// The hand is 1.5 tiles wide, capped at 1. A tileSize of 0.5 gives 0.75; 0.8 would give
		// 1.2, which is capped to 1.
		Vector3 handSize = Vector3.one * GameManager.BM.tileSize * 1.5f;
		if(handSize.x >= 1f)
		{
			handSize = new Vector3(1f,1f,1f);
		}

		transform.localScale = handSize;

		// Loops until StopHint: one 1.4 s cycle at a time, each in its own sequence.
		while(true)
		{
			Sequence seq = new Sequence();
			TweenParms tp = new TweenParms().Prop( "localScale" , handSize * 1.2f);
			seq.Append( HOTween.To( transform , 0.4f, tp));
			
			tp = new TweenParms().Prop( "localScale" , handSize * 0.8f);
			seq.Append( HOTween.To( transform , 0.3f, tp));
			
			tp = new TweenParms().Prop( "localScale" , handSize * 1.1f);
			seq.Append( HOTween.To( transform , 0.3f, tp));
			
			tp = new TweenParms().Prop( "localScale" , handSize);
			seq.Append( HOTween.To( transform , 0.4f, tp));

			seq.Play();

			yield return new WaitForSeconds(1.4f);
		}

	}

	private IEnumerator coSlidingHint(FLIPDIRECTION _dir)
	{
		Vector3 handSize = Vector3.one * GameManager.BM.tileSize * 1.5f;
		if(handSize.x >= 1f)
		{
			handSize = new Vector3(1f,1f,1f);
		}
		
		transform.localScale = handSize;

		while(true)
		{
			// Each cycle returns after about 0.5 s, so the full gap between slides is about 2 s. It
			// runs inside this coroutine, so StopHint stops it too.
			yield return coSlidingHand(_dir);
			yield return new WaitForSeconds(1.5f);	
		}
	}

}
