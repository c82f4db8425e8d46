/*
 * Scales a tk2d UI button's target transform on its down, up and click events using HOTween, and
 * after the click animation ends it can send a named message. Awake finds the UI item and target
 * transform and records their base scale. OnEnable and OnDisable attach and detach the three
 * handlers. Each handler either sets the scale at once when tweenDuration is zero or less, or
 * completes any running animation and starts a new one. The internalTweenInProgress flag is set
 * when an animation starts and cleared by the complete callbacks.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class ButtonAnimation : tk2dUIBaseItemControl
{
	public Transform parent;
	
	/// <summary>
	/// When this is null or empty, a click still plays its animation but sends no message.
	/// </summary>
	public string SendMessageOnClickMethodName = string.Empty;
	public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
	public Vector3 onUpScale = new Vector3(1.1f, 1.1f, 1.1f);
	/// <summary>
	/// This is the full length of the down tween. The click and release sequences split it into
	/// halves, so 0.1 gives 0.05 up to onUpScale and 0.05 back to the base scale.
	/// </summary>
	public float tweenDuration = 0.1f;
	
	Vector3 originalScale;
	Sequence sq = null;
	bool internalTweenInProgress = false;


	void Awake()
	{
		if (!uiItem)
		{
			uiItem = gameObject.GetComponent<tk2dUIItem>();
		}
		
		if (parent == null)
		{
			parent =  gameObject.GetComponent<Transform>();
		}
		// The base scale is that of parent, which the tweens drive and which defaults to this
		// same transform.
		originalScale = parent.localScale;
	}
	
	
	void OnEnable()
	{
		if (uiItem)
		{
			uiItem.OnDown += OnButtonDown;
			uiItem.OnUp += OnButtonRelease;
			uiItem.OnClick += OnButtonClick;
		}
		// Resetting the flag and scale here keeps a disable during a tween from leaving the button
		// mis-scaled or the flag set on the next enable.
		internalTweenInProgress = false;
		parent.localScale = originalScale;
	}
	
	
	void OnDisable()
	{
		if (uiItem)
		{
			uiItem.OnDown -= OnButtonDown;
			uiItem.OnUp -= OnButtonRelease;
			uiItem.OnClick -= OnButtonClick;
		}
	}
	
	
	void OnButtonDown()
	{
		if (tweenDuration <= 0)
		{
			parent.localScale = onDownScale;
			return;
		}
		
		if (!internalTweenInProgress)
		{
			TweenOnButtonDown();
		}
		else
		{
			// This finishes every tween whose id is this object's name, so the new tween starts
			// from a settled scale.
			HOTween.Complete(gameObject.name);
			TweenOnButtonDown();
		}
	}
	
	
	void OnButtonClick()
	{
		// At once, a click ends where the tweened one does: back at the original scale.
		if (tweenDuration <= 0)
		{
			parent.localScale = originalScale;
			return;
		}
		
		if (!internalTweenInProgress)
		{
			TweenOnButtonClick();
		}
		else
		{
			HOTween.Complete(gameObject.name);
			TweenOnButtonClick();
		}	
	}
	
	
	void OnButtonRelease()
	{
		if (tweenDuration <= 0)
		{
			parent.localScale = originalScale;
			return;
		}
		
		if (!internalTweenInProgress)
		{
			TweenOnButtonRelease();
		}
		else
		{
			HOTween.Complete(gameObject.name);
			TweenOnButtonRelease();
		}		
	}
	
	
	void TweenOnButtonDown()
	{
		internalTweenInProgress = true;
		HOTween.To(parent, tweenDuration, new TweenParms().Prop("localScale", onDownScale).Id(gameObject.name).Ease(EaseType.Linear).OnComplete(OnButtonDownComplete));
	}
	
	
	void TweenOnButtonClick()
	{
		internalTweenInProgress = true;
		sq = new Sequence(new SequenceParms().OnComplete(OnButtonClickComplete).Id(gameObject.name));
		sq.Append(HOTween.To(parent, tweenDuration * 0.5f, new TweenParms().Prop("localScale", onUpScale).Id(gameObject.name).Ease(EaseType.Linear)));
		sq.Append(HOTween.To(parent, tweenDuration * 0.5f, new TweenParms().Prop("localScale", originalScale).Id(gameObject.name).Ease(EaseType.Linear)));
		
		sq.Play();
	}
	
	
	void TweenOnButtonRelease()
	{
		internalTweenInProgress = true;
		sq = new Sequence(new SequenceParms().OnComplete(OnButtonReleaseComplete).Id(gameObject.name));
		sq.Append(HOTween.To(parent, tweenDuration * 0.5f, new TweenParms().Prop("localScale", onUpScale).Id(gameObject.name).Ease(EaseType.Linear)));
		sq.Append(HOTween.To(parent, tweenDuration * 0.5f, new TweenParms().Prop("localScale", originalScale).Id(gameObject.name).Ease(EaseType.Linear)));
		
		sq.Play();
	}
	

	void OnButtonDownComplete()
	{
		internalTweenInProgress = false;
	}
	
	
	void OnButtonClickComplete()
	{
		internalTweenInProgress = false;
		if (string.IsNullOrEmpty(SendMessageOnClickMethodName))
		{
			return;
		}
		
		StartCoroutine(coDelayMessage());
	}
	
	
	IEnumerator coDelayMessage()
	{
		// The flag was just cleared, so this loop waits, polling every 0.1 seconds, only if
		// another tween has started since. Another 0.15 seconds pass before the message is sent.
		while (internalTweenInProgress)
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.15f);
		DoSendMessage(SendMessageOnClickMethodName, uiItem);
	}
	
	
	void OnButtonReleaseComplete()
	{
		internalTweenInProgress = false; 
	}
}
