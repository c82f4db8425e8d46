/*
 * Runs a six-slot prize wheel popup. On entry, SetItem picks the odds table by coin balance, and
 * SetDailySpinState either starts an endless idle spin tween or shows the countdown to the next
 * spin. The stop button kills that tween and picks the prize slot with GetRandomElement. CoPlay
 * then eases the wheel to that slot frame by frame through UpdateRotation, while Update keeps the
 * pin in step. FinishAnimation shows the prize, and claim or close pays it once through
 * coClosePopup. Per-round flags such as rewardSlot, isGain and isShowAd are shared by these steps
 * and are reset only in SetDailySpinState.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using SeltaVex;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine.SceneManagement;
using System;

public class DailySpinPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public Transform wheel;
    public GameObject[] items;
    public GameObject pin;
    public GameObject stopBtn;
    public GameObject claimBtn;
    public GameObject closeBtn;
    public GameObject watchBtn;
    public GameObject rewardRoot;
    public GameObject rewardAni;
    public GameObject rewardVideoIcon;
    public GameObject againText;
    public tk2dSprite itemIcon;
    public tk2dTextMesh itemCount;
    public tk2dTextMesh spinTime;
    public coinInfo coinInfo;

    // extra fields
    const int MAX_COUNT = 6;
    /// <summary>
    /// Used as the exponent of the ease-out curve in UpdateRotation, so a larger value slows the
    /// wheel sooner.
    /// </summary>
    float _Friction = 2.6f; // how fast the wheel stops
    float _TotalTime = 10; // how long the wheel rotates
    /// <summary>
    /// Has no initializer and no assignment here, so UpdateRotation gets 0 and the ease-out covers
    /// the whole of _TotalTime.
    /// </summary>
    float _SpeedUpTime; // how long the wheel reaches full spped

    /// <summary>
    /// Static, so every instance shares it; it is false while a spin is available and true once the
    /// reward is shown or the wait starts.
    /// </summary>
    public static bool isAlarm = true;
    bool isAvailableSpin = false;
    bool isRewardAniStarted = false;
    bool isStop = false;
    bool isGain = false;
    bool isShowAd = false;
    Tweener tweener;
    IEnumerator coTimer;
    /// <summary>
    /// Not read by any method here.
    /// </summary>
    System.DateTime rewardTime = default(System.DateTime);
    int[] probabilities;
    int[] itemCounts;
    int[] rewardTimes;
    string[] itemSpriteNames;
    /// <summary>
    /// -1 means no slot has been chosen this round; SetRewardItem returns early on it.
    /// </summary>
    private int rewardSlot = -1;


    /// <summary>
    /// One odds row per coin balance, picked in SetItem; each row sums to 100 and lines up by index
    /// with the slot arrays.
    /// </summary>
    int[][] probByCoin =
    {
        new int[] {10, 15, 10, 10, 30, 25},
        new int[] {30, 30, 5, 5, 15, 15},
    };


    void Update()
    {
        if (isAvailableSpin)
        {
            // Runs during the idle tween as well as the stop spin, so the pin moves whenever the
            // wheel turns.
            UpdatePinAngle();
        }
    }

    void OnDisable()
    {
        // Stops the endless idle tween so it does not keep driving the wheel's transform while the
        // popup is inactive.
        if (tweener != null && !tweener.destroyed)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    public void  DoDataExchange()
    {

    }

    public void OnEnterPopup(System.Object param)
    {
        // The param value is checked but not used.
        Debugger.Assert(param != null, "DailySpinPopup param is null");

        // SetItem must run before any spin, because GetRandomElement reads the probabilities it
        // assigns.
        SetItem();
        SetDailySpinState();
        this.coinInfo.UpdateCoin();
    }

    public void OnLeavePopup()
    {
        isRewardAniStarted = false;
    }

    /// <summary>
    /// Picks the slot by drawing a number and walking the running sum of probabilities until the
    /// number falls below it. The slot goes out through both ElementIdx and the return value, and
    /// its wheel angle is 60 * i - 20. On the first spin ever, the draw is fixed instead. For
    /// example, with row 0 the sums are 10, 25, 35, so 30 lands in slot 2. With row 1 the sums are
    /// 30, 60, 65, so 63 also lands in slot 2, which gives an angle of 100. If the draw is not
    /// below the total, it returns 0 and leaves both outputs unset.
    /// </summary>
    int GetRandomElement(ref int ElementIdx, out float Angle)
    {
        int randIndex;
        bool isFirstSpin = DataContainer<Data.Root>.Data.gameData.record.isFirstSpin;
        if (isFirstSpin)
        {
            if (Wallet.GetItemCount("coin") < 500)
            {
                randIndex = 30;
            }
            else
            {
                randIndex = 63;
            }

            // The flag is cleared and saved at once, so the fixed first result is given only one
            // time.
            DataContainer<Data.Root>.Data.gameData.record.isFirstSpin = false;
            DataContainer<Data.Root>.Data.gameData.SaveContext();
        }
        else
        {
            int range = 0;
            for (int i = 0; i < MAX_COUNT; i++)
            {
                range += probabilities[i];
            }

            randIndex = BMTool.Rand(0, range);
        }

        Angle = 0;

        int accumIndex = 0;
        // Six slots share the full 360 degrees, 60 each.
        float elementAngle = 60;
        for (int i = 0; i < probabilities.Length; i++)
        {
            accumIndex += probabilities[i];

            if (randIndex < accumIndex)
            {
                ElementIdx = i;
                Angle = elementAngle * i - 20;

                return i;
            }
        }

        return 0;
    }

    IEnumerator CoPlay(int TargetElementIdx, float ElementAngle, System.Action callback = null)
    {
        // save initial euler angle
        float InitialAngle = wheel.transform.eulerAngles.z;
        if (InitialAngle < 0)
        {
            InitialAngle = 360 + InitialAngle;
        }

        // calculate total rotation
        float totalRotation = Mathf.DeltaAngle(InitialAngle, ElementAngle);
        if (totalRotation < 0)
        {
            totalRotation += 720;
        }
        else
        {
            totalRotation += 360;
        }

        float initialTime = Time.time;
        float centerTime = _SpeedUpTime;
        while (true)
        {
            // until update rotation finished
            bool finished = false;
            // Each frame works out the angle from the time elapsed since the start, not by steps,
            // so uneven frame rates do not change where the wheel stops.
            finished = UpdateRotation(InitialAngle, totalRotation, initialTime, centerTime);
            if (finished)
            {
                break;
            }

            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    IEnumerator coTimeStart()
    {
        while (!Wallet.IsValid())
            yield return new WaitForEndOfFrame();
        while (true)
        {
            if (!GameData.canSpin())
            {
                spinTime.text = GameData.GetSpinTime();
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// GetRandomElement writes the chosen slot straight into rewardSlot through ref; the return
    /// value is not used.
    /// </summary>
    public void StartRound()
    {
        stopBtn.SetActive(true);
        claimBtn.SetActive(false);

        float ElementAngle = 0;
        // get random destination            
        GetRandomElement(ref rewardSlot, out ElementAngle);

        // FinishAnimation runs only after the wheel has settled on the slot.
        StartCoroutine(CoPlay(rewardSlot, ElementAngle, FinishAnimation));
    }

    /// <summary>
    /// Maps elapsed time over _TotalTime to an ease-out curve, 1 - (1 - t)^_Friction, after
    /// skipping the speedUpTime share. With speedUpTime 0 and 5 of 10 seconds gone, it gives 1 -
    /// 0.5^2.6, about 0.835 of the rotation. The method returns true once the curve reaches 1.
    /// </summary>
    bool UpdateRotation(float initialAngle, float totalRotation, float initialTime, float speedUpTime)
    {
        float elapsedTime = Time.time - initialTime;

        float perc = Mathf.Clamp01(elapsedTime / _TotalTime);
        float nonSpeedupPerc = speedUpTime / _TotalTime;
        float precFactor = 1 - nonSpeedupPerc;
        float remappedPerc = (perc - nonSpeedupPerc) / precFactor;

        perc = 1 - Mathf.Pow(1 - remappedPerc, _Friction);
        perc = perc * precFactor + nonSpeedupPerc;

        float currentAngle = initialAngle + perc * totalRotation;
        // Within 2 degrees of the end, isStop freezes the pin at rest for the last slow creep.
        if (Mathf.Abs(currentAngle - (initialAngle + totalRotation)) < 2f)
        {
            isStop = true;
        }

        // Snaps the last 0.2 degrees so the wheel lands exactly on target and the loop ends
        // without waiting out the full time.
        if (Mathf.Abs(currentAngle - (initialAngle + totalRotation)) < 0.2f)
        {
            currentAngle = initialAngle + totalRotation;
            perc = 1;
        }
        wheel.rotation = Quaternion.Euler(0, 0, currentAngle);
        return perc >= 1;
    }

    void UpdatePinAngle()
    {
        float wheelAngle = wheel.transform.eulerAngles.z;
        if (wheelAngle < 0)
        {
            wheelAngle = 360 + wheelAngle;
        }
        // Reduces the angle to its place within one 60-degree slot, so the same pin motion repeats
        // for each slot.
        wheelAngle %= 60;

        float pinAngle;
        if (isStop)
        {
            pinAngle = 0;
        }
        else if (23.8f <= wheelAngle && wheelAngle < 35)
        {
            pinAngle = -5.478261f * (wheelAngle - 23.8f);
        }
        else if (35 <= wheelAngle && wheelAngle < 40)
        {
            pinAngle = -63 + 1.8749999f * (wheelAngle - 35);
        }
        else if (40 <= wheelAngle && wheelAngle < 43)
        {
            pinAngle = -54 + 18 * (wheelAngle - 40);
        }
        else
        {
            pinAngle = 0;
        }

        pin.transform.rotation = Quaternion.Euler(0, 0, pinAngle);
    }

    void FinishAnimation()
    {
        isAlarm = true;
        isRewardAniStarted = true;
        // Close was disabled in OnClickStop for the length of the spin.
        closeBtn.GetComponent<BoxCollider>().enabled = true;

        AnimationReward();
        PlayerPrefs.SetString("dailyRewardDate", System.DateTime.Now.AddDays(1).ToString ("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();
    }

    void AnimationReward()
    {
        BMSoundHelper.Play ("event_getLuckySpin", false, 1f);
        SetRewardItem();
        // Kills any earlier tween on the same transform so it does not fight the new scale-up.
        HOTween.Kill(rewardAni.transform);
        rewardAni.transform.localScale = Vector3.zero;
        rewardRoot.SetActive(true);
        Sequence mySequence = new Sequence();
        mySequence.Append(HOTween.To(rewardAni.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease (EaseType.EaseOutBack)));
        // The claim button appears 0.8 seconds into the sequence, after the 0.3-second pop has
        // ended.
        mySequence.InsertCallback(0.8f, () => {
            claimBtn.SetActive(true);
        });
        mySequence.Play();
    }

    void SetRewardItem()
    {
        if (rewardSlot == -1)
        {
            return;
        }
        
        int multiplier = rewardTimes[rewardSlot];
        itemIcon.spriteName = itemSpriteNames[rewardSlot];
        // Slot 5 shows a video icon and shifts and shrinks the item icon to make room for it.
        if(rewardSlot == 5)
        {
            rewardVideoIcon.SetActive(true);
            itemIcon.transform.localPosition = new Vector3(1.22f, 0, 0);
            itemIcon.transform.localScale = Vector3.one;
        }
        else
        {
            itemIcon.transform.localPosition = Vector3.zero;
            itemIcon.transform.localScale = Vector3.one * 1.5f;
        }

        // A multiplier of 1 gives a plain Claim label. Anything higher shows the video marker and
        // "x N", for example "x 4" for slot 0.
        if (multiplier <= 1)
        {
            claimBtn.transform.Find("pImage/video").gameObject.SetActive(false);
            GameObject txt = claimBtn.transform.Find("pImage/txt").gameObject;
            txt.transform.localPosition = new Vector3(0, -0.02f, -1);
            txt.GetComponent<tk2dTextMesh>().text = "Claim";
        }
        else
        {
            claimBtn.transform.Find("pImage/video").gameObject.SetActive(true);
            GameObject txt = claimBtn.transform.Find("pImage/txt").gameObject;
            txt.transform.localPosition = new Vector3(0.78f, -0.02f, -1f);
            txt.GetComponent<tk2dTextMesh>().text = string.Format("x {0}", multiplier);
        }


        itemCount.text = string.Format("{0}", itemCounts[rewardSlot]);
    }

    void OnClickClaim()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        // With the tables from SetItem, only slot 2 meets both conditions, so that is the only
        // slot claimed without a video. Every other slot asks for a video; if none can be shown,
        // the click does nothing.
        if(rewardSlot <= 2 && rewardTimes[rewardSlot] == 1)
        {
            StartCoroutine(coClosePopup());
        }
        else
        {
            if (AdManager.IsPossibleToShowVideo())
            {
                AdManager.ShowVideo("rvzone", (bool result) =>
                {
                    if (result)
                    {
                        // A finished video pays the multiplied amount. A failed one still pays the
                        // base amount and closes the popup.
                        isShowAd = true;
                        StartCoroutine(coClosePopup());
                    }
                    else
                    {
                        isShowAd = false;
                        StartCoroutine(coClosePopup(true));
                    }
                });
            }
        }
    }

    void OnClickWatch()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        if (AdManager.IsPossibleToShowVideo()) {
            AdManager.ShowVideo ("rvzone", (bool result) =>
            {
                if (result) {
                    // The value -4 is passed to GameData.SetSpinTime. The popup returns to the
                    // spinnable state only if a spin is then available.
                    GameData.SetSpinTime (-4);

                    if (GameData.canSpin ()) {
                        SetDailySpinState ();
                    }
                }

                isRewardAniStarted = false;
            });
        }
    }

    void OnClickStop()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        if (tweener != null && !tweener.destroyed)
        {
            tweener.Kill();
            tweener = null;
        }

        StartRound();
        stopBtn.SetActive(false);
        // Close stays blocked until FinishAnimation re-enables it, so the popup cannot be left
        // mid-spin.
        closeBtn.GetComponent<BoxCollider>().enabled = false;
    }

    void OnClickClose()
    {
        BMSoundHelper.Play ("common_click", false, 1f);
        // Closes at once when no reward is pending, or when the result is slot 5, whose reward is
        // then not paid. Any other pending reward is paid at the base amount before closing.
        if (!isRewardAniStarted || rewardSlot == 5)
        {
            Scene.ClosePopup("DailySpinPopup");
        }
        else
        {
            StartCoroutine(coClosePopup(true));
        }
    }

    IEnumerator coClosePopup(bool isClose = false)
    {
        // isGain makes the payout run only once per round, even if claim, close and the ad
        // callback all start this coroutine.
        if (!isGain)
        {
            isGain = true;

            int reward = 0;
            if (isShowAd)
            {
                // For example, slot 0 with a finished video pays 10 * 4 = 40.
                reward = itemCounts[rewardSlot] * rewardTimes[rewardSlot];
                itemCount.text = string.Format("{0}", reward);
            } else
            {
                reward = itemCounts[rewardSlot];
            }

            coinInfo.MoveCoin(itemIcon.transform.position, reward);
            coinInfo.SetDepth(-12f);
            yield return new WaitForSeconds(2.5f);
            isRewardAniStarted = false;
            // In MainScene the popup stays open to show the countdown, and it closes only when
            // isClose was passed. Elsewhere it always closes.
            if(Scene.CurrentScene().name == "MainScene")
            {
                GameData.SetSpinTime(12);
                SetNextTimeImage();
                yield return new WaitForSeconds(0.5f);
                if(isClose)
                {
                    Scene.ClosePopup("DailySpinPopup");
                }
            }else
            {
                Scene.ClosePopup("DailySpinPopup");
            }
        }
    }

    void SetNextTimeImage()
    {
        rewardRoot.SetActive(false);
        claimBtn.SetActive(false);
        againText.SetActive(true);
        watchBtn.SetActive(true);
        // One countdown at a time: a later call replaces the running one.
        if (coTimer != null) StopCoroutine(coTimer);
        coTimer = coTimeStart();
        StartCoroutine(coTimer);
    }

    void SetItem()
    {
        if (Wallet.GetItemCount("coin") >= 500)
        {
            // The threshold matches the one GetRandomElement uses for its fixed first spin.
            probabilities = probByCoin[1];
        }
        else
        {
            probabilities = probByCoin[0];
        }

        // 10x4, 25x2, 100x1, 50x2, 25x3, 100x1
        itemCounts = new int[] { 10, 25, 100, 50, 25, 100 };
        // itemCounts, itemSpriteNames and rewardTimes are indexed by slot, in step with the
        // probabilities row.
        itemSpriteNames = new string[] { "coin", "coin_1", "coin_3", "coin_2", "coin_1", "coin_3" };
        rewardTimes = new int[] { 4, 2, 1, 2, 3, 1 };
    }

    void SetDailySpinState()
    {
        if (tweener != null && !tweener.destroyed)
        {
            tweener.Kill();
            tweener = null;
        }
        // Clears the last round's result and flags, so the next spin can pay out again.
        rewardSlot = -1;
        isShowAd = false;
        isGain = false;

        isStop = false;
        againText.SetActive(false);
        watchBtn.SetActive(false);
        rewardRoot.SetActive(false);
        rewardVideoIcon.SetActive(false);
        closeBtn.GetComponent<BoxCollider>().enabled = true;
        wheel.transform.localRotation = Quaternion.identity;
        if(Scene.CurrentScene().name == "MainScene")
        {
            if (GameData.canSpin())
            {
                isAlarm = false;
                isAvailableSpin = true;
                stopBtn.SetActive(true);
                claimBtn.SetActive(false);
                // Turns the wheel a full 360 degrees every 3 seconds and restarts without end.
                // Beyond360 lets the full turn go through rather than wrap to zero.
                TweenParms parms = new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, 360), EaseType.Linear).Beyond360()).Loops(-1, LoopType.Restart);
                tweener = HOTween.To(wheel.transform, 3, parms);
            }
            else
            {
                isAlarm = true;
                isAvailableSpin = false;
                stopBtn.SetActive(false);
                SetNextTimeImage();
            }
        }else
        {
            isAlarm = false;
            isAvailableSpin = true;
            stopBtn.SetActive(true);
            claimBtn.SetActive(false);
            TweenParms parms = new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, 360), EaseType.Linear).Beyond360()).Loops(-1, LoopType.Restart);
            tweener = HOTween.To(wheel.transform, 3, parms);
        }
            
    }
} //class
