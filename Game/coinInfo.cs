/*
 * Shows the player's coin count and animates coin rewards. MoveCoin takes a pooled coin sprite and
 * flies it from a start point to the coin icon. ArriveCoin later returns the coin to the pool,
 * bounces the icon and plays the particle effect, and only then adds the reward to the wallet and
 * saves. UpdateCoin refreshes the label from the wallet; Start, SetDepth and each arrival call it.
 */
using UnityEngine;
using System.Collections;

public class coinInfo : MonoBehaviour 
{
    public GameObject uiCoin;
    public tk2dSprite coinImg;
    public tk2dTextMesh currentCoin;
    public ParticleSystem particle;
    int coin;
    
    /// <summary>
    /// Latest coin taken from the pool; each MoveCoin overwrites it.
    /// </summary>
    moveCoin mvCoin;

    /// <summary>
    /// Most recent icon bounce; a new sequence replaces the reference without stopping the old one.
    /// </summary>
    Holoville.HOTween.Sequence seq;

	// Use this for initialization
	void Start ()
    {
        UpdateCoin();
	}
    
    public void MoveCoin(Vector3 startPos, int plus)
    {
        StartCoroutine(coMoveCoin(startPos, plus));
    }

    /// <summary>
    /// Starts the flight and a separate ArriveCoin timer for this coin, so overlapping rewards each
    /// finish on their own; the trailing 0.1 s wait delays nothing else.
    /// </summary>
    IEnumerator coMoveCoin(Vector3 startPos, int plus)
    {
		mvCoin = BMPool.GetItem<moveCoin>("moveCoin", uiCoin.transform);
        BMSoundHelper.Play("event_getCoin");

        Vector3 endPos = new Vector3();
        endPos = coinImg.transform.position;
        mvCoin.Move(startPos, endPos);
        StartCoroutine(ArriveCoin(mvCoin, plus));

        yield return new WaitForSeconds(.1f);
    }

    /// <summary>
    /// Refreshes the label, then sets uiCoin's local z to depth (default -12) and keeps its x and
    /// y.
    /// </summary>
    public void SetDepth(float depth = -12f)
    {
        UpdateCoin();

        Vector3 pos = new Vector3();
        pos.x = uiCoin.transform.localPosition.x;
        pos.y = uiCoin.transform.localPosition.y;
        pos.z = depth;
        uiCoin.transform.localPosition = pos;
    }

    public void CoinAnimation()
    {
        seq = new Holoville.HOTween.Sequence();

        seq.Append(Holoville.HOTween.HOTween.To(coinImg.transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * .8f)));
        seq.Append(Holoville.HOTween.HOTween.To(coinImg.transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 1.1f)));
        seq.Append(Holoville.HOTween.HOTween.To(coinImg.transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * .8f)));
        seq.Append(Holoville.HOTween.HOTween.To(coinImg.transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one)));

        seq.Play();
    }

    IEnumerator IncreaseMoney(int plus)
    {
        yield return new WaitForSeconds(1f);

        int max = coin + plus;
        
        for(int i=0;i<=plus;++i)
        {
            currentCoin.text = string.Format("{0}", coin + i);
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.2f);
        BMPool.Abandon(mvCoin.gameObject);
    }

    IEnumerator ArriveCoin(moveCoin arrived, int plus)
    {
        // The flight takes 0.2 s delay plus a 0.7 s tween, so the coin rests on the icon briefly
        // before it goes back to the pool at 1.5 s. Each arrival returns its own coin, even when
        // another has flown since.
        yield return new WaitForSeconds(1.5f);
        BMPool.Abandon(arrived.gameObject);
        
        seq = new Holoville.HOTween.Sequence();

        seq.Append(Holoville.HOTween.HOTween.To(coinImg.transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * .8f)));
        seq.Append(Holoville.HOTween.HOTween.To(coinImg.transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one)));
        
        seq.Play();

        yield return new WaitForSeconds(0.4f);
        particle.Play();
        yield return new WaitForSeconds(0.2f);
        
        // The wallet is credited only about 2.1 s after MoveCoin (1.5 + 0.4 + 0.2), so a count
        // read before then does not include this reward.
        PriveLio.Wallet.Gain("coin", plus);
        PriveLio.Wallet.Save();
        UpdateCoin();

    }

    public void UpdateCoin()
    {
		coin = PriveLio.Wallet.GetItemCount( "coin" );
        currentCoin.text = string.Format("{0}", coin);
    }

    /// <summary>
    /// Same as UpdateCoin, but first plays a four-step bounce of the icon lasting 0.4 s.
    /// </summary>
    public void UpdateCoinWithAni()
    {
        CoinAnimation();
        coin = PriveLio.Wallet.GetItemCount("coin");
        currentCoin.text = string.Format("{0}", coin);
    }
}
