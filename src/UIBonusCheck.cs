/*
 * Runs the post-game gift panel. ShowPanel plays the show animations, then one star per currency
 * unit flies to starTransform while bonusText counts up. The player either accepts, which adds the
 * currency, saves and hides the panel, or watches a rewarded ad. A successful ad doubles the gift
 * and plays an extra star burst, and the panel stays open for accepting. canvasGroup.interactable
 * and the static isShowing flag decide when the Escape key may accept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FMODUnity;

public class UIBonusCheck : MonoBehaviour
{
    [SerializeField]
    Button adButton;
    [SerializeField]
    UIJuicyText bonusText;
    [SerializeField]
    UIJuicyText currencyText;
    [SerializeField]
    UISimpleAnimator animator;
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    Transform starTransform;
    [SerializeField]
    GameObject adBanner;

    WaitForSeconds starSpawnWait = new WaitForSeconds(0.9f);

    [SerializeField, EventRef]
    string adsCompleteSfx = "event:/GameResultUI/Double points";

    [SerializeField]
    Vector3 spawnPos;
    /// <summary>
    /// isShowing is set in ShowPanel and cleared in ClosePanelAnimation after one star delay,
    /// before Hide finishes.
    /// </summary>
    public static bool isShowing;
    [SerializeField]
    ParticleSystem adButtonParticles;

    [SerializeField]
    float starSpreadRange = 20;
    const float starDelay = 0.03f;
    const float starDuration = 0.6f;
    const string rewardedAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";
    WaitForSeconds starDelayWait = new WaitForSeconds(starDelay);
    WaitForSeconds starDurationWait = new WaitForSeconds(starDuration);
    WaitForSeconds adsviewClosePanelDelay = new WaitForSeconds(0.5f);

    [SerializeField]
    ParticleSystem giftParticles;
    [SerializeField, EventRef]
    string giftDoubleSound;

    [SerializeField]
    UISimpleAnimator gameOverTutorialAnimation;
    [SerializeField]
    UISimpleAnimator skinViwerTutorialAnimation;

    public void ShowPanel()
    {
        bonusText.SetTextInstant("0");
        canvasGroup.interactable = true;
        adButton.interactable = true;
        StartCoroutine(ShowPanelQue());
        isShowing = true;
        // The banner appears only when a network is reachable and no tutorial is running.
        adBanner.SetActive(Application.internetReachability != NetworkReachability.NotReachable && !GameDataManager.isShowTutorial);
    }

    IEnumerator ShowPanelQue()
    {
        animator.Play("AdButtonShow");
        yield return starDelayWait;
        animator.Play("Show");
        yield return starSpawnWait;

        // The star count equals the gift amount, spawned 0.03 s apart, so 50 stars take 1.5 s to
        // spawn.
        StartCoroutine(SpawnStarAnimation(spawnPos, GameDataManager.GiftBonusCurrencyAmount, Ease.InBack));

        if(GameDataManager.isShowTutorial)
        {
            gameOverTutorialAnimation.Play("Close");
        }
    }

    public void OnCheckButton(bool isWatchAds)
    {
        // RefreshGift runs before both paths, so doubling or adding sees the amount after it.
        GameDataManager.RefreshGift();
        StartCoroutine(CloseCheckPanelAnimation(isWatchAds));
    }

    public void ClosePanel()
    {
        canvasGroup.interactable = false;
        // The currency is added before the hide coroutine starts, so currencyText animates to the
        // new total.
        GameDataManager.AddCurrency(GameDataManager.GiftBonusCurrencyAmount);
        StartCoroutine(ClosePanelAnimation());
        GameDataManager.SaveToCloud();
    }

    IEnumerator ClosePanelAnimation()
    {
        yield return starDelayWait;

        isShowing = false;

        yield return animator.Play("Hide");

        yield return currencyText.SetTextAnimation(GameDataManager.CURRENCY.ToString());
    }

    public void Accecpt()
    {
        OnCheckButton(false);
        adButton.interactable = false;

        if(GameDataManager.isShowTutorial)
        {
            skinViwerTutorialAnimation.Play("Show");
        }
    }

    public void BonusAd()
    {
        GameController.SetMute(true);
        // Input is blocked and audio is muted for the ad. OnAdsComplete restores both on every
        // result.
        canvasGroup.interactable = false;
        UILoadingBlock.OpenLoadingBlock();
        AdManager.ShowRewardedAds(rewardedAdUnitId, OnAdsComplete);
    }

    void OnAdsComplete(AdsLoadState result)
    {
        canvasGroup.interactable = true;
        // A decline is silent, while any other unsuccessful result shows the load-failed popup.
        if (result == AdsLoadState.RewardSuccess)
        {
            OnCheckButton(true);
            adButton.interactable = false;
            animator.Play("AdButtonHide");
            RuntimeManager.PlayOneShot(adsCompleteSfx);
            adButtonParticles.Play();
        }
        else if (result != AdsLoadState.Declined)
        {
            AdManager.ShowAdsLoadFailedSystemPopup();
        }

        AdManager.PreloadRewardedAds(rewardedAdUnitId);
        UILoadingBlock.CloseLoadingBlock();
        GameController.SetMute(GameDataManager.IsAudioMute);
    }

    IEnumerator SpawnStarAnimation(Vector3 spawnAnchor, int starCount, Ease ease = Ease.InBack)
    {
        // The count-up starts once the first star lands and runs starDelay * starCount, the same
        // time spawning takes.
        StartCoroutine(BonusTextAnimation(starDelay * starCount));

        for (int i = 0; i < starCount; ++i)
        {
            var star = StarObjectPool.GetStar();

            // The offset is random within starSpreadRange, and z is flattened to 0.
            var spawnPos = spawnAnchor + UnityEngine.Random.insideUnitSphere * starSpreadRange;
            spawnPos.z = 0;

            StartCoroutine(StarMotion(star, spawnPos, ease));

            yield return starDelayWait;
        }
    }

    IEnumerator StarMotion(SpriteRenderer star, Vector3 spawnPos, Ease ease)
    {
        var targetPos = starTransform.position;
        targetPos.z = 0;

        star.transform.position = spawnPos;

        // From() animates the scale from zero up to the star's current scale, so the star pops in.
        star.transform
            .DOScale(Vector3.zero, 0.5f)
            .SetEase(Ease.OutElastic)
            .From();

        star.transform
            .DOMove(targetPos, starDuration, false)
            .SetEase(ease, 4);

        yield return starDurationWait;

        // The star goes back to the pool once the move has had its full duration.
        StarObjectPool.RecycleStar(star);
    }

    IEnumerator BonusTextAnimation(float duration)
    {
        yield return starDurationWait;
        bonusText.SetNumberAnimation(GameDataManager.GiftBonusCurrencyAmount, duration);
    }

    IEnumerator CloseCheckPanelAnimation(bool isWatchAds)
    {
        if(isWatchAds)
        {
            var starCount = GameDataManager.GiftBonusCurrencyAmount;
            GameDataManager.DoubleGiftCurrency();

            // This spawns half of the gift amount read after DoubleGiftCurrency, floored, so an
            // amount of 81 gives 40 stars. ClosePanel is not called here, so the panel waits for
            // Accecpt.
            yield return StartCoroutine(SpawnStarAnimation(adButton.transform.position, Mathf.FloorToInt(GameDataManager.GiftBonusCurrencyAmount * 0.5f), Ease.InOutSine));
            yield return adsviewClosePanelDelay;
            giftParticles.Play();
            RuntimeManager.PlayOneShot(giftDoubleSound);
        }
        else
        {
            ClosePanel();
        }
    }

    private void Update()
    {
        // Not while an ad is on, nor once the gift is accepted.
        if(Input.GetKeyDown(KeyCode.Escape) && isShowing && canvasGroup.interactable)
        {
            // Escape accepts the gift.
            Accecpt();
        }
    }
}
