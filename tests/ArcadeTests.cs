/*
 * Drives the arcade dice table with scripted taps, joystick presses and waits, then checks the
 * stage phase, the seat list, chip counts and sprite names. Table opens a table from the arcade
 * title by one joystick button. Until steps game time until a phase is reached. Deal forces five
 * dice faces and rescores a seat, so a round's winner is fixed before the stage settles it.
 * Joystick commands are written as J, the stick number, B and the button number.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArcadeTests
{
    /// <summary>
    /// Finds the stage by object name, so it only works once a scene holding that object has
    /// loaded.
    /// </summary>
    static GamebitStage Stage() { return World.Find<GamebitStage>("Stage"); }

    /// <summary>
    /// Steps game time until done holds, for up to steps tenths of a second (40 seconds by
    /// default), then fails the test if it still does not hold.
    /// </summary>
    static void Until(Func<bool> done, int steps = 400)
    {
        // The condition is checked before each wait, so a condition that already holds costs only
        // the trailing wait.
        for (int i = 0; i < steps && !done(); i++) World.Run("wait 0.1");
        // A timeout fails here, not in a later assertion that would be harder to read.
        Assert.True(done());
        // The phase's setup runs on the frame after it is set.
        World.Run("wait 0.1");
    }

    /// <summary>
    /// Seats are found by object name, so Seat(3) is PlayZone_P3.
    /// </summary>
    static GamebitPlayer Seat(int number) { return World.Find<GamebitPlayer>("PlayZone_P" + number); }

    // The arcade title's joystick choice: button 0 pick, 2 click, 4 slip.
    static GamebitStage Table(string button)
    {
        World.Start("ArcadeTitle");
        // The arcade stage is expected to be loaded 0.9 seconds after the press.
        World.Run("joy " + button, "wait 0.9");
        Assert.Equal("ArcadeGameBitStage", Application.loadedLevelName);
        return Stage();
    }

    /// <summary>
    /// faces needs at least five values, or indexing throws. Rescoring after the writes lets the
    /// seat's score follow the forced faces.
    /// </summary>
    static void Deal(GamebitPlayer seat, params int[] faces)
    {
        for (int i = 0; i < 5; i++) seat.playerDice[i].diceNum = faces[i];
        seat.calculateDiceScore();
    }

    [Fact]
    public void ArcadeTitlePicksByTouchAfterTwoSecondsOrByJoystick()
    {
        World.Start("ArcadeTitle");
        // The first tap lands at one second, before the title takes touches, so the level stays on
        // the title. The second tap, at two seconds, picks ladder dice.
        World.Run("wait 1", "tap ladderDiceButton", "wait 1");
        Assert.Equal("ArcadeTitle", Application.loadedLevelName);
        World.Run("tap ladderDiceButton", "wait 0.9");
        Assert.Equal("ArcadeGameBitStage", Application.loadedLevelName);
        Assert.Equal(GameMode.LADDER, GameSetting.gameMode);
        Assert.Equal(GameType.ARCADE, GameSetting.gameType);
        // A high button folds onto its low one and is taken once.
        World.Start("PadTitle");
        // The test expects J1B17 to give click mode, the same as button 2 in the arcade mapping.
        World.Run("joy J1B17", "wait 0.9");
        Assert.Single(World.Log, l => l.StartsWith("Change Stage"));
        Assert.Equal("PadGameBitStage", Application.loadedLevelName);
        Assert.Equal(GameMode.CLICK, GameSetting.gameMode);
    }

    [Fact]
    public void SeatsJoinByTouchOrJoystickAndTheStartNeedsTwo()
    {
        GamebitStage stage = Table("J1B4");
        Assert.Equal(GameMode.SLIP, GameSetting.gameMode);
        // The second tap on seat 4 leaves it out of the final seat list. So when button 3 asks to
        // start, only seat 3 is in, and the phase stays at join.
        World.Run("tap PlayZone_P3", "tap PlayZone_P4", "tap PlayZone_P4", "joy J1B3");
        // A fifth joystick has no seat.
        World.Run("joy J5B2", "joy J5B17");
        Assert.DoesNotContain(World.Log, l => l.Contains("Exception"));
        Assert.Equal(GamebitPhase.PHASE_JOIN, stage.gamePhase);
        Assert.Equal("Player3\nJoin", World.Find<tk2dTextMesh>("PlayZone_P3/mJoinTxt").text);
        // Button 2 joins seat 1, making two seats, so the start tap moves to chip-in. The seat
        // list is expected in seat order.
        World.Run("joy J1B2", "tap startButton");
        Assert.Equal(GamebitPhase.PHASE_CHIPIN, stage.gamePhase);
        Assert.Equal(new[] { Seat(1), Seat(3) }, stage.players);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        // Joystick 1 rethrows its seat's die by the button's number (slip).
        Deal(Seat(1), 2, 2, 2, 2, 2);
        // A rethrow can land on 2 again, so button 4 is pressed up to ten times until the fifth
        // die changes. The first die staying at 2 shows that only that die was thrown.
        for (int i = 0; i < 10 && Seat(1).playerDice[4].diceNum == 2; i++) World.Run("joy J1B4");
        Assert.NotEqual(2, Seat(1).playerDice[4].diceNum);
        Assert.Equal(2, Seat(1).playerDice[0].diceNum);
        Deal(Seat(1), 1, 1, 1, 1, 1);
        Deal(Seat(3), 2, 3, 4, 6, 1);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        // The winner's 400 and the loser's 200, against the 300 each seat holds in the tie test,
        // mean 100 passed between them.
        Assert.Equal(400, Seat(1).chip);
        Assert.Equal(200, Seat(3).chip);
        Assert.Equal("Win_1P", World.Find<tk2dSprite>("singleWinImg").spriteName);
        // Only the winner's joystick goes on (button 3).
        World.Run("joy J3B3");
        Assert.Equal(GamebitPhase.PHASE_RESULT, stage.gamePhase);
        World.Run("joy J1B3");
        Assert.Equal(GamebitPhase.PHASE_CHIPIN, stage.gamePhase);
        // Going on to the next chip-in takes 100 from each seat: 400 becomes 300 and 200 becomes
        // 100.
        Assert.Equal(300, Seat(1).chip);
        Assert.Equal(100, Seat(3).chip);
    }

    [Fact]
    public void ATiePaysEveryoneBack()
    {
        GamebitStage stage = Table("J1B4");
        // Joysticks 1 to 3 join seats 1 to 3 with button 2, and button 3 on joystick 1 starts.
        World.Run("joy J1B2", "joy J2B2", "joy J3B2", "joy J1B3");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.1");
        Deal(Seat(1), 1, 1, 1, 1, 1);
        Deal(Seat(2), 1, 1, 1, 1, 1);
        Deal(Seat(3), 2, 3, 4, 6, 1);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT);
        // Seats 1 and 2 hold equal top hands, and each seat ends the round with 300.
        Assert.Equal(new[] { 300, 300, 300 }, stage.players.Select(p => p.chip).ToArray());
        Assert.Equal("Draw", World.Find<tk2dSprite>("singleWinImg").spriteName);
        // On a draw any joystick goes on.
        World.Run("joy J3B3");
        Assert.Equal(GamebitPhase.PHASE_CHIPIN, stage.gamePhase);
    }

    [Fact]
    public void SeatsOutOfChipsLeaveAndTheLastSeatWins()
    {
        GamebitStage stage = Table("J1B4");
        World.Run("joy J1B2", "joy J2B2", "joy J3B2", "joy J1B3");
        // Seat 3 goes broke in the first round and seat 2 in the second, which leaves only seat 1.
        foreach (int broke in new[] { 3, 2 })
        {
            Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
            World.Run("wait 0.1");
            // Every seat first gets the same hand. Then seat 1 gets five ones and the broke seat a
            // different hand, so seat 1 wins.
            foreach (GamebitPlayer seat in stage.players) Deal(seat, 2, 3, 4, 6, 1);
            Deal(Seat(1), 1, 1, 1, 1, 1);
            Deal(Seat(broke), 2, 2, 3, 4, 5);
            // With no chips the seat is expected to leave the seat list once the round ends.
            Seat(broke).chip = 0;
            // A round can end in result or go straight to game over, so the wait stops on either
            // phase.
            Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT || stage.gamePhase == GamebitPhase.PHASE_GAMEOVER);
            Assert.DoesNotContain(Seat(broke), stage.players);
            Assert.Equal("Text_GameOver-ENG", World.Find<tk2dSprite>("PlayZone_P" + broke + "/foldImg").spriteName);
            // Only after the first round does seat 1, the winner, press button 3 to go on to the
            // second round.
            if (broke == 3) World.Run("wait 1.2", "joy J1B3");
        }
        Assert.Equal(GamebitPhase.PHASE_GAMEOVER, stage.gamePhase);
        Assert.Equal(new[] { Seat(1) }, stage.players);
        Assert.Equal("Winner_1P", World.Find<tk2dSprite>("singleWinImg").spriteName);
        // Button 4 on game over reloads the arcade table, which comes back at join.
        World.Run("joy J1B4", "wait 0.1");
        Assert.Equal("ArcadeGameBitStage", Application.loadedLevelName);
        Assert.Equal(GamebitPhase.PHASE_JOIN, Stage().gamePhase);
    }

    [Fact]
    public void GameOverQuitsToTheArcadeTitleByJoystick()
    {
        // Button 0 at the title picks pick mode.
        GamebitStage stage = Table("J1B0");
        World.Run("joy J1B2", "joy J2B2", "joy J1B3");
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        // Seat 2 has no chips, so losing this round ends the game.
        Seat(2).chip = 0;
        Deal(Seat(1), 1, 1, 1, 1, 1);
        // Button 1 on each joystick is expected to set its seat's pickModeStop.
        World.Run("joy J1B1", "joy J2B1");
        Assert.True(Seat(1).pickModeStop && Seat(2).pickModeStop);
        Deal(Seat(1), 1, 1, 1, 1, 1);
        Deal(Seat(2), 2, 3, 4, 6, 1);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_GAMEOVER);
        // Button 0 on game over leaves for the arcade title, where the previous test's button 4
        // reloaded the table.
        World.Run("joy J1B0", "wait 0.1");
        Assert.Equal("ArcadeTitle", Application.loadedLevelName);
    }

    [Fact]
    public void LadderTurnsGoToTheLowestScoreRaisesCostOnceAndTheLeaderTakesThePot()
    {
        World.Start("ArcadeTitle");
        // Waits past the title's two-second lock, opens ladder mode by touch, then joins two seats
        // and starts.
        World.Run("wait 2.1", "tap ladderDiceButton", "wait 0.9", "joy J1B2", "joy J2B2", "joy J1B3", "wait 0.1");
        GamebitStage stage = Stage();
        Assert.Equal("200", World.Find<tk2dTextMesh>("ChipsOnTableTxt").text);
        Until(() => stage.gamePhase == GamebitPhase.PHASE_PLAY);
        World.Run("wait 0.2");
        // The lower score is expected to hold the turn (the time board sits under it), and the
        // crown sits on the leader. On equal scores seat 2 counts as low.
        GamebitPlayer low = Seat(1).diceScore < Seat(2).diceScore ? Seat(1) : Seat(2);
        GamebitPlayer high = low == Seat(1) ? Seat(2) : Seat(1);
        Assert.Equal(low.transform, World.Find<Transform>("TimeBoard").parent);
        Assert.Equal(high.transform, World.Find<Transform>("Crown").parent);
        // A tap by the leader, who does not hold the turn, leaves its 2000 chips as they were.
        World.Run("tap " + high.name + "/Dice1");
        Assert.Equal(2000, high.chip);
        // The low seat rethrows two dice but pays 100 only once: 2000 becomes 1900.
        World.Run("tap " + low.name + "/Dice1", "tap " + low.name + "/Dice2");
        Assert.Equal(1900, low.chip);
        Assert.Equal("300", World.Find<tk2dTextMesh>("ChipsOnTableTxt").text);
        // Allows up to 300 seconds for the ladder to reach its result.
        Until(() => stage.gamePhase == GamebitPhase.PHASE_RESULT, 3000);
        GamebitPlayer winner = low.diceScore > high.diceScore ? low : high;
        // The pot is counted as objects still tagged Chips or Chip, each worth 100. For example, a
        // pot of 3 gives a low winner 1900 + 300 = 2200.
        int pot = GameObject.FindGameObjectsWithTag("Chips").Length + GameObject.FindGameObjectsWithTag("Chip").Length;
        Assert.Equal((winner == low ? 1900 : 2000) + 100 * pot, winner.chip);
        Assert.Equal("Text_PlayerLost-ENG", World.Find<tk2dSprite>((winner == low ? high : low).name + "/foldImg").spriteName);
    }

    [Fact]
    public void JoystickScreenListsThisFramesPressesAndMoreThanFourHeldLoadTheArcadeTitle()
    {
        World.Start("JoystickDetect");
        // J2B18 is expected to be listed as Joystick2Button3.
        World.Run("joy J1B0 J2B18");
        Assert.Contains("label: Joystick1Button0", GUI.Drawn);
        Assert.Contains("label: Joystick2Button3", GUI.Drawn);
        // One frame later joystick 1 is no longer listed, since the list holds only this frame's
        // presses.
        World.Run("wait 0.1");
        Assert.DoesNotContain(GUI.Drawn, d => d.Contains("Joystick1"));
        // With three buttons down, nothing is listed and the scene stays.
        World.Run("joy J1B0 J1B1 J2B2");
        Assert.DoesNotContain(GUI.Drawn, d => d.Contains("Joystick"));
        Assert.Equal("JoystickDetect", Application.loadedLevelName);
        // Five buttons down, more than four, loads the arcade title.
        World.Run("joy J1B0 J1B1 J2B2 J3B3 J3B15", "wait 0.1");
        Assert.Equal("ArcadeTitle", Application.loadedLevelName);
    }
}
