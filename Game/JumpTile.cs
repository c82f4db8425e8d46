/*
 * Jump tile: SetCustomData points the arrow on the back image, SetHover dims both sprites to 60%
 * alpha when used, and SetImage pulses the tile before dimming it.
 */
using UnityEngine;
using Holoville.HOTween;

public class JumpTile : ITile
{
    public JumpTile() { }

    protected override void SetCustomData(int jump, int warp)
    {
        SetTileType(TILETYPE.JUMP);

        // Rotation and flip are cleared first so a reused tile does not keep an earlier direction.
        // Right is the unrotated arrow, left is mirrored, and up and down are turned plus and
        // minus 90 degrees.
        backImage.transform.rotation = Quaternion.identity;
        backImage.FlipX = false;
        if (jump == (int)JUMPTYPE.RIGHT)
        {
            backImage.FlipX = false;
        }
        else if (jump == (int)JUMPTYPE.LEFT)
        {
            backImage.FlipX = true;
        }
        else if (jump == (int)JUMPTYPE.UP)
        {
            backImage.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        }
        else if (jump == (int)JUMPTYPE.DOWN)
        {
            backImage.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        }
    }

    /// <summary>
    /// The number is ignored; only the used flag chooses between full and 60% alpha.
    /// </summary>
    protected override void SetHover(int number, bool _isUsed = false)
    {
        if (_isUsed)
        {
            frontImage.color = new Color(1f, 1f, 1f, 0.6f);
            backImage.color = new Color(1f, 1f, 1f, 0.6f);
        }
        else
        {
            frontImage.color = new Color(1f, 1f, 1f, 1f);
            backImage.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    public override void SetImage()
    {
        Sequence seq = new Sequence(new SequenceParms().OnComplete(delegate
        {
            SetHover(0, true);
        }));

        seq.Append(HOTween.To(rot.transform, 0.15f, new TweenParms().Prop("localScale", myScale * 1.3f).Ease(EaseType.Linear)));
        seq.Append(HOTween.To(rot.transform, 0.15f, new TweenParms().Prop("localScale", myScale).Ease(EaseType.Linear)));
        seq.Play();
    }
}
