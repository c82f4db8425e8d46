/*
 * Floating score label taken from a pool. ShowPoint resets the text to this object's scale and a
 * gold colour, writes "+N", and plays one sequence that pops the scale, drifts up, tilts and
 * fades.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;

public class RollPoint : MonoBehaviour {
    public tk2dTextMesh txtPoint;
    Sequence seq;

    Vector3 pointSize;

    void Init() {
        pointSize = transform.localScale;
        txtPoint.transform.localScale = pointSize;
        txtPoint.transform.localRotation = Quaternion.identity;

        txtPoint.color = new Color(0.8745098f, 0.7411765f, 0.4392157f, 1.0f);
    }

    public void ShowPoint(int _point) {
        Init();
        txtPoint.text = string.Format("+{0}", _point);

        Color color = txtPoint.color;
        Vector3 pt = txtPoint.transform.localPosition;
        seq = new Sequence(new SequenceParms().OnComplete(delegate
        {
        }));

        // Targets: 1.5 units higher, fully transparent in the same colour, and a random tilt
        // within 40 degrees either way.
        pt.y += 1.5f;
        color.a = 0;
        float rz = Random.Range(-40.0f, 40.0f);

        // Timeline: the scale goes to 120% and back over 0.5 s each. From 0.2 s, the rise runs for
        // 2 s and the tilt for 1 s. From 0.5 s, the fade runs for 1.5 s, so everything ends at 2.2
        // s.
        TweenParms parms = new TweenParms().Prop("localScale", pointSize * 1.2f);
        seq.Append(HOTween.To(txtPoint.transform, 0.5f, parms));

        parms = new TweenParms().Prop("localScale", pointSize);
        seq.Append(HOTween.To(txtPoint.transform, 0.5f, parms));

        parms = new TweenParms().Prop("localPosition", pt).Ease(EaseType.EaseOutSine);
        seq.Insert(0.2f, HOTween.To(txtPoint.transform, 2f, parms));

        TweenParms rotationParms = new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, rz), EaseType.EaseOutSine, false).Beyond360());
        seq.Insert(0.2f, HOTween.To(txtPoint.transform, 1f, rotationParms));

        seq.Insert(0.5f, HOTween.To(txtPoint, 1.5f, new TweenParms().Prop("color", color)));

        seq.Play();
    }

    public void PlayPoint() {
        seq.Play();
    }
}
