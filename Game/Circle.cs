/*
 * Shows a pulsing marker at a given local position. SetPosition places the circle sprite at z -5,
 * activates the object and starts coCircle, which queues tweens that grow the circle from scale 1
 * to 1.5 while its alpha fades from 1 to 0 over 1.3 s. OffCircle hides the object and stops that
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class Circle : MonoBehaviour {

    public GameObject circle;

    IEnumerator coCircleMove;

	public void SetPosition(Vector3 _pos)
    {
        _pos.z = -5f;
        circle.transform.localPosition = _pos;
        this.gameObject.SetActive(true);

        coCircleMove = coCircle();
        StartCoroutine(coCircleMove);
    }

    public void OffCircle()
    {
        this.gameObject.SetActive(false);
        StopCoroutine(coCircleMove);
    }

    IEnumerator coCircle()
    {
        Sequence seq = new Sequence();

        tk2dSprite sprCircle = circle.GetComponent<tk2dSprite>();

        bool isAni = true;
        while(isAni)
        {
            seq.Append(HOTween.To(circle.transform, 0f, new TweenParms().Prop("localScale", Vector3.one)));
            HOTween.To(sprCircle, 0f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)));

            TweenParms tp = new TweenParms().Prop("localScale", Vector3.one * 1.5f);
            seq.Append(HOTween.To(circle.transform, 1.3f, tp));
            // Inserting at time 0 runs the fade alongside the scale-up rather than after it.
            seq.Insert(0f, HOTween.To(sprCircle, 1.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))));

            seq.Play();

            yield return null;
        }

    }

}
