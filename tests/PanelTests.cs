/*
 * Drives the built scene through its panels and views: the menu at start, credits links, language
 * choice, the VIP ad button, two line-drawing animations and the rate-us prompt. Each test starts
 * the game, finds objects by name, and checks either their state or what the game printed to the
 * captured console.
 */
using System.Linq;
using System.Reflection;
using FMODUnity;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : SceneTest
{
    [Fact]
    public void StartOpensTheMenuWithTheStarterSkinAndTheSavedMute()
    {
        StartGame();

        Assert.True(IsShown("menu"));
        Assert.False(IsShown("credits"));
        Assert.Contains("event:/Music/Main starts", output.ToString());
        Assert.False(RuntimeManager.isMuted);
        Assert.True(GameDataManager.GetSkinAvailable(0));
        Assert.Equal(0, GameController.skinManager.currentSkinID);

        // A second start after Host.Reset reads the mute flag and the last skin saved here; with
        // skin 2 saved as the last skin, the starter skin 0 is not unlocked.
        Host.Reset();
        GameDataManager.IsAudioMute = true;
        GameDataManager.UnLockSkin(2);
        GameDataManager.SetLastSkinID(2);
        StartGame();

        Assert.True(RuntimeManager.isMuted);
        Assert.False(GameDataManager.GetSkinAvailable(0));
        Assert.Equal(2, GameController.skinManager.currentSkinID);
    }

    [Fact]
    public void CreditsOpensAddressesAndGoesBackToTheMenu()
    {
        StartGame();
        UIManager.SwitchUITo("credits");
        var credits = Find<CreditsPanel>("credits");

        credits.OnURL("https://example.org");
        credits.OnEmail("a@example.org");
        Program.Run("key Escape");

        Assert.Contains("MusicState = 1", output.ToString());
        Assert.Contains("OpenURL: https://example.org", output.ToString());
        // An email address is opened as a mailto link.
        Assert.Contains("OpenURL: mailto:a@example.org", output.ToString());
        Assert.True(IsShown("menu"));
    }

    [Fact]
    public void LanguageSwitchesOnlyToADefinedLanguage()
    {
        StartGame();
        UIManager.SwitchUITo("language");
        var panel = Find<LanguageUIPanel>("language");

        panel.SetLanguage("Chinese");
        // An undefined language name is ignored, so Chinese stays current.
        panel.SetLanguage("Klingon");

        Assert.Equal("Chinese", LocalizationManager.CurrentLanguage);
        Assert.Equal("礼物准备好了", ScriptLocalization.notification_title);
        Program.Run("key Escape");
        Assert.True(IsShown("menu"));
        // Restores English before the test ends.
        panel.SetLanguage("English");
    }

    [Fact]
    public void AdButtonShowsTheVipLookOnlyForVip()
    {
        StartGame();
        var view = Find<UIAdButtonView>("bonusad");
        Assert.True(ChildOf(view, "normallook").activeSelf);
        Assert.False(ChildOf(view, "viplook").activeSelf);

        AdManager.isVIP = true;
        // Deactivating and reactivating the object makes Unity run its enable handling again,
        // which picks up the VIP flag; resetting the flag before the asserts shows the look is not
        // re-read afterwards.
        view.gameObject.SetActive(false);
        view.gameObject.SetActive(true);
        AdManager.isVIP = false;

        Assert.False(ChildOf(view, "normallook").activeSelf);
        Assert.True(ChildOf(view, "viplook").activeSelf);
    }

    [Fact]
    public void LineRendererViewDrawsThePartOfThePolylineAsked()
    {
        StartGame();
        var view = Find<LineRendererView>("line");
        var line = view.GetComponent<LineRenderer>();

        view.progress = 0;
        Host.Step();
        // Zero progress disables the renderer outright.
        Assert.False(line.enabled);

        view.progress = 0.3f;
        Host.Step();
        Assert.True(line.enabled);
        // At 0.3 the line stops at x = 1.2, keeping the whole first segment and cutting into the
        // second.
        Assert.Equal(new[] { "(0.00, 0.00, 0.00)", "(1.00, 0.00, 0.00)", "(1.20, 0.00, 0.00)" }, Points(line));

        // A length above the polyline's own still ends at its last point.
        typeof(LineRendererView).GetField("_lengh", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, 5f);
        view.progress = 1;
        Host.Step();
        Assert.Equal("(4.00, 0.00, 0.00)", Points(line).Last());
        Assert.Equal(5, line.positionCount);
    }

    [Fact]
    public void PuzzleLineGrowsThenBendsRoundTheSquare()
    {
        StartGame();
        var puzzle = Find<LineRendererPuzzleAnimation>("puzzle");
        var line = puzzle.GetComponent<LineRenderer>();

        puzzle.progress = 0.5f;
        Host.Step();
        // Halfway, the line is a single straight segment two units long.
        Assert.Equal(new[] { "(0.00, 0.00, 0.00)", "(0.00, 2.00, 0.00)" }, Points(line));

        puzzle.progress = 1.5f;
        Host.Step();
        // Past 1 the line bends: up one unit, right one, then on to x = 3.
        Assert.Equal(new[] { "(0.00, 0.00, 0.00)", "(0.00, 1.00, 0.00)", "(1.00, 1.00, 0.00)", "(3.00, 1.00, 0.00)" }, Points(line));
    }

    [Fact]
    public void RatePromptWaitsOutLaterOrTheBackKeyAndEndsWithRate()
    {
        StartGame();
        UIManager.SwitchUITo("gameover");
        var rate = Find<RateUsPanel>("rateus");

        Assert.NotNull(rate.OpenPanel());
        // Later starts a ten-step cooldown: nine decrements keep the prompt closed and the tenth
        // lets it open again.
        rate.Later();
        for (int i = 0; i < 9; i++)
            RateUsPanel.SubstractCD();
        Assert.Null(rate.OpenPanel());
        RateUsPanel.SubstractCD();
        Assert.NotNull(rate.OpenPanel());

        // The back key is logged as Later, and the prompt can't open right after it.
        Program.Run("key Escape");
        Assert.Contains("RateUsResult=Later", output.ToString());
        Assert.Null(rate.OpenPanel());

        for (int i = 0; i < 10; i++)
            RateUsPanel.SubstractCD();
        rate.Rate();
        Assert.Contains("OpenURL: market://details?id=com.example.puzzle", output.ToString());
        Assert.Contains("RateUsResult=Rate", output.ToString());
        // After Rate the prompt no longer opens.
        Assert.Null(rate.OpenPanel());
    }

    /// <summary>
    /// Positions are compared as Vector3 strings, so the asserts match on their two-decimal text.
    /// </summary>
    static string[] Points(LineRenderer line)
    {
        return Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).ToString()).ToArray();
    }
}
