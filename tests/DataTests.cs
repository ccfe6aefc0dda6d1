/*
 * Checks GameDataManager's saved-data rules on a freshly reset host: spending, top scores, tier
 * prices, the gift cooldown and amount, and a snapshot round trip through JSON and bytes. Results
 * are read back from static state and from the console output that SceneTest captures.
 */
using System;
using System.Linq;
using I2.Loc;
using Xunit;

public class DataTests : SceneTest
{
    [Fact]
    public void CurrencyIsSpentOnlyWhenItCoversThePrice()
    {
        GameDataManager.AddCurrency(150);

        // 500 exceeds the 150 held, so nothing is spent; spending exactly 150 leaves 0.
        Assert.False(GameDataManager.SpendCurrency(500));
        Assert.Equal(150, GameDataManager.CURRENCY);
        Assert.True(GameDataManager.SpendCurrency(150));
        Assert.Equal(0, GameDataManager.CURRENCY);
        // Total_Stars still reads 150 after spending, so it tracks earnings rather than the
        // current balance.
        Assert.Equal(150, GameDataManager.Total_Stars);
    }

    [Fact]
    public void OnlyAHigherTopScoreIsKeptAndUploaded()
    {
        GameDataManager.SetTopScore(120);
        GameDataManager.SetTopScore(80);
        // Only the first call raises the score: 80 is lower and the second 120 merely equals it,
        // so exactly one upload line appears.
        GameDataManager.SetTopScore(120);

        Assert.Equal(120, GameDataManager.TopScore);
        Assert.Single(output.ToString().Split('\n'), line => line.Contains("uploaded"));
    }

    [Fact]
    public void PriceByTierClampsTheTier()
    {
        Assert.Equal(0, GameDataManager.GetPriceByTier(-1));
        Assert.Equal(500, GameDataManager.GetPriceByTier(3));
        // Out-of-range tiers clamp: -1 prices at 0 and 7 at the top price of 2500.
        Assert.Equal(2500, GameDataManager.GetPriceByTier(7));
    }

    [Fact]
    public void RefreshGiftStartsTheCooldownAndSchedulesTheLocalizedNotification()
    {
        LocalizationManager.CurrentLanguage = "Chinese";
        Assert.False(GameDataManager.IsGiftInCoolDown());

        GameDataManager.RefreshGift();

        Assert.True(GameDataManager.IsGiftInCoolDown());
        // Six hours is 21600 seconds; the lower bound leaves 10 seconds for time passing during
        // the test.
        Assert.InRange(GameDataManager.GetGiftRemainTimeSeconds(), 21590, 21600);
        Assert.Equal(1, GameDataManager.Gift_Opened_Count);
        var expectedTime = (DateTime.Now.AddHours(6)).ToString("yyyy-MM-dd HH");
        // The text comes from the Chinese translation, and the scheduled time is six hours ahead,
        // formatted to the hour.
        Assert.StartsWith("礼物准备好了: 你的免费礼物", NotificationManager.scheduled.Last());
        Assert.Contains(expectedTime, NotificationManager.scheduled.Last());

        GameDataManager.CleanGiftCD();
        Assert.False(GameDataManager.IsGiftInCoolDown());
        LocalizationManager.CurrentLanguage = "English";
    }

    [Fact]
    public void GiftAmountIsFixedInTheTutorialAndRandomAfterItAndDoubles()
    {
        GameDataManager.GenerateGiftCurrency();
        Assert.Equal(100, GameDataManager.GiftBonusCurrencyAmount);

        GameDataManager.isShowTutorial = false;
        GameDataManager.GenerateGiftCurrency();
        var amount = GameDataManager.GiftBonusCurrencyAmount;
        // Outside the tutorial the amount lies between 40 and 59.
        Assert.InRange(amount, 40, 59);
        GameDataManager.DoubleGiftCurrency();
        Assert.Equal(amount * 2, GameDataManager.GiftBonusCurrencyAmount);
    }

    [Fact]
    public void SnapshotRestoresTheSavedDataThroughJsonAndBytes()
    {
        GameDataManager.AddCurrency(300);
        GameDataManager.SetTopScore(42);
        GameDataManager.UnLockSkin(2);
        GameDataManager.RegistShapePlayed(ShapeType.Star);
        GameController.openAppTime = DateTime.Now.AddMinutes(-5);
        GameDataManager.SaveToCloud();
        // Setting openAppTime five minutes back makes the save add about five minutes of play
        // time.
        Assert.InRange(GameDataManager.Total_Play_Duration.TotalMinutes, 5, 6);
        Assert.Equal(DateTime.Now.Date, GameDataManager.LastSaveDate.Date);
        var bytes = PlayerDataSnapshot.StringToByteArray(PlayerDataSnapshot.LoadFromPlayerPref().ToJSON());

        GameDataManager.SpendCurrency(300);
        GameDataManager.SetTopScore(99);
        // Clears the flag the Star shape is expected to have set, so the restore must bring it
        // back.
        GameDataBridge.SetBool("shape_played_7", false);
        GameDataManager.SaveToCloud();
        PlayerDataSnapshot.SetPlayerprefToSnapShot(PlayerDataSnapshot.GetPlayerSnapshotFromByteArray(bytes));

        Assert.Equal(300, GameDataManager.CURRENCY);
        Assert.Equal(42, GameDataManager.TopScore);
        Assert.True(GameDataManager.GetSkinAvailable(2));
        Assert.False(GameDataManager.GetSkinAvailable(3));
        Assert.True(GameDataBridge.GetBool("shape_played_7", false));
        Assert.False(GameDataManager.IsGiftInCoolDown());
        Assert.InRange(GameDataManager.Total_Play_Duration.TotalMinutes, 5, 6);
    }
}
