using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests
{
    static GamebitStage Stage() { return World.Find<GamebitStage>("Stage"); }

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++) World.Run("wait 0.1");
        Assert.True(done());
    }

    static string Text(string name) { return World.Find<tk2dTextMesh>(name).text; }

    static bool Active(string name) { return GameObject.Find(name) != null; }

    static int[] Faces(GamebitPlayer seat) { return seat.playerDice.Select(d => d.diceNum).ToArray(); }

    // The title's route to a game: the mode's button, then single or duel play.
    static GamebitStage Play(GameMode mode, string type)
    {
        World.Start("TitleStage");
        string button = mode == GameMode.SLIP ? "slipDiceButton" : mode == GameMode.CLICK ? "clickDiceButton" : "pickDiceButton";
        World.Run("wait 0.5", "tap " + button, "wait 0.5", "tap " + type, "wait 0.5");
        Assert.Equal("GamebitStage", Application.loadedLevelName);
        return Stage();
    }

    [Fact]
    public void TitleShowsTheSavedValuesBrowsesWithWrapAndOpensTheSubMenu()
    {
        World.Start("TitleStage");
        UserData.instance.bonus = 12;
        UserData.instance.jp2 = 3;
        World.Run("wait 0.5");
        TitleStage title = World.Find<TitleStage>("TitleStage");
        Assert.Equal("1000", Text("chipTxt"));
        Assert.Equal("12", Text("bonusTxt"));
        Assert.Equal("JP\n3", Text("JP2"));
        World.Run("tap indexUp");
        Assert.Equal(-3, title.gameModeIndex);
        World.Run("tap indexDown");
        Assert.Equal(0, title.gameModeIndex);
        World.Run("drag 200,600 230,600", "drag 500,600 200,600", "wait 0.6");
        Assert.Equal(-1, title.gameModeIndex);
        Assert.Equal(360f, GameObject.Find("clickDiceButton").transform.position.x, 1);
        // With chips, the dimmed refill button does nothing.
        World.Run("tap addchipButton", "wait 0.4");
        Assert.Equal(1000, UserData.instance.chip);
        World.Run("tap clickDiceButton", "wait 0.3");
        Assert.Equal(GameMode.CLICK, GameSetting.gameMode);
        Assert.False(Active("clickDiceButton"));
        Assert.Equal("Title_ClickDice", World.Find<tk2dSprite>("titleBG").spriteName);
        World.Run("tap backMenuButton", "wait 0.4");
        Assert.True(Active("clickDiceButton"));
        Assert.False(Active("singlePlayButton"));
    }

    [Fact]
    public void WithoutChipsSinglePlayIsClosedAndTheRefillGivesTheDefault()
    {
        World.Start("TitleStage");
        UserData.instance.chip = 0;
        World.Run("wait 0.5", "tap slipDiceButton", "wait 0.3", "tap singlePlayButton", "wait 0.5");
        Assert.Equal("TitleStage", Application.loadedLevelName);
        World.Run("tap backMenuButton", "wait 0.4", "tap addchipButton", "wait 0.4");
        Assert.Equal(1000, UserData.instance.chip);
        Assert.Equal(1, UserData.instance.addChipTimes);
        Assert.Equal("1000", Text("chipTxt"));
    }

    [Fact]
    public void SinglePlayStakesCountsDownSlipsSettlesAndQuitsSaved()
    {
        GamebitStage stage = Play(GameMode.SLIP, "singlePlayButton");
        Assert.Equal(990, UserData.instance.chip);
        Assert.Equal(1, UserData.instance.bonus);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_STANDBY);
        World.Run("wait 0.2");
        Assert.Equal("Ready_3", World.Find<tk2dSprite>("conutDownHint").spriteName);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        GamebitPlayer user = stage.players[0], computer = stage.players[1];
        foreach (UIDice die in user.playerDice) die.diceNum = 2;
        World.Run("drag Player1/Dice1 Player1/Dice2 Player1/Dice3");
        Assert.NotEqual(new[] { 2, 2, 2, 2, 2 }, Faces(user));
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        World.Run("wait 1.2");
        int won = Math.Sign(user.diceScore - computer.diceScore);
        Assert.Equal(won == 1 ? 1010 : 990, UserData.instance.chip);
        Assert.Equal(won == -1 ? 1 : 0, UserData.instance.jp1);
        Assert.Equal(won == 1 ? 1 : 0, UserData.instance.singleWinNum);
        Assert.Equal(won == -1 ? 1 : 0, UserData.instance.singleLoseNum);
        Assert.Equal(1, UserData.instance.SingleGameNum);
        Assert.True(Active(won == 1 ? "singleWinImg" : won == -1 ? "singleLoseImg" : "drawImg"));
        if (won != 0) Assert.All(GameObject.FindGameObjectsWithTag("Chips"), c => Assert.Equal(won == 1 ? user.transform : computer.transform, c.transform.parent));
        World.Run("tap quitButton", "wait 0.1");
        Assert.Equal("TitleStage", Application.loadedLevelName);
        Assert.Equal(UserData.instance.chip, PlayerPrefs.GetInt("UserChip"));
        Assert.Equal(1, PlayerPrefs.GetInt("SingleGameNum"));
    }

    [Fact]
    public void PickModeRethrowsEachSecondUntilTheSeatStops()
    {
        GamebitStage stage = Play(GameMode.PICK, "singlePlayButton");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 1.1");
        GamebitPlayer user = stage.players[0];
        foreach (UIDice die in user.playerDice) die.diceNum = 2;
        World.Run("wait 1");
        Assert.NotEqual(new[] { 2, 2, 2, 2, 2 }, Faces(user));
        World.Run("tap Player1/Dice3");
        Assert.True(user.pickModeStop);
        int[] stopped = Faces(user);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        Assert.Equal(stopped, Faces(user));
    }

    [Fact]
    public void ClickModeRethrowsOnlyThePickedDiceAtTheEnd()
    {
        GamebitStage stage = Play(GameMode.CLICK, "singlePlayButton");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.2");
        GamebitPlayer user = stage.players[0];
        foreach (UIDice die in user.playerDice) die.diceNum = 2;
        World.Run("tap Player1/Dice1", "tap Player1/Dice2", "tap Player1/Dice2");
        Assert.Equal(1f, user.playerDice[0].pickArrow.sprite.color.a);
        Assert.Equal(0f, user.playerDice[1].pickArrow.sprite.color.a);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        Assert.Equal(new[] { 2, 2, 2, 2 }, Faces(user).Skip(1).ToArray());
        Assert.Equal(0f, user.playerDice[0].pickArrow.sprite.color.a);
    }

    [Fact]
    public void ADrawPaysNothingAndFeedsNoJackpot()
    {
        GamebitStage stage = Play(GameMode.SLIP, "singlePlayButton");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        for (int i = 0; i < 5; i++) stage.players[0].playerDice[i].diceNum = stage.players[1].playerDice[i].diceNum;
        stage.players[0].calculateDiceScore();
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        World.Run("wait 1.2");
        Assert.True(Active("drawImg"));
        Assert.Equal(990, UserData.instance.chip);
        Assert.Equal(0, UserData.instance.jp1 + UserData.instance.singleWinNum + UserData.instance.singleLoseNum);
        Assert.Equal(1, UserData.instance.SingleGameNum);
    }

    [Fact]
    public void HandsRankByKindThenByFaceWithOneHighest()
    {
        World.Start("GamebitStage");
        GamebitPlayer seat = World.Find<GamebitPlayer>("Player1");
        int[][] hands =
        {
            new[] { 2, 2, 2, 2, 2 }, new[] { 6, 6, 6, 6, 6 }, new[] { 1, 1, 1, 1, 1 }, // five of a kind, 1 highest
            new[] { 2, 3, 4, 5, 6 }, new[] { 1, 2, 3, 4, 5 },                      // flush
            new[] { 3, 3, 3, 3, 1 }, new[] { 1, 1, 1, 1, 2 },                      // four of a kind
            new[] { 2, 2, 2, 1, 1 }, new[] { 1, 1, 1, 2, 2 },                      // full house
            new[] { 2, 2, 2, 3, 4 }, new[] { 6, 6, 6, 3, 4 },                      // three of a kind
            new[] { 2, 2, 3, 3, 4 }, new[] { 2, 2, 1, 1, 3 }, new[] { 6, 6, 1, 1, 3 }, // two pair
            new[] { 2, 2, 3, 4, 5 }, new[] { 1, 1, 3, 4, 5 },                      // one pair
            new[] { 2, 3, 4, 6, 1 }, new[] { 3, 4, 5, 6, 1 },                      // none
        };
        int[] scores = hands.Select(h =>
        {
            for (int i = 0; i < 5; i++) seat.playerDice[i].diceNum = h[i];
            seat.calculateDiceScore();
            return seat.diceScore;
        }).ToArray();
        int[] order = { 16, 17, 14, 15, 11, 12, 13, 9, 10, 7, 8, 5, 6, 3, 4, 0, 1, 2 };
        for (int i = 1; i < order.Length; i++) Assert.True(scores[order[i]] > scores[order[i - 1]], string.Join(",", hands[order[i]]));
    }
}
