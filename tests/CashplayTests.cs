/*
 * Runs cash matches of the big dice stage as if the native SDK had started them. StartMatch calls
 * the adapter's started callback from the title, optionally replaces the seed, and taps Start.
 * PlayMatch taps the better set each round and records the first set's score for each hand. Tests
 * check the seed taken from the id, the same hands replayed for the same id, a single start, a
 * forfeit on pause, and a tied round thrown again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CashplayTests
{
    [Fact]
    public void ThePromotionsCashButtonFindsNoPaidEntryAndReturnsToTheTitle()
    {
        World.Start("BigDicePromotion");
        GameSetting.PromotionType = PromoType.Cashplay;
        World.Run("wait 0.1", "tap CashplayBtn", "wait 1.2");
        Assert.Contains("Cashplay: a paid entry is needed; none is made here", World.Log);
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);
        Assert.False(GameSetting.isCashplay);
    }

    // A match as the native SDK would start it after a paid entry: only a test's own call does this.
    static BigDiceStage StartMatch(string id, int? seed = null)
    {
        World.Start("BigDiceTitle");
        World.Run("wait 0.1");
        GameSetting.gameMode = GameMode.BIG_CASHPLAY;
        GameObject.Find("CashplayAdapter").GetComponent<CashplayAdapter>().onGameStarted(id);
        // A given seed replaces the one taken from the id, after the callback and before the stage
        // loads.
        if (seed.HasValue) GameSetting.RanSeed = seed.Value;
        World.Run("wait 1.2");
        Assert.Equal("BigDiceStageTwo", Application.loadedLevelName);
        World.Run("wait 0.1", "tap StartBtn");
        return World.Find<BigDiceStage>("BigDiceStage");
    }

    static List<int> PlayMatch(BigDiceStage stage)
    {
        List<int> hands = new List<int>();
        // The stage is tested as a Unity object, which turns false once destroyed, so the loop
        // stops if the scene goes. It also stops at result or after 60 seconds.
        for (int i = 0; i < 600 && stage && stage.gamePhase != BigDiceStage.GamebitPhase.PHASE_RESULT; i++)
        {
            World.Run("wait 0.1");
            // A hand is recorded and tapped only in play, with scores present and the first die at
            // unit scale, which is taken here as the dice having landed.
            if (stage.gamePhase == BigDiceStage.GamebitPhase.PHASE_PLAY && stage.ScoreList.Count > 0 && stage.DiceSets[0].playerDice[0].transform.localScale == Vector3.one)
            {
                hands.Add(stage.DiceSets[0].DiceScore);
                World.Run("tap " + (stage.DiceSets[0].DiceScore > stage.DiceSets[1].DiceScore ? "DiceSet1" : "DiceSet2"));
            }
        }
        return hands;
    }

    [Fact]
    public void AStartedMatchIsSeededFromItsIdPlaysTwentyRoundsAndReportsTheScore()
    {
        BigDiceStage stage = StartMatch("match-42");
        Assert.True(GameSetting.isCashplay);
        // "match-42" by hash * 31 + char: the same seed in every run.
        Assert.Equal(296862598, GameSetting.RanSeed);
        // Both ad banners are expected to be hidden during a match.
        Assert.True(AdmobAd.Instance().bannerHidden && AppleIAd.Instance().bannerHidden);
        // Escape does not pause a match.
        World.Run("key Escape");
        Assert.False(stage.isPause);
        List<int> hands = PlayMatch(stage);
        // Twenty hands mean one tap for each of twenty rounds.
        Assert.Equal(20, hands.Count);
        World.Run("wait 1.2");
        Assert.Contains("Cashplay: score " + stage.TotalScore + " reported for match match-42", World.Log);
        Assert.True(stage.TotalScore > 20);
        World.Run("wait 0.1");
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);

        // A second match with the same id must replay the same hands.
        Assert.Equal(hands, PlayMatch(StartMatch("match-42")));
    }

    [Fact]
    public void AMatchStartedAfterSeveralArrivalsAtTheTitleStartsOnce()
    {
        World.Start("BigDiceTitle");
        for (int i = 0; i < 3; i++)
            World.Run("wait 2.5", "tap TutorialBtn", "wait 3.5", "tap P1Btn", "wait 1", "tap P2Btn", "wait 2");
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);
        World.Log.Clear();
        GameObject.Find("CashplayAdapter").GetComponent<CashplayAdapter>().onGameStarted("match-1");
        World.Run("wait 1.2");
        // One start line and one scene line show that the repeated arrivals did not start the
        // match more than once.
        Assert.Single(World.Log, l => l.StartsWith("Game started"));
        Assert.Single(World.Log, l => l.StartsWith("== scene"));
    }

    [Fact]
    public void PausingTheAppDuringAMatchForfeitsIt()
    {
        StartMatch("match-7");
        // A resume alone does not forfeit. The pause that follows does.
        World.Run("wait 0.5", "resume", "wait 0.1");
        Assert.DoesNotContain(World.Log, l => l.Contains("forfeited"));
        World.Run("pause", "wait 0.1");
        Assert.Contains("Cashplay: match match-7 forfeited", World.Log);
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);
    }

    [Fact]
    public void ATieInASeededRoundIsThrownAgainWithNewNumbers()
    {
        // A seed whose first ten faces give both sets the same hand.
        int seed = Enumerable.Range(0, 100000).First(s =>
        {
            System.Random r = new System.Random(s);
            int[] faces = Enumerable.Range(0, 10).Select(i => 1 + r.Next(6)).ToArray();
            return faces.Take(5).OrderBy(f => f).SequenceEqual(faces.Skip(5).OrderBy(f => f));
        });
        BigDiceStage stage = StartMatch("tie", seed);
        // After 3.3 seconds round 1 is expected to show unequal scores, so the tie was thrown
        // again.
        World.Run("wait 3.3");
        Assert.Equal(1, stage.curRound);
        Assert.NotEqual(stage.DiceSets[0].DiceScore, stage.DiceSets[1].DiceScore);
    }
}
