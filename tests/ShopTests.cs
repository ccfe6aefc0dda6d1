/*
 * Exercises the shop side of the scene: the skin viewer's list, buying and paging, the game-over
 * panel with its double-coins rewarded ad, and the gift panel. Tests seed GameDataManager, start
 * the game, then advance time with Host.Run so that animations and count-ups finish before text
 * and flags are checked.
 */
using System;
using System.Linq;
using FMODUnity;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    [Fact]
    public void SkinViewerPreviewsBuysAndBringsTheOwnedSkinBack()
    {
        GameDataManager.AddCurrency(600);
        StartGame();
        UIManager.SwitchUITo("skinviewer");
        Host.Run(0.1f);
        var panel = Find<SkinViewerPanel>("skinviewer");
        var shown = GameObject.Find("list").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
        // Skin 4 is absent from the shown list.
        Assert.Equal(new[] { 0, 1, 2, 3, 5, 6 }, shown.Select(t => t.GetComponent<SkinItemButton>().skinID));
        Assert.Equal("Show", Find<Animator>("skinviewertutorial").state);

        panel.GetSkinItemButtonByID(3).GetComponent<Button>().onClick.Invoke();
        Assert.True(IsShown("buy"));
        Assert.Equal(3, GameController.skinManager.currentSkinID);
        // With 600 held, skin 3 costs 500, leaving 100, and it becomes the saved last skin.
        panel.OnBuySkinButton();
        Assert.Equal(100, GameDataManager.CURRENCY);
        Assert.True(GameDataManager.GetSkinAvailable(3));
        Assert.Equal(3, GameDataManager.GetLastSkinID());

        panel.OnSkinButton(6);
        // 100 can't cover skin 6, so the cannot-buy view shows and the buy call changes nothing.
        Assert.True(IsShown("cannotbuy"));
        panel.OnBuySkinButton();
        Assert.Equal(100, GameDataManager.CURRENCY);
        Assert.False(GameDataManager.GetSkinAvailable(6));

        Program.Run("key Escape");
        Assert.True(IsShown("menu"));
        // Leaving keeps the bought skin, counts one skin change, logs the play duration and clears
        // the tutorial flag.
        Assert.Equal(3, GameController.skinManager.currentSkinID);
        Assert.Equal(1, GameDataManager.Skin_Change_Count);
        Assert.Contains("TotalPlayDuration", output.ToString());
        Assert.False(GameDataManager.isShowTutorial);

        UIManager.SwitchUITo("skinviewer");
        // Reopening the viewer puts the focus mark on skin 3, not on skin 0.
        Assert.True(ChildOf(panel.GetSkinItemButtonByID(3), "focus").activeSelf);
        Assert.False(ChildOf(panel.GetSkinItemButtonByID(0), "focus").activeSelf);
    }

    [Fact]
    public void ArrowHintsFadeWithTheListScroll()
    {
        StartGame();
        UIManager.SwitchUITo("skinviewer");
        Host.Run(1);
        Assert.Equal(1, Find<Image>("left").color.a, 2);

        Find<SkinViewerPanel>("skinviewer").OnNextPage();
        Host.Run(1);

        // One page scrolls the list to x = 285, where the left arrow is faded out and stops
        // catching taps while the right arrow stays opaque.
        Assert.Equal(285, ((RectTransform)GameObject.Find("list").transform).anchoredPosition.x, 2);
        Assert.Equal(0, Find<Image>("left").color.a, 2);
        Assert.False(Find<Image>("left").raycastTarget);
        Assert.Equal(1, Find<Image>("right").color.a, 2);
    }

    [Fact]
    public void GameOverOffersTheDoubleCoinsAdAndHandlesEachResult()
    {
        GameDataManager.isShowTutorial = false;
        GameDataManager.SetLastGameCurrencyEarns(25);
        GameDataManager.SetTopScore(50);
        GamePlayManager.isTopScore = true;
        // A default DateTime as the last rate-us time lets the rate prompt show on this game over.
        GameOverUIPanel.lastRateUsTime = new DateTime();
        StartGame();
        UIManager.SwitchUITo("gameover");
        var panel = Find<GameOverUIPanel>("gameover");
        Assert.Equal("25", Find<Text>("adcoins").text);
        Assert.Equal("50", Find<Text>("topscore").text);
        Assert.True(Find<ParticleSystem>("highscore").isPlaying);
        Assert.Equal("Show", Find<Animator>("rateus").state);

        Application.internetReachability = NetworkReachability.NotReachable;
        // With no network the ad is reported unavailable in a dialog, and neither the blocker nor
        // muting stays on.
        panel.OnBonusCurrencyButton();
        Assert.Contains("dialog: Video unavailable", output.ToString());
        Assert.False(IsShown("block"));
        Assert.False(RuntimeManager.isMuted);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        RewardedAd.viewerWatchesToEnd = false;
        // An ad closed before its end grants nothing.
        panel.OnBonusCurrencyButton();
        Assert.Equal(0, GameDataManager.CURRENCY);

        RewardedAd.viewerWatchesToEnd = true;
        panel.OnBonusCurrencyButton();
        Assert.Equal(25, GameDataManager.CURRENCY);
        // The 25 coins are granted at once; the star effect and the coin count-up then play out
        // over Host.Run time.
        Host.Run(0.5f);
        Assert.Contains(GameObject.Find("stars").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Host.Run(4);
        Assert.Equal("25", Find<Text>("coins").text);

        Program.Run("key Escape");
        // The back key leads to the skin viewer, clears the last game's earnings and releases the
        // gif frames.
        Assert.True(IsShown("skinviewer"));
        Assert.Equal(0, GameDataManager.LastGameCurrencyEarns);
        Assert.Contains("gif: frames released", output.ToString());
    }

    [Fact]
    public void GameOverInTheTutorialShowsTheTutorialLayoutWithoutTheOffer()
    {
        GameDataManager.SetLastGameCurrencyEarns(25);
        StartGame();
        UIManager.SwitchUITo("gameover");

        Assert.True(IsShown("tutorial"));
        // isShowTutorial is left at its reset value here, so the tutorial layout shows with
        // neither the normal layout nor the ad banner.
        Assert.False(IsShown("normal"));
        Assert.False(IsShown("adbanner"));
    }

    [Fact]
    public void GiftPanelCountsTheGiftUpAndAddsItOnceAcceptedOrDoubled()
    {
        GameDataManager.isShowTutorial = false;
        GameDataManager.GenerateGiftCurrency();
        int gift = GameDataManager.GiftBonusCurrencyAmount;
        StartGame();
        var bonus = Find<UIBonusCheck>("bonus");

        bonus.ShowPanel();
        Host.Run(1.2f);
        Assert.Contains(GameObject.Find("stars").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Host.Run(3);
        Assert.Equal(gift.ToString(), Find<Text>("gift").text);
        // Closing with the back key adds the gift once.
        Program.Run("key Escape");
        Assert.Equal(gift, GameDataManager.CURRENCY);

        Host.Run(1);
        bonus.ShowPanel();
        // The ad doubles the pending gift; accepting then adds 2 × gift on top of the gift already
        // held, giving the 3 × gift that the bonuscoins text shows.
        bonus.BonusAd();
        Assert.Equal(2 * gift, GameDataManager.GiftBonusCurrencyAmount);
        bonus.Accecpt();
        Host.Run(1);
        Assert.Equal(3 * gift, GameDataManager.CURRENCY);
        Assert.Equal((3 * gift).ToString(), Find<Text>("bonuscoins").text);
    }
}
