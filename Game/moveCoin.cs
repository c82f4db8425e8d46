/*
 * Flies this object from a start point to an end point: it waits 0.2 s at the start at z -27, then
 * tweens to the end at z -30 over 0.7 s, easing out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class moveCoin : MonoBehaviour 
{
    public void Move(Vector3 start, Vector3 end)
    {
        StartCoroutine(MoveCoin(start, end));
    }

    IEnumerator MoveCoin(Vector3 startPos, Vector3 endPos)
    {
        startPos.z = -27f;
        transform.position = startPos;
       
        yield return new WaitForSeconds(0.2f);

        endPos.z = -30f;
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", endPos).Ease(Holoville.HOTween.EaseType.EaseOutSine));
    }
}
