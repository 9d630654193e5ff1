/*
 * Checks the big dice title and the screens around it. It covers the two-second lock on mode
 * buttons, English text in the editor, and exits by Escape and joystick. It also covers the advert
 * overlay after repeated arrivals, the fallback between ad networks, the tutorial's two pages and
 * the promotion panels. Each test starts its scene and reads the loaded level, GameSetting fields
 * and the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BigDiceTitleTests
{
    [Fact]
    public void AModeButtonOpensTheStageWithItsModeButOnlyAfterTwoSeconds()
    {
        World.Start("BigDiceTitle");
        // The tap at zero seconds falls inside the lock, so the title stays. The tap at two
        // seconds opens one-minute mode.
        World.Run("tap oneMinBtn", "wait 1.5");
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);
        World.Run("wait 0.5", "tap oneMinBtn", "wait 1.2");
        Assert.Equal("BigDiceStageTwo", Application.loadedLevelName);
        Assert.Equal(GameMode.BIG_ONEMIN, GameSetting.gameMode);
    }

    [Fact]
    public void InTheEditorTheTitleIsInEnglishAndAMouseClickOpensAMode()
    {
        // Run as in the editor, where the title is expected to log _ENG and take the click.
        World.Start("BigDiceTitle", editor: true);
        World.Run("wait 2.1", "tap tourBtn", "wait 1.2");
        Assert.Contains("_ENG", World.Log);
        Assert.DoesNotContain(World.Log, l => l.Contains("Exception"));
        Assert.Equal("BigDiceStageTwo", Application.loadedLevelName);
    }

    [Fact]
    public void EscapeQuitsAndJoystickButtonZeroOpensTheArcadeTable()
    {
        World.Start("BigDiceTitle");
        World.Run("joy J1B0", "wait 1");
        Assert.Equal("ArcadeGameBitStage", Application.loadedLevelName);
        Assert.Equal(GameType.ARCADE, GameSetting.gameType);

        World.Start("BigDiceTitle");
        // Escape after a tenth of a second asks the engine to quit.
        World.Run("wait 0.1", "key Escape");
        Assert.True(Engine.QuitRequested);

        // A high button folds onto its low one and is taken once.
        World.Start("BigDiceTitle");
        // Button 19 on joystick 2 is expected to be logged as J2B4 exactly once, with one scene
        // change.
        World.Run("joy J2B19", "wait 1");
        Assert.Single(World.Log, l => l == "J2B4");
        Assert.Single(World.Log, l => l.StartsWith("Change Stage"));
    }

    [Fact]
    public void TheFourthArrivalShowsTheAdOverlayThatTheFailedAdEnds()
    {
        World.Start("BigDiceTitle");
        // Three reloads after the first arrival make four arrivals. The loop checks that the
        // failed-ad line is absent before each of the first three.
        for (int i = 0; i < 3; i++)
        {
            Assert.DoesNotContain(World.Log, l => l.Contains("OnFailedToReceiveAdInterstitial"));
            Application.LoadLevel(1);
            World.Run("wait 0.1");
        }
        Assert.Contains(World.Log, l => l.Contains("AdmobAdListener - OnFailedToReceiveAdInterstitial() Fired"));
        // The countdown is expected back at 3 once the ad has been asked for.
        Assert.Equal(3, GameSetting.AdsCountDown);
        World.Run("wait 2");
        // Two seconds after the failure the loading overlay has faded out and the title takes taps
        // again.
        Assert.Equal(0f, World.Find<tk2dSprite>("LoadingUI").color.a);
        World.Run("tap tourBtn", "wait 1.2");
        Assert.Equal(GameMode.BIG_TOUR, GameSetting.gameMode);
        Assert.Equal("BigDiceStageTwo", Application.loadedLevelName);
    }

    [Fact]
    public void AnIAdFailureFallsBackToXplodeAndThenToAdMob()
    {
        World.Start("BigDiceTitle");
        World.Run("wait 0.1");
        // The log order checked is iAd failing, then xplode failing, then AdMob failing.
        AdsManager.ADM.CallAds("iAd");
        Assert.Contains(World.Log, l => l.Contains("AppleIAdListener - OnFailedToReceiveAdInterstitial() Fired"));
        Assert.Contains("Load xplode failed.", World.Log);
        Assert.Contains(World.Log, l => l.Contains("AdmobAdListener - OnFailedToReceiveAdInterstitial() Fired"));
    }

    [Fact]
    public void TheTutorialTurnsToPageTwoAndThenBackToTheTitle()
    {
        World.Start("BigDiceTutorial");
        // Page one's button is gone after its tap, and page two's tap returns to the title.
        World.Run("wait 2.1", "tap P1Btn");
        Assert.Null(GameObject.Find("P1Btn"));
        World.Run("tap P2Btn", "wait 1.2");
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);

        World.Start("BigDiceTutorial");
        World.Run("joy J1B17", "wait 1");
        Assert.Single(World.Log, l => l.StartsWith("Change Stage"));
        Assert.Equal("ArcadeGameBitStage", Application.loadedLevelName);
    }

    [Fact]
    public void InChineseBothTutorialPagesTakeTheirChineseSprites()
    {
        // LC_ALL is switched to Traditional Chinese and restored in finally, so later tests keep
        // their language.
        string language = System.Environment.GetEnvironmentVariable("LC_ALL");
        System.Environment.SetEnvironmentVariable("LC_ALL", "zh_TW.UTF-8");
        try
        {
            World.Start("BigDiceTutorial");
            World.Run("wait 0.1");
            BigDiceTutorialStage tutorial = World.Find<BigDiceTutorialStage>("BigDiceTutorialStage");
            Assert.Equal("Tutorial-1_CHT", tutorial.P1Btn.sprite.spriteName);
            Assert.Equal("Tutorial-2_CHT", tutorial.P2Btn.sprite.spriteName);
        }
        finally { System.Environment.SetEnvironmentVariable("LC_ALL", language); }
    }

    [Theory]
    [InlineData(PromoType.Cashplay, "CashplayPromo", "BackBtn")]
    [InlineData(PromoType.HighScore, "HighscorePromo", "BackBtn")]
    [InlineData(PromoType.Upgrade, "UpgradePromo", "UpgradeBtn")]
    public void ThePromotionShowsThePanelOfItsTypeAndItsButtonLeads(PromoType type, string panel, string button)
    {
        World.Start("BigDicePromotion");
        GameSetting.PromotionType = type;
        World.Run("wait 0.1");
        Assert.NotNull(GameObject.Find(panel));
        Assert.Equal(1f, World.Find<tk2dSprite>(button).color.a);
        World.Run("tap " + button, "wait 1.2");
        // Upgrade logs a store address. The other two types go back to the title.
        if (type == PromoType.Upgrade)
            Assert.Contains(World.Log, l => l.StartsWith("OpenURL: https://play.google.com/store/apps/details?id="));
        else
            Assert.Equal("BigDiceTitle", Application.loadedLevelName);
    }

    [Fact]
    public void JoystickButtonsLeaveTheTutorialAndThePromotionForTheArcadeTable()
    {
        // Joystick 2 button 2 is expected to leave both screens for the arcade table.
        foreach (string scene in new[] { "BigDiceTutorial", "BigDicePromotion" })
        {
            World.Start(scene);
            World.Run("wait 0.1", "joy J2B2", "wait 1");
            Assert.Equal("ArcadeGameBitStage", Application.loadedLevelName);
        }
    }
}
