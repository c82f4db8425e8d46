/*
 * Drives an interactive tutorial overlay. Condition entries decide which tutorial may run for a
 * stage, and one-shot entries are recorded in PlayerPrefs. Activate starts the coroutine whose
 * name matches the chosen id. Each step is a Phase: PhaseEnter turns it into masks, dashed
 * outlines, a caption and a pulsing hand around its focus objects, ProcessPhase waits until the
 * phase is marked done, and PhaseExit destroys those objects. OnClickTarget, wired to the last
 * mask of a phase, marks the phase done and may pass the click on to the real target.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using JsonFx.Json;

public class TutorialInteractive : MonoBehaviour {

    /// <summary>
    /// Pairs an id with a stage predicate; the id is also the PlayerPrefs key that marks a one-shot
    /// condition as done.
    /// </summary>
    public class Condition {
        public string id;
        public Func<int ,bool> func;
        public bool once;

        public Condition( string _id, Func<int ,bool> _func, bool _once ) { id = _id; func = _func; once = _once; }
        
        /// <summary>
        /// Returns false without calling func when the condition is one-shot and its key exists in
        /// PlayerPrefs, whatever value is stored; otherwise returns func's answer for the stage.
        /// </summary>
        public bool Check( int stage ) {
            Debug.Log("has key : " + PlayerPrefs.HasKey(id) + " , id : " + id);
			if(once && PlayerPrefs.HasKey(id))
				return false;

			return func(stage);
		}

		/// <summary>
		/// Writes the key that makes Check skip a one-shot condition from then on; conditions with
		/// once false are unaffected.
		/// </summary>
		public void Done() {
			PlayerPrefs.SetInt(id, 1);
		}
    }

    /// <summary>
    /// State of one tutorial step: focusObj and pivot come from MakePhase, masks and bounds are
    /// created in PhaseEnter and released in PhaseExit, and done is set by OnClickTarget so
    /// ProcessPhase can move on.
    /// </summary>
    private class Phase {
		public int[] blks;
		public int[] movableBlks;
		public List<GameObject> focusObj;
		public List<tk2dUIMask> masks;
		public List<DashBound> bounds;
		public int pivot;
		public bool touchOnTarget;
		public string text;
		public Vector3 textOffset;
		public bool done;
        public Action onEnter;
        public int dir;
	}

	public GameObject curtain;
	public GameObject maskPrefab;
	public GameObject boundPrefab;
    public tk2dTextMesh description;
    public GameObject hand;

	private Phase current;
    private List<Condition> conditions;
    private Condition currentCond;


    /// <summary>
    /// Polled by WaitForStable; while it is false, phase transitions and TutorialEnter wait frame
    /// by frame.
    /// </summary>
    private bool isStable = true;

	void Awake() {

	}

	void MakeConditions() {
        Debugger.Assert( conditions == null );

        conditions = new List<Condition>();
	}

	/// <summary>
	/// Builds the condition list on first call, then returns the id of the first condition in list
	/// order whose Check passes, or null when none does.
	/// </summary>
	public string GetAvailable(int stage) {
		if(conditions == null)
		{
			MakeConditions();
		}
        Debug.Log("stage : " + stage);

        foreach ( var c in conditions )
            if ( c.Check(stage) ) return c.id;

        return null;
    }

    /// <summary>
    /// Marks the condition done before starting it, so a one-shot tutorial stays recorded even if
    /// it is interrupted. The object is activated first because Unity cannot start coroutines on an
    /// inactive object, and the id is used as the coroutine method name. An unknown id does
    /// nothing.
    /// </summary>
    public void Activate( string condId ) {
        foreach ( var cond in conditions ) {
            if ( cond.id == condId ) {
                currentCond = cond;
                cond.Done();

                gameObject.SetActive(true);
                this.StartCoroutine(cond.id);
                return;
            }
        }
    }

    public void Deactivate( bool immediate ) {
        // Does nothing when no phase has been entered; a phase that ProcessPhase already exited is
        // not exited again.
        if ( current == null ) return;
        // 최대한 빠른 시간 내에 종료시킬 수 있도록 한다.

        if ( current.masks != null ) PhaseExit(current);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns null while the object is inactive, so deactivation hides the id without clearing
    /// currentCond.
    /// </summary>
    public string GetActiveTutorialId() {

        if(!gameObject.activeSelf)
        {
            return null;
        }
        if(currentCond == null)
        {
            return null;
        }
        return currentCond.id;
    }

    /// <summary>
    /// The mask is the bound shrunk by 0.02 on each axis; for example, a 1 x 1 bound gives a 0.98 x
    /// 0.98 mask.
    /// </summary>
    private tk2dUIMask MakeMaskFor( Bounds bound, bool touch, bool isblks ) {
        var go = Instantiate(maskPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        go.transform.parent = transform;

		var mask = go.GetComponent<tk2dUIMask>();
        var size = new Vector2(bound.size.x, bound.size.y);
        mask.size = size - new Vector2(0.02f, 0.02f);
		mask.depth = 2f; // Ground layer 와 Blks layer 사이에 있어야 함.
		mask.Build();

        var coll = go.GetComponent<BoxCollider>();
        // Only a touch mask gets a clickable item and an enabled collider sized to the mask, which
        // routes clicks to OnClickTarget; other masks keep their collider disabled.
        if ( touch ) {
			var item = go.AddComponent<tk2dUIItem>();
            item.isHoverEnabled = false; 
            item.sendMessageTarget = gameObject;
            item.OnClickUIItem += OnClickTarget;

			coll.enabled = true;
			coll.size = new Vector3( size.x, size.y, 1f );
		} else {
        	coll.enabled = false;
        }

        go.transform.position = bound.center;
        if ( isblks ) {
			go.transform.SetLocalPositionZ( 14f ); // 게임이랑 따로 놀기 때문에 실제 게임에 배치된 블록보다 조금 앞에 놓아준다.
		} else {
			go.transform.SetLocalPositionZ( 1.2f ); // Blocks layer 보다 조금 앞에서 게임과 함께 움직인다.
		}
		return mask;
    }

    /// <summary>
    /// Copies focus into a new list, so later changes to the caller's array do not reach the phase;
    /// blks, onEnter and dir are left for the caller to set.
    /// </summary>
    private Phase MakePhase( GameObject[] focus, int pivot, bool targeted, string txt, Vector3 txtOffset ) {
		Debugger.Assert( focus != null, "TutorialInteractive.MakePhase focus is null" );

		var phase = new Phase();
        phase.touchOnTarget = targeted;
        phase.focusObj = focus == null ? null : new List<GameObject>(focus);
		phase.pivot = pivot;
        phase.text = txt;
        phase.textOffset = txtOffset;
        return phase;
    }

	private void PhaseEnter(Phase p) {
		Debugger.Assert( p != null, "TutorialInteractive.PhaseEnter p is null" );

		// Phases with blks place their masks at local z 14, and the others at 1.2 (see
		// MakeMaskFor).
		var isblks = p.blks != null;

        current = p;
        description.text = p.text;
		description.transform.localPosition = p.textOffset;
		p.masks = new List<tk2dUIMask>();
		p.bounds = new List<DashBound>();
        // The render bound grows by 0.1 per axis for the outline and by another 0.1 for the mask:
        // a 1.0 wide object gives a 1.1 outline and a 1.2 bound, which MakeMaskFor trims to 1.18.
        for (int i = 0; i < p.focusObj.Count; i++) {
			var obj = Instantiate(boundPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			var bound = Scene.GetRenderBound(p.focusObj[i]);
			var dashBnd = obj.GetComponent<DashBound>();
			dashBnd.transform.localPosition = Vector3.zero;
			dashBnd.transform.SetLocalPositionZ( -30 );
			bound.Encapsulate( Scene.GetRenderBound(p.focusObj[i]));
			bound.Expand(new Vector3(0.1f,0.1f,0.1f));
			dashBnd.SetRect( new Rect(bound.min.x, bound.min.y, bound.size.x, bound.size.y) );
			bound.Expand(new Vector3(0.1f,0.1f,0.1f));
			// Only the last focus object's mask can receive the touch.
			if (i < p.focusObj.Count - 1) {
				p.masks.Add( MakeMaskFor(bound, false, isblks) );
			} else {
				p.masks.Add( MakeMaskFor(bound, p.touchOnTarget, isblks) );
			}
			p.bounds.Add( dashBnd );

			//오브젝트를 보여준다.
			obj.FadeIn(0.3f, 1f);
			dashBnd.AnimateTex();
			dashBnd.transform.parent = transform;
			dashBnd.transform.localPosition = new Vector3(0, 0, -2.0f);
		}
		// pivot must index a created mask; the hand sits 1.5 right of and 1.5 below that mask.
		var pos = p.masks[p.pivot].transform.position;
		hand.transform.position = new Vector3(pos.x+1.5f, pos.y-1.5f, pos.z);
		hand.transform.SetLocalPositionZ(-3f);
		hand.FadeIn(0.3f, 1f);
		// Loops(-1) with Yoyo pulses the hand between scale 1.2 and 0.9 until PhaseExit.
		Holoville.HOTween.Sequence handAni = new Holoville.HOTween.Sequence( new Holoville.HOTween.SequenceParms().Loops(-1,Holoville.HOTween.LoopType.Yoyo));
		handAni.Append( HOTween.To( hand.transform, 0.7f, new TweenParms().Prop("localScale", Vector3.one*1.2f)));
		handAni.Append( HOTween.To( hand.transform, 0.7f, new TweenParms().Prop("localScale", Vector3.one*0.9f)));
		handAni.Play();

		if ( p.onEnter != null ) p.onEnter(); // 실제 설명이 아직 보이는 상태이므로, 필요에 따라 Shake 같은 것으로 가리키도록 한다.
    }
	
    /// <summary>
    /// Destroys the masks and outlines that PhaseEnter created; setting masks to null marks the
    /// phase as exited.
    /// </summary>
    private void PhaseExit(Phase p) {
		Debugger.Assert( p != null, "TutorialInteractive.PhaseExit p is null" );

		foreach( var mask in p.masks ) {
			Destroy( mask.gameObject );
		}
		foreach( var bound in p.bounds ) {
			Destroy( bound.gameObject );
		}
		p.masks = null;
		p.focusObj = null;
		// Ends the phase's endless hand pulse, so the next phase starts a single one.
		HOTween.Kill(hand.transform);
    }

    /// <summary>
    /// Enters the phase, checks done once per frame, exits, then waits 0.3 s and until stable
    /// before the caller's next step.
    /// </summary>
    private IEnumerator ProcessPhase(Phase p) {
		Debugger.Assert( p != null, "TutorialInteractive.ProcessPhase p is null" );

		PhaseEnter(p);
        while(!current.done)
        {
            yield return null;
        }

		PhaseExit(p);
        //게임과 UI객체가 동시에 움직이는 문제가 있음 안움직일때가 될때까지 기다려줌
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(WaitForStable());
	}


    /// <summary>
    /// Stops any tween on the caption and moves it to local x -20.
    /// </summary>
    public void DisableMessage()
    {
        Debug.Log("DisableMessage");
        HOTween.Kill(description.transform);
        description.transform.localPosition = new Vector3(-20f, -1.74f, -3f);
    }

    /// <summary>
    /// Starts the curtain fade, yields one frame, then waits until stable.
    /// </summary>
    IEnumerator TutorialEnter() {
        curtain.FadeIn(0.3f, 0.67f);
        yield return null;
        yield return StartCoroutine(WaitForStable());
    }

    /// <summary>
    /// Waits for the 0.3 s hand fade before deactivating, because Unity stops this object's
    /// coroutines once it is inactive.
    /// </summary>
    IEnumerator TutorialExit() {
        curtain.FadeOut(0.5f);
        hand.FadeOut(0.3f);
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }

    IEnumerator WaitForStable() {
        while(!isStable)
            yield return null;
    }

	/// <summary>
	/// A non-touch phase finishes on any click. A touch phase first passes the click to the
	/// tk2dUIItem on the pivot focus object, if it has one, so the real button reacts as if tapped.
	/// </summary>
	private void OnClickTarget(tk2dUIItem _item) {
		if ( current == null ) return;
		if ( !current.touchOnTarget ) {
			current.done = true;
			return;
		}
		var target = current.focusObj[current.pivot].GetComponent<tk2dUIItem>();
		if ( target != null ) {
			target.SimulateClick();
		}
		current.done = true;
	}
}
