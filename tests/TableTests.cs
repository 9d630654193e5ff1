/*
 * Drives the dice game through its scenes and checks the results on screen objects, `UserData`
 * fields and `PlayerPrefs`. Each test starts a fresh world with `World.Start`, either directly or
 * through `Play`. Tests then feed the game text commands such as tap, drag and wait. They
 * sometimes set dice faces or other fields between frames to force a case, before polling with
 * `Until` for the phase they need. Tests do not run in parallel, because the world resets shared
 * statics and gives each test a new prefs file.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests
{
    /// <summary>
    /// The stage is looked up by the scene object name "Stage", so this only works after the game
    /// scene has loaded.
    /// </summary>
    static GamebitStage Stage() { return World.Find<GamebitStage>("Stage"); }

    static void Until(Func<bool> done)
    {
        // Polls at most 400 times with 0.1 game seconds between checks, about 40 seconds. The
        // assertion after the loop turns a timeout into a test failure rather than letting the
        // test carry on in the wrong phase.
        for (int i = 0; i < 400 && !done(); i++) World.Run("wait 0.1");
        Assert.True(done());
        // The phase's setup runs on the frame after it is set.
        World.Run("wait 0.1");
    }

    static string Text(string name) { return World.Find<tk2dTextMesh>(name).text; }

    /// <summary>
    /// `GameObject.Find` skips inactive objects, so this is true only while an active object of
    /// that name exists.
    /// </summary>
    static bool Active(string name) { return GameObject.Find(name) != null; }

    /// <summary>
    /// Copies the faces into a new array, so a later comparison sees the faces at this moment, not
    /// the live dice.
    /// </summary>
    static int[] Faces(GamebitPlayer seat) { return seat.playerDice.Select(d => d.diceNum).ToArray(); }

    // The title's route to a game: the mode's button, then single or duel play.
    static GamebitStage Play(GameMode mode, string type)
    {
        World.Start("TitleStage");
        // Any mode other than SLIP or CLICK falls through to the pick button.
        string button = mode == GameMode.SLIP ? "slipDiceButton" : mode == GameMode.CLICK ? "clickDiceButton" : "pickDiceButton";
        // The type is the name of the button pressed on the sub menu, "singlePlayButton" or
        // "duelPlayButton".
        World.Run("wait 0.5", "tap " + button, "wait 0.5", "tap " + type, "wait 0.5");
        Assert.Equal("GamebitStage", Application.loadedLevelName);
        return Stage();
    }

    [Fact]
    public void TitleShowsTheSavedValuesBrowsesWithWrapAndOpensTheSubMenu()
    {
        World.Start("TitleStage");
        // Set before the wait so the title's texts show them; the chip count of 1000 comes from
        // the empty prefs file.
        UserData.instance.bonus = 12;
        UserData.instance.jp2 = 3;
        World.Run("wait 0.5");
        TitleStage title = World.Find<TitleStage>("TitleStage");
        Assert.Equal("1000", Text("chipTxt"));
        Assert.Equal("12", Text("bonusTxt"));
        Assert.Equal("JP\n3", Text("JP2"));
        // From index 0 the up arrow wraps to -3, the lotto entry, and down brings it back to 0.
        World.Run("tap indexUp");
        Assert.Equal(-3, title.gameModeIndex);
        World.Run("tap indexDown");
        Assert.Equal(0, title.gameModeIndex);
        // A short drag followed by a 300-pixel leftward drag leaves the index at -1, with the
        // click button settled at x 360 to one decimal place.
        World.Run("drag 200,600 230,600", "drag 500,600 200,600", "wait 0.6");
        Assert.Equal(-1, title.gameModeIndex);
        Assert.Equal(360f, GameObject.Find("clickDiceButton").transform.position.x, 1);
        // With chips, the dimmed refill button does nothing.
        World.Run("tap addchipButton", "wait 0.4");
        Assert.Equal(1000, UserData.instance.chip);
        // Without slip mode the arrows wrap between click (-1) and lotto (-3).
        title.hasSlipMode = false;
        World.Run("tap indexUp");
        Assert.Equal(-3, title.gameModeIndex);
        World.Run("tap indexDown", "wait 0.6");
        Assert.Equal(-1, title.gameModeIndex);
        World.Run("tap clickDiceButton", "wait 0.3");
        Assert.Equal(GameMode.CLICK, GameSetting.gameMode);
        // Choosing a mode hides the mode buttons and swaps the title background; going back shows
        // them again and hides the play choices.
        Assert.False(Active("clickDiceButton"));
        Assert.Equal("Title_ClickDice", World.Find<tk2dSprite>("titleBG").spriteName);
        World.Run("tap backMenuButton", "wait 0.4");
        Assert.True(Active("clickDiceButton"));
        Assert.False(Active("singlePlayButton"));
    }

    [Fact]
    public void AFingerLiftedWhileTwoOthersHoldButtonsIsReleased()
    {
        World.Start("TitleStage");
        World.Run("wait 0.5");
        string[] held = { "indexUp", "indexDown", "addchipButton" };
        // Three touches, with IDs 1 to 3, begin on three different buttons in the same frame.
        for (int i = 0; i < 3; i++) Input.AddTouch(i + 1, Host.ScreenPoint(GameObject.Find(held[i])), TouchPhase.Began);
        Host.Frames(1);
        // In the next frame only touch 1 ends, while touches 2 and 3 stay put.
        for (int i = 0; i < 3; i++) Input.AddTouch(i + 1, Host.ScreenPoint(GameObject.Find(held[i])), i == 0 ? TouchPhase.Ended : TouchPhase.Stationary);
        Host.Frames(1);
        Assert.DoesNotContain(World.Log, l => l.Contains("Exception"));
        // Both the screen touch list and the pressed-button list must drop only ID 1 and keep 2
        // and 3 in order.
        Assert.Equal(new[] { 2, 3 }, GameSetting.TouchesInScreen.Select(t => t.ID));
        Assert.Equal(new[] { 2, 3 }, GameSetting.BtnsDownTouched.Select(b => b.ID));
    }

    [Fact]
    public void WithoutChipsSinglePlayIsClosedAndTheRefillGivesTheDefault()
    {
        World.Start("TitleStage");
        // With no chips, single play must not leave the title.
        UserData.instance.chip = 0;
        World.Run("wait 0.5", "tap slipDiceButton", "wait 0.3", "tap singlePlayButton", "wait 0.5");
        Assert.Equal("TitleStage", Application.loadedLevelName);
        // The first refill tap gives the default 1000. The second tap comes while holding chips,
        // so it does nothing and the refill count stays 1.
        World.Run("tap backMenuButton", "wait 0.4", "tap addchipButton", "wait 0.4", "tap addchipButton", "wait 0.4");
        Assert.Equal(1000, UserData.instance.chip);
        Assert.Equal(1, UserData.instance.addChipTimes);
        Assert.Equal("1000", Text("chipTxt"));
    }

    [Fact]
    public void SinglePlayStakesCountsDownSlipsSettlesAndQuitsSaved()
    {
        GamebitStage stage = Play(GameMode.SLIP, "singlePlayButton");
        // Starting single play stakes 10 of the 1000 chips and adds one bonus.
        Assert.Equal(990, UserData.instance.chip);
        Assert.Equal(1, UserData.instance.bonus);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_STANDBY);
        World.Run("wait 0.2");
        Assert.Equal("Ready_3", World.Find<tk2dSprite>("conutDownHint").spriteName);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        GamebitPlayer user = stage.players[0], computer = stage.players[1];
        // All faces are set to 2 so that any slipped die shows up as a change after the drag
        // across three dice.
        foreach (UIDice die in user.playerDice) die.diceNum = 2;
        World.Run("drag Player1/Dice1 Player1/Dice2 Player1/Dice3");
        Assert.NotEqual(new[] { 2, 2, 2, 2, 2 }, Faces(user));
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        World.Run("wait 1.2");
        // The sign gives 1 for a user win, 0 for a draw and -1 for a loss.
        int won = Math.Sign(user.diceScore - computer.diceScore);
        // A win returns the stake plus 10, giving 1010; a loss or a draw leaves 990.
        Assert.Equal(won == 1 ? 1010 : 990, UserData.instance.chip);
        Assert.Equal(won == -1 ? 1 : 0, UserData.instance.jp1);
        Assert.Equal(won == 1 ? 1 : 0, UserData.instance.singleWinNum);
        Assert.Equal(won == -1 ? 1 : 0, UserData.instance.singleLoseNum);
        Assert.Equal(1, UserData.instance.SingleGameNum);
        Assert.True(Active(won == 1 ? "singleWinImg" : won == -1 ? "singleLoseImg" : "drawImg"));
        // After a decided round every chip object must be a child of the winner's seat.
        if (won != 0) Assert.All(GameObject.FindGameObjectsWithTag("Chips"), c => Assert.Equal(won == 1 ? user.transform : computer.transform, c.transform.parent));
        World.Run("tap quitButton", "wait 0.1");
        Assert.Equal("TitleStage", Application.loadedLevelName);
        // Quitting to the title must write the current chips and game count to prefs.
        Assert.Equal(UserData.instance.chip, PlayerPrefs.GetInt("UserChip"));
        Assert.Equal(1, PlayerPrefs.GetInt("SingleGameNum"));
    }

    [Fact]
    public void PickModeRethrowsEachSecondUntilTheSeatStops()
    {
        GamebitStage stage = Play(GameMode.PICK, "singlePlayButton");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        // Waits past the first second of play before setting the faces, so the next second's
        // rethrow is what changes them.
        World.Run("wait 1.1");
        GamebitPlayer user = stage.players[0];
        foreach (UIDice die in user.playerDice) die.diceNum = 2;
        World.Run("wait 1");
        Assert.NotEqual(new[] { 2, 2, 2, 2, 2 }, Faces(user));
        World.Run("tap Player1/Dice3");
        Assert.True(user.pickModeStop);
        // Faces at the stop are kept and must be unchanged when the round reaches its result.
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
        // One tap picks die 1. Two taps on die 2 pick it and then unpick it, as the arrow alphas
        // below show.
        World.Run("tap Player1/Dice1", "tap Player1/Dice2", "tap Player1/Dice2");
        Assert.Equal(1f, user.playerDice[0].pickArrow.sprite.color.a);
        Assert.Equal(0f, user.playerDice[1].pickArrow.sprite.color.a);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        // Only picked dice are rethrown, so dice 2 to 5 keep their 2s; die 1 may roll any face.
        Assert.Equal(new[] { 2, 2, 2, 2 }, Faces(user).Skip(1).ToArray());
        Assert.Equal(0f, user.playerDice[0].pickArrow.sprite.color.a);
    }

    [Fact]
    public void ADrawPaysNothingAndFeedsNoJackpot()
    {
        GamebitStage stage = Play(GameMode.SLIP, "singlePlayButton");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        // Copying the computer's faces and recomputing the user's score forces equal scores, hence
        // a draw.
        for (int i = 0; i < 5; i++) stage.players[0].playerDice[i].diceNum = stage.players[1].playerDice[i].diceNum;
        stage.players[0].calculateDiceScore();
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        World.Run("wait 1.2");
        Assert.True(Active("drawImg"));
        // A draw keeps the staked 10 and adds to no win, loss or jackpot count.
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
        // Indices of the hands from weakest to strongest, each of which must score strictly above
        // the one before. Two pair runs 2,2,3,3 below 2,2,1,1 below 6,6,1,1, so a pair of 1s
        // outranks a pair of 3s. The failure message names the hand that broke the order.
        int[] order = { 16, 17, 14, 15, 11, 12, 13, 9, 10, 7, 8, 5, 6, 3, 4, 0, 1, 2 };
        for (int i = 1; i < order.Length; i++) Assert.True(scores[order[i]] > scores[order[i - 1]], string.Join(",", hands[order[i]]));
    }

    [Fact]
    public void DuelPaysTheWinnerTwiceTheWagerAndTurnsTheButtonsToTheWinner()
    {
        GamebitStage stage = Play(GameMode.SLIP, "duelPlayButton");
        GamebitPlayer first = stage.players[0], second = stage.players[1];
        // Each duel seat starts with 200 chips.
        Assert.Equal(200, first.chip);
        Assert.Equal(200, second.chip);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        // On a tie the second seat's first die becomes the first seat's face plus one, wrapping 6
        // to 1; for example 3 becomes 4 and 6 becomes 1.
        if (first.diceScore == second.diceScore) second.playerDice[0].diceNum = first.playerDice[0].diceNum % 6 + 1;
        second.calculateDiceScore();
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        bool firstWon = first.diceScore > second.diceScore;
        // The winner receives twice the 100 wager, so the winner holds 400 and the loser 200.
        Assert.Equal(firstWon ? 400 : 200, first.chip);
        Assert.Equal(firstWon ? 200 : 400, second.chip);
        Assert.True(Active(firstWon ? "DuelPlayerWinImg" : "DuelOpponentWinImg"));
        // The next-round button faces the first seat at 0 degrees, or is turned 180 degrees
        // towards the second seat.
        Assert.Equal(firstWon ? 0f : 180f, World.Find<Transform>("nextRoundButton").localRotation.eulerAngles.z, 1);
        World.Run("wait 1.2", "tap nextRoundButton");
        // Starting the next round takes the first seat's 100 stake, so 400 becomes 300 and 200
        // becomes 100.
        Assert.Equal(firstWon ? 300 : 100, first.chip);
        Assert.Equal(GamebitPhase.PHASE_CHIPIN, stage.gamePhase);
    }

    [Fact]
    public void BonusGamesAfterRoundsPayChipsOrBonusAndTheirOkReturnsToBetting()
    {
        GamebitStage stage = Play(GameMode.SLIP, "singlePlayButton");
        bool slot = false, highLow = false;
        // Rounds repeat until both bonus games have been seen, failing after 150 rounds.
        for (int round = 0; !(slot && highLow); round++)
        {
            Assert.True(round < 150);
            Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
            World.Run("wait 1.2", "tap nextRoundButton");
            // Most rounds go straight back to betting and are skipped.
            if (stage.gamePhase != GamebitPhase.PHASE_MINIGAME) continue;
            MiniGameBase game = stage.MiniGames.Single(g => g.enabled);
            // Snapshots taken before the bonus game, so each payout is checked as a difference.
            int chips = UserData.instance.chip, bonus = UserData.instance.bonus;
            World.Run("wait 0.7");
            bool won;
            if (game is MiniGame_Slot)
            {
                slot = true;
                World.Run("tap MiniGame_Slot/Dice2");
                won = game.Dices[1].diceNum == game.Dices[0].diceNum;
                // A match of the tapped die with the first pays 100 chips per face; two 4s pay
                // 400.
                Assert.Equal(chips + (won ? 100 * game.Dices[0].diceNum : 0), UserData.instance.chip);
            }
            else
            {
                highLow = true;
                World.Run("tap MiniGame_HighLow/Dice2", "wait 2.2");
                int mine = game.Dices[1].diceNum;
                // The middle die wins when it is at least as high as both others, paying 10 bonus
                // per face; a 5 against 3 and 5 pays 50.
                won = mine >= game.Dices[0].diceNum && mine >= game.Dices[2].diceNum;
                Assert.Equal(bonus + (won ? 10 * mine : 0), UserData.instance.bonus);
            }
            Assert.Equal(won, game.wonText.gameObject.activeSelf);
            Assert.Equal(!won, game.wonNothingText.gameObject.activeSelf);
            World.Run("tap okButton_mini");
            Assert.False(game.enabled);
            Assert.Equal(GamebitPhase.PHASE_CHIPIN, stage.gamePhase);
        }
    }

    [Fact]
    public void TheLotterySpendsTenBonusPaysByTheFaceAndItsOkGoesBackToTheTitle()
    {
        World.Start("TitleStage");
        UserData.instance.bonus = 25;
        World.Run("wait 0.5", "tap indexUp", "wait 0.6", "tap LottoScratcherButton", "wait 0.3");
        Assert.Equal("LotteryStage", Application.loadedLevelName);
        // Entering the lottery spends 10 of the 25 bonus.
        Assert.Equal(15, UserData.instance.bonus);
        World.Run("wait 0.7", "tap Dice2", "wait 1.1");
        int face = World.Find<UIDice>("Dice2").diceNum;
        // Face 1 pays 100 chips and face 2 pays 500. Face 3 gives the special prize with no chips,
        // and faces 4 to 6 give nothing.
        Assert.Equal(1000 + (face == 1 ? 100 : face == 2 ? 500 : 0), UserData.instance.chip);
        // The prize name is taken by face minus one, so it is read only for faces 1 to 3.
        Assert.Equal(face <= 3 ? "congrats , You won\n" + new[] { "100 Chips", "500 Chips", "Special Prize" }[face - 1] : "try again next time", Text("ResultInfo"));
        Assert.Equal(1000 + (face == 1 ? 100 : face == 2 ? 500 : 0), int.Parse(Text("ChipsTxt")));
        World.Run("tap OK", "wait 0.1");
        Assert.Equal("TitleStage", Application.loadedLevelName);
    }

    [Fact]
    public void TheLotteryIsRefusedBelowTenBonus()
    {
        World.Start("TitleStage");
        UserData.instance.bonus = 9;
        // With 9 bonus the lottery button leaves the title and the bonus unchanged.
        World.Run("wait 0.5", "tap indexUp", "wait 0.6", "tap LottoScratcherButton", "wait 0.5");
        Assert.Equal("TitleStage", Application.loadedLevelName);
        Assert.Equal(9, UserData.instance.bonus);
    }

    [Fact]
    public void PlayerDataIsSavedOnPauseAndQuitAndReadOnTheNextLaunch()
    {
        World.Start("TitleStage");
        World.Run("wait 0.2");
        // A fresh launch writes the default chip count to the new prefs file.
        Assert.Equal(1000, PlayerPrefs.GetInt("UserChip"));
        UserData.instance.bonus = 7;
        World.Run("pause");
        // Pausing saves the bonus set just before.
        Assert.Equal(7, PlayerPrefs.GetInt("UserBonus"));
        UserData.instance.chip = 640;
        UserData.instance.jp3 = 2;
        UserData.instance.singleWinNum = 4;
        World.Run("quit");
        // `keepPrefs` reuses the same prefs file, so the second launch reads what quitting saved.
        World.Start("TitleStage", keepPrefs: true);
        World.Run("wait 0.2");
        Assert.Equal("640", Text("chipTxt"));
        Assert.Equal("7", Text("bonusTxt"));
        Assert.Equal("JP\n2", Text("JP3"));
        Assert.Equal(4, UserData.instance.singleWinNum);
    }
}
