/*
 * Plays the big dice stage in each mode by tapping the dice set with the better or worse score,
 * then checks the round, score, timers, result board and saved best scores. Begin opens the stage,
 * sets the mode before Start is tapped and waits for the first throw. NextPlay waits until play
 * has scores to compare. Set turns the wanted outcome into the name of the set to tap. The right
 * set is read from the live scores, so the tests hold for any throw.
 */
using System;
using UnityEngine;
using Xunit;

public class BigDiceStageTests
{
    /// <summary>
    /// linger is how long the start screen stays up before Start. It is written with the invariant
    /// culture so that 0.1 never becomes 0,1 in the wait command.
    /// </summary>
    static BigDiceStage Begin(GameMode mode, float linger = 0.1f)
    {
        World.Start("BigDiceStageTwo");
        GameSetting.gameMode = mode;
        World.Run("wait " + linger.ToString(System.Globalization.CultureInfo.InvariantCulture), "tap StartBtn");
        BigDiceStage stage = World.Find<BigDiceStage>("BigDiceStage");
        NextPlay(stage);
        return stage;
    }

    // Runs to the next throw and lets the dice land.
    static void NextPlay(BigDiceStage stage)
    {
        // Waits up to 20 seconds for play with a filled score list, then 0.3 seconds more for the
        // dice to land.
        for (int i = 0; i < 200 && (stage.gamePhase != BigDiceStage.GamebitPhase.PHASE_PLAY || stage.ScoreList.Count == 0); i++)
            World.Run("wait 0.1");
        World.Run("wait 0.3");
    }

    static string Set(BigDiceStage stage, bool better)
    {
        // On equal scores the first set counts as not better, so asking for the better set gives
        // DiceSet2.
        bool firstBetter = stage.DiceSets[0].DiceScore > stage.DiceSets[1].DiceScore;
        return firstBetter == better ? "DiceSet1" : "DiceSet2";
    }

    static string Text(string name) { return World.Find<tk2dTextMesh>(name).text; }

    [Fact]
    public void OneLifeScoresOnePlusTheRoundAndEndsOnAWrongTap()
    {
        BigDiceStage stage = Begin(GameMode.BIG_ONELIFE);
        Assert.Equal("1/20", Text("Text_Round"));
        // A right tap in round 1 scores 1 plus the round, which is 2. The play clock is expected
        // at 4.9 seconds.
        World.Run("tap " + Set(stage, true));
        Assert.Equal(2, stage.TotalScore);
        Assert.Equal(4.9f, stage.CountDownTime_Play, 3);
        NextPlay(stage);
        // Round 2 adds 1 + 2 = 3, so the total is 5.
        World.Run("tap " + Set(stage, true));
        Assert.Equal(5, stage.TotalScore);
        NextPlay(stage);
        // After a wrong tap the result is not shown within 1.4 seconds, but it is by 2.9 seconds.
        World.Run("tap " + Set(stage, false), "wait 1.4");
        Assert.NotEqual(BigDiceStage.GamebitPhase.PHASE_RESULT, stage.gamePhase);
        World.Run("wait 1.5");
        Assert.Equal(BigDiceStage.GamebitPhase.PHASE_RESULT, stage.gamePhase);
        Assert.Equal("Result_1LifeMode", World.Find<tk2dSprite>("ResultTitle").spriteName);
        Assert.Equal("Score : 5", Text("ResultText_Score"));
        Assert.Equal("Best : 5", Text("ResultText_Best"));
        Assert.Equal(5, PlayerPrefs.GetInt("OneLifeHighScore"));
        Assert.Equal(5, GameSetting.LastGameScore);
        // The result board's buttons, moved out of the hidden pause set, wake and fade in.
        World.Run("wait 1");
        Assert.Equal(1f, World.Find<tk2dSprite>("MiddleCenter/RestartBtn").color.a);
        Assert.Equal(1f, World.Find<tk2dSprite>("MiddleCenter/quitButton").color.a);
    }

    [Fact]
    public void OneLifeEndsOnTimeOutAndABestThatIsNotBeatenStays()
    {
        World.Start("BigDiceStageTwo");
        PlayerPrefs.SetInt("OneLifeHighScore", 7);
        GameSetting.gameMode = GameMode.BIG_ONELIFE;
        // No set is tapped, so the run ends on the clock.
        World.Run("wait 0.1", "tap StartBtn", "wait 3.2", "wait 5", "wait 1.5");
        BigDiceStage stage = World.Find<BigDiceStage>("BigDiceStage");
        Assert.Equal(BigDiceStage.GamebitPhase.PHASE_RESULT, stage.gamePhase);
        Assert.Equal("GameOver", World.Find<tk2dSprite>("RightWrongUI").spriteName);
        // The stored best of 7 is higher than this run's score, so it is shown and kept.
        Assert.Equal("Best : 7", Text("ResultText_Best"));
        Assert.Equal(7, PlayerPrefs.GetInt("OneLifeHighScore"));
    }

    [Fact]
    public void OneMinuteCostsASecondForAWrongTapAndEndsAfterSixtySeconds()
    {
        // Time on the start screen is not taken from the minute.
        BigDiceStage stage = Begin(GameMode.BIG_ONEMIN, 10);
        // A wrong tap scores nothing and shows the minus-one-second message.
        World.Run("tap " + Set(stage, false));
        Assert.Equal("minus1sec", World.Find<tk2dSprite>("MessageUI").spriteName);
        Assert.Equal(0, stage.TotalScore);
        NextPlay(stage);
        World.Run("tap " + Set(stage, true));
        // The right tap in round 2 adds 1 + 2, so the total is 3.
        Assert.Equal(3, stage.TotalScore);
        for (int i = 0; i < 70 && stage.gamePhase != BigDiceStage.GamebitPhase.PHASE_RESULT; i++) World.Run("wait 1");
        // 10 seconds on the start screen plus the minute, less the lost second, comes to about 69
        // seconds of game time.
        Assert.InRange(Time.time, 65f, 72f);
        World.Run("wait 1.2");
        Assert.Equal("Result_1MinMode", World.Find<tk2dSprite>("ResultTitle").spriteName);
        Assert.Equal(3, PlayerPrefs.GetInt("OneMinHighScore"));
    }

    [Fact]
    public void TourScoresCombosCountsATimeOutWrongAndEndsAfterTwentyRounds()
    {
        BigDiceStage stage = Begin(GameMode.BIG_TOUR);
        World.Run("tap " + Set(stage, true));
        NextPlay(stage);
        // Two right taps in a row total 3 and show the combo message.
        World.Run("tap " + Set(stage, true));
        Assert.Equal(3, stage.TotalScore);
        Assert.Equal("Combo", World.Find<tk2dSprite>("MessageUI").spriteName);
        NextPlay(stage);
        // Three seconds with no tap count as wrong and reset the combo.
        World.Run("wait 3");
        Assert.Equal("Wrong", World.Find<tk2dSprite>("RightWrongUI").spriteName);
        Assert.Equal(0, stage.ComboTimes);
        // A tap in that round after the time-out adds nothing.
        World.Run("tap " + Set(stage, true));
        Assert.Equal(3, stage.TotalScore);
        // The remaining rounds pass untapped, so the saved best is 3 and the round count stops at
        // 20.
        for (int i = 0; i < 120 && stage.gamePhase != BigDiceStage.GamebitPhase.PHASE_RESULT; i++) World.Run("wait 1");
        Assert.Equal(20, stage.curRound);
        World.Run("wait 1.2");
        Assert.Equal("Result_TourGame", World.Find<tk2dSprite>("ResultTitle").spriteName);
        Assert.Equal(3, PlayerPrefs.GetInt("TourGameHighScore"));
    }

    [Fact]
    public void PauseStopsScoringAndResumeRestartAndQuitWork()
    {
        BigDiceStage stage = Begin(GameMode.BIG_TOUR);
        World.Run("tap PauseBtn");
        Assert.True(stage.isPause);
        Assert.NotNull(GameObject.Find("PauseBtnSet"));
        // While paused, a right tap scores nothing.
        World.Run("tap " + Set(stage, true));
        Assert.Equal(0, stage.TotalScore);
        // Escape while paused resumes. A second Escape pauses again, and the resume button
        // resumes.
        World.Run("key Escape");
        Assert.False(stage.isPause);
        World.Run("key Escape", "tap ResumeBtn");
        Assert.False(stage.isPause);
        // Restart reloads the scene, so a new stage object has to be found afterwards.
        World.Run("tap PauseBtn", "tap RestartBtn", "wait 1.2");
        Assert.False(World.Find<BigDiceStage>("BigDiceStage") == stage);
        Assert.Equal("BigDiceStageTwo", Application.loadedLevelName);
        stage = World.Find<BigDiceStage>("BigDiceStage");
        // Escape on the start screen does not pause.
        World.Run("wait 0.1", "key Escape");
        Assert.False(stage.isPause);
        World.Run("tap StartBtn");
        NextPlay(stage);
        // Escape pauses during play, and the quit button leaves for the title.
        World.Run("key Escape", "tap quitButton", "wait 0.1");
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);
    }
}
