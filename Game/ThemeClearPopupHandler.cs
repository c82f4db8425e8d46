/*
 * Plays the theme-clear reward animation for the theme index passed as the parameter, after
 * marking that theme as cleared in PlayerPrefs. Init hides every element and sets the new ball's
 * sprite, shadow and name from the theme. Three chained coroutines then run in order: a black ball
 * fades in and bounces, the new ball drops in with particles, and the text lines and ball name
 * fade in before the popup closes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using Holoville.HOTween;


public class ThemeClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{


	[SerializeField] private Camera cam;

	[SerializeField] private GameObject curtain;

	public tk2dSprite blackBall;
	public tk2dSprite newBall;	
	public GameObject text1;
	public GameObject text2;
	public GameObject text3;
	public tk2dTextMesh ballName;
	public GameObject paperPtc;
	public GameObject shinePtc;
	
	Sequence seq;
	int themeIndex;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup (object param)
	{

		// The parameter must be a boxed int; any other type throws on this cast.
		themeIndex = (int)param;

		// Example: index 3 writes the key THEME_CLEAR3 with the value 1.
		PlayerPrefs.SetInt("THEME_CLEAR"+themeIndex,1);
		PlayerPrefs.Save();

		Init();
		
		StartCoroutine( ShowBlackBall() );
	}

	public void OnLeavePopup()
	{
	}

	void Init() {
		blackBall.color = new Color( 1f , 1f , 1f ,0f );
		blackBall.gameObject.transform.localPosition = new Vector3 ( 0f , 1.5f , -8f );

		newBall.gameObject.SetActive( false );

		paperPtc.SetActive( false );
		shinePtc.SetActive( false );

		// The new ball needs a child named shadow with a tk2dSprite; otherwise Find returns null
		// and this line throws.
		tk2dSprite shadow = newBall.gameObject.transform.Find("shadow").gameObject.GetComponent<tk2dSprite>();
		shadow.SetSprite( GameData.GetThemeBallShadowType( themeIndex ) );
		newBall.SetSprite( GameData.GetThemeBallType( themeIndex ) );
		ballName.text = string.Format(  SetBallName( themeIndex ) );

		text1.SetActive( false );
		text2.SetActive( false );
		text3.SetActive ( false );

		ballName.gameObject.SetActive( false );

	}

	string SetBallName( int index ) {
		string ballString = string.Empty;
		string returnString = string.Empty;

		ballString = DataContainer<Data.Root>.Data.themes[ index ].ball;
		// Capitalizes the first letter, lowercases the rest and appends " Ball", so "FIRE" becomes
		// "Fire Ball". Substring(0, 1) throws on an empty name.
		returnString = ballString.Substring( 0 , 1 ).ToUpper() + ballString.Substring( 1 , (ballString.Length-1) ).ToLower() + " Ball";

		return returnString;
	}

	IEnumerator ShowBlackBall() {

		blackBall.gameObject.transform.localPosition = new Vector3 ( 0f , 0.7f , -5f );

		yield return new WaitForSeconds( 0.3f );
		
		blackBall.gameObject.FadeIn( 0.3f, 1f );
		
		// Each bounce step tweens position and scale together over 0.4 seconds and waits that
		// long, so the steps don't overlap. The ball squashes to 0.8 height at the low point, y
		// -0.3, and recovers at the top.
		float delay = 0.4f;
		
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , -0.3f , -5f ) ) );
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localScale" , new Vector3( 1 , 0.8f , 1 ) ) );
		
		yield return new WaitForSeconds( delay );
		
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , 0.7f , -5f ) ) );
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localScale" , new Vector3( 1 , 1f , 1 ) ) );
		
		yield return new WaitForSeconds( delay );
		
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , -0.3f , -5f ) ) );
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localScale" , new Vector3( 1 , 0.8f , 1 ) ) );
		
		yield return new WaitForSeconds( delay );
		
		// Later peaks drop to 0.5 instead of 0.7, so the bounces get lower.
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , 0.5f , -5f ) ) );
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localScale" , new Vector3( 1 , 1f , 1 ) ) );
		
		yield return new WaitForSeconds( delay );
		
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , -0.3f , -5f ) ) );
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localScale" , new Vector3( 1 , 0.8f , 1 ) ) );
		
		yield return new WaitForSeconds( delay );
		
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , 0.5f , -5f ) ) );
		HOTween.To( blackBall.transform , delay , new TweenParms().Prop( "localScale" , new Vector3( 1 , 1f , 1 ) ) );
		
		// The last tween pair is not waited on: the black ball is hidden at once and the new-ball
		// step starts.
		StartCoroutine( ShowNewBall () );
		blackBall.gameObject.SetActive( false );
	}

	IEnumerator ShowNewBall() {

		BMSoundHelper.Play("event_getBall");
		
		newBall.gameObject.SetActive( true );
		// The two tweens run back to back, up to y 1.5 and then down to y 0, taking 0.4 seconds in
		// total.
		Sequence seq = new Sequence();
		
		seq.Append (HOTween.To( newBall.transform , 0.2f , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , 1.5f , -6f ) ) ) );
		seq.Append (HOTween.To( newBall.transform , 0.2f , new TweenParms().Prop( "localPosition" , new Vector3 ( 0f , 0f , -6f ) ) ) );
		
		seq.Play();

		BMSoundHelper.Play("clear_star");
		
		paperPtc.SetActive( true );
		shinePtc.SetActive( true );	
		
		yield return new WaitForSeconds( 0.6f );		
		
		StartCoroutine( ShowText () );
	}

	IEnumerator ShowText() {

		// Text lines appear 0.3 seconds apart, and the popup closes 2.5 seconds after the last
		// lines start fading.
		yield return new WaitForSeconds( 0.3f );

		text1.SetActive( true );
		text1.FadeIn( 1f , 1f );

		yield return new WaitForSeconds( 0.3f );
		text2.SetActive( true );
		text2.FadeIn( 1f , 1f );

		yield return new WaitForSeconds( 0.3f );
		text3.SetActive ( true );
		ballName.gameObject.SetActive( true );
		text3.FadeIn( 1f , 1f );
		ballName.gameObject.FadeIn( 1f , 1f );

		yield return new WaitForSeconds( 2.5f );

		Scene.ClosePopup("ThemeClearPopup");

	}

}
