/*
 * Runs a free-coin popup that fills as a saved counter reaches 10. Opening the popup reads the
 * counter and sets the gauge and buttons. Once the counter is full, claim, escape or a finished
 * video all go through coClaim. coClaim pays out once, guarded by isGain, then clears and saves
 * the counter and closes the popup.
 */
using PriveLio;
using static PriveLio.Context;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;

public class FreeCoinPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public tk2dTextMesh txtCoin;
    public tk2dTextMesh txtGaugeCount;
    public tk2dSlicedSprite gauge;
    public GameObject okBtn;
    public GameObject claimBtn;
    public GameObject watchBtn;
    public coinInfo coinInfo;

    int count;
    bool isGain = false;
    bool isShowAd = false;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play ("common_click", false, 1f);

        isGain = false;
        isShowAd = false;
        this.coinInfo.UpdateCoin();
        UpdateInfo();
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
    }

    void UpdateInfo()
    {
        count = DataContainer<Data.Root>.Data.gameData.record.freeCoinCount;
        // The gauge is 34 units per count on top of a 60 base, so 5 gives 230. It is capped at
        // 400, the width reached at a count of 10.
        float width = (count * 34) + 60;
        if (width >= 400)
        {
            width = 400;
        }
        gauge.dimensions = new Vector3(width, 65);
        txtCoin.text = "10";
        txtGaugeCount.text = string.Format("{0}/10", count);
        
        // At 10 or more, only claim and watch are shown; below that, only OK is shown.
        if (count >= 10)
        {
            claimBtn.SetActive(true);
            watchBtn.SetActive(true);
            okBtn.SetActive(false);
        }
        else
        {
            claimBtn.SetActive(false);
            watchBtn.SetActive(false);
            okBtn.SetActive(true);
        }
    }

    IEnumerator coClaim()
    {
        // Guards against a second payout if claim, escape and the ad callback overlap during the
        // 2.5-second wait.
        if (!isGain)
        {
            isGain = true;

            int reward = 0;
            if (isShowAd)
            {
                // A finished video pays 40 instead of the base 10.
                reward = 40;
            }
            else
            {
                reward = 10;
            }

            Vector3 pos = txtCoin.transform.position;
            // Shifts the coin start point 3 units left of the text.
            pos.x -= 3f;

            txtCoin.text = string.Format("{0}", reward);
            coinInfo.MoveCoin(pos, reward);
            coinInfo.SetDepth(-12f);
            Scene.SendMessage<PlaySceneHandler>("HideCoin");

            yield return new WaitForSeconds(2.5f);

            // The counter is cleared and saved only after the coin animation, just before closing.
            DataContainer<Data.Root>.Data.gameData.record.freeCoinCount = 0;
            DataContainer<Data.Root>.Data.gameData.SaveContext();
            Scene.ClosePopup("FreeCoinPopup");
        }
    }

    #region click event
    void OnClickClose()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        Scene.ClosePopup("FreeCoinPopup");
    }

    void OnClickClaim()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        StartCoroutine(coClaim());
    }

    void OnClickWatch()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        if (AdManager.IsPossibleToShowVideo())
        {
            AdManager.ShowVideo("rvzone", (bool result) =>
            {
                if (result)
                {
                    isShowAd = true;
                    StartCoroutine(coClaim());
                }
                else
                {
                    // A failed video leaves the popup open, so the base claim is still there.
                    isShowAd = false;
                }
            });
        }
    }

    void OnEscape()
    {
        // Escape claims the base reward when the gauge is full, rather than closing without paying
        // it.
        if (count >= 10)
        {
            StartCoroutine(coClaim());
        }else
        {
            Scene.ClosePopup("FreeCoinPopup");
        }
    }

    #endregion
}
