/*
 * Game-over panel that shows the top score and currency, sets the menu music, and picks a normal
 * or tutorial layout when it opens. If the last game earned enough currency and the network is
 * reachable outside the tutorial, an ad banner offers a rewarded ad. A successful reward adds the
 * last game's earnings again and runs a star-flight animation built from nested coroutines and
 * pooled sprites. A new top score plays particles and may open the rate-us panel, throttled by a
 * static timestamp. Closing clears per-game caches and saves to the cloud.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;

public class GameOverUIPanel : UIPanelController
{
    private const string GOOGLE_REWARDED_AD_ID = "ca-app-pub-0000000000000000/0000000000";
    private const int MIN_REWARD_SCORE = 10;

    [SerializeField] private UIJuicyText topScoreText;
    [SerializeField] private UISimpleAnimator adBanner;
    [SerializeField] private UIJuicyText adGameCurrencyText;

    [SerializeField] private UIJuicyText currencyText;
    [SerializeField] private RateUsPanel rateUsPanel;

    [SerializeField] private ParticleSystem highScoreParticles;
    /// <summary>
    /// Static, so the cooldown holds across panel instances; the default DateTime lies far in the
    /// past, so the first eligible top score outside the tutorial opens the rate-us panel.
    /// </summary>
    public static DateTime lastRateUsTime = new DateTime();
    private TimeSpan coolDown = new TimeSpan(0, 15, 0); // cooldown for 15 mins

    #region Currency Sprite Motion

    [SerializeField] private Vector3 starBonusMotionRawTargetPos;
    [SerializeField] private Transform adButtonTransform;
    private const float starMotionDuration = 1;

    private WaitForSeconds currencySpawnDelay = new WaitForSeconds(0.03f);
    private WaitForSeconds starMotionWait = new WaitForSeconds(starMotionDuration);

    [SerializeField] private float starSpreadBound = 15f;

    #endregion

    [SerializeField] private UISimpleAnimator giftTutorialAnimation;
    [SerializeField] private UISimpleAnimator skinViwerTutorialAnimation;
    [SerializeField] private RectTransform photoPin;
    [SerializeField] private Vector2 photoPin_NormalPos;
    [SerializeField] private Vector2 photoPin_TutorialPos;
    [SerializeField] private GameObject normalUI;
    [SerializeField] private GameObject tutorialUI;

    [EventRef]
    [SerializeField]
    private string adsCompleteSfx = "event:/GameResultUI/Double points";

    public override void OnBeforeOpenUI()
    {
        GameController.instance.SetMusicState(GameController.MusicState.MENU);

        // The banner needs at least MIN_REWARD_SCORE earned last game (9 hides it, 10 shows it),
        // some network reachability, and no tutorial.
        bool showAdsCurrency = GameDataManager.LastGameCurrencyEarns >= MIN_REWARD_SCORE &&
                               Application.internetReachability != NetworkReachability.NotReachable && !GameDataManager.isShowTutorial;
        adBanner.gameObject.SetActive(showAdsCurrency);
        if (showAdsCurrency)
        {
            adGameCurrencyText.SetTextInstant(GameDataManager.LastGameCurrencyEarns.ToString());
        }

        // Three layouts: normal outside the tutorial; normal plus the gift hint once a tutorial
        // player has TotalPlayTime above 2 and a positive top score; otherwise the tutorial layout
        // with the photo pin moved.
        if (!GameDataManager.isShowTutorial)
        {
            normalUI.SetActive(true);
            tutorialUI.SetActive(false);
        }
        else if (GameDataManager.TotalPlayTime > 2 && GameDataManager.TopScore > 0)
        {
            normalUI.SetActive(true);
            tutorialUI.SetActive(false);
            photoPin.anchoredPosition = photoPin_NormalPos;
            giftTutorialAnimation.Play("Show");
        }
        else
        {
            normalUI.SetActive(false);
            tutorialUI.SetActive(true);
            photoPin.anchoredPosition = photoPin_TutorialPos;
        }

        // activeInHierarchy also needs active parents, so this is checked after the layout objects
        // are switched.
        if (adBanner.gameObject.activeInHierarchy)
        {
            adBanner.Play("Show");
        }

        topScoreText.SetTextInstant(GameDataManager.TopScore.ToString());
    }

    public override void OnAfterOpenUI()
    {
        currencyText.SetTextAnimation(GameDataManager.CURRENCY.ToString());
        if (GamePlayManager.isTopScore)
        {
            highScoreParticles.Play();
            OnIfShowRateUs();
        }
    }

    public override void OnBeforeCloseUI()
    {
        // if give the first gift
        if (GameDataManager.isShowTutorial && GameDataManager.CURRENCY >= 100)
        {
            // speical close for skinViwerAnimation.
            skinViwerTutorialAnimation.Play("Close");
        }
    }

    private void OnIfShowRateUs()
    {
        // if not showing tutorial then we dont affect
        if (GameDataManager.isShowTutorial)
        {
            // During the tutorial the timestamp is reset to now, so the cooldown check below fails
            // and the rate-us panel stays closed.
            lastRateUsTime = DateTime.Now;
        }


        // if the interval is longer than 15 minutes since last time
        if (DateTime.Now - lastRateUsTime > coolDown)
        {
            // Example: shown 10 minutes ago, nothing happens; 16 minutes ago, the timer restarts
            // here and the panel opens.
            lastRateUsTime = DateTime.Now;
            rateUsPanel.OpenPanel();
        }
    }


    public override void OnAfterCloseUI()
    {
        // Drops last-game cache and recorded GIF data first, so the unload can free assets they no
        // longer reference.
        GameDataManager.ClearGameCacheData();
        RecorderManager.CleanGIFManager();
        Resources.UnloadUnusedAssets();


        // save exit statistics
        GameDataManager.SaveToCloud();
        highScoreParticles.Stop();
    }

    #region AD

    public void OnBonusCurrencyButton()
    {
        // The loading block and mute set here are undone in OnAdsComplete whatever the result.
        UILoadingBlock.OpenLoadingBlock();
        GameController.SetMute(true);
        AdManager.ShowRewardedAds(GOOGLE_REWARDED_AD_ID, OnAdsComplete);
    }

    private void OnAdsComplete(AdsLoadState result)
    {
        if (result == AdsLoadState.RewardSuccess)
        {
            // Adds the last game's earnings a second time, doubling that game's reward.
            GameDataManager.AddCurrency(GameDataManager.LastGameCurrencyEarns);

            StartCoroutine(CurrencyCollectAnimation());
            RuntimeManager.PlayOneShot(adsCompleteSfx);
        }
        else if (result == AdsLoadState.Declined)
        {
        }
        else
        {
            // default for failed to load or timeout
            AdManager.ShowAdsLoadFailedSystemPopup();
        }

        // Every result preloads the next rewarded ad and restores the saved mute setting rather
        // than simply unmuting.
        AdManager.PreloadRewardedAds(GOOGLE_REWARDED_AD_ID);
        UILoadingBlock.CloseLoadingBlock();
        GameController.SetMute(GameDataManager.IsAudioMute);
    }


    private IEnumerator CurrencyCollectAnimation()
    {
        adBanner.Play("Hide");
        // The counter runs 0.1 s per unit after a 1 s wait, e.g. 20 currency counts up over 2 s
        // while later stars may still be flying.
        int currency = GameDataManager.LastGameCurrencyEarns;
        StartCoroutine(CurrencySpawnMotion(currency));

        yield return starMotionWait;
        currencyText.SetNumberAnimation(GameDataManager.CURRENCY, 0.1f * currency);
    }

    private IEnumerator CurrencySpawnMotion(int currencyCount)
    {
        Vector3 starBonusMotionTargetPos = Camera.main.transform.position + starBonusMotionRawTargetPos;
        // start staring motion
        Vector3 starSpawnCenter = adButtonTransform.position;
        // One star per currency unit, spawned 0.03 s apart: 20 stars take about 0.6 s to launch.
        for (int i = 0; i < currencyCount; i++)
        {
            SpriteRenderer star = StarObjectPool.GetStar();
            // The scaled unit sphere scatters stars up to starSpreadBound from the ad button; z is
            // flattened to the 2D plane.
            Vector3 spawnPos = starSpawnCenter + UnityEngine.Random.insideUnitSphere * starSpreadBound;
            spawnPos.z = 0;
            star.transform.position = spawnPos;
            StartCoroutine(StarMotion(star, starBonusMotionTargetPos));
            yield return currencySpawnDelay;
        }
    }

    private IEnumerator StarMotion(SpriteRenderer star, Vector3 targetPos)
    {
        // From() grows the star from zero to its current scale; X eases out and Y eases in over
        // the same second, so the path curves.
        star.transform.DOScale(Vector3.zero, 0.5f).From().SetEase(Ease.OutElastic);
        star.transform.DOMoveX(targetPos.x, starMotionDuration).SetEase(Ease.OutCubic);
        star.transform.DOMoveY(targetPos.y, starMotionDuration).SetEase(Ease.InCirc);
        yield return starMotionWait;

        // Returned to the pool after the same 1 s wait the move tweens use.
        StarObjectPool.RecycleStar(star);
    }

    #endregion

    private void Update()
    {
        // Escape moves on to the skin viewer unless the bonus check UI is showing.
        if (Input.GetKeyDown(KeyCode.Escape) && !UIBonusCheck.isShowing)
        {
            UIManager.SwitchUITo("skinviewer");
        }
    }
}
