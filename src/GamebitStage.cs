/*
 * Runs one dice-betting table for three game types: single play against the computer, a two-player
 * duel, and a four-seat arcade game that can run in ladder mode. Start sets up the seats, chips
 * and button callbacks for the type in GameSetting.gameType. Update then polls every joystick into
 * the ID list and moves a phase state machine through join, chip-in, ready, standby, play and
 * result, plus game-over and mini-game states. The gamePhase setter resets phaseTimer and sets
 * changingPhase, so each phase runs its entry work on its first frame and its timed logic after
 * that. checkResult settles chips at the end of a round, and the button callbacks start the next
 * round or leave the stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamebitStage : StageBase {

	/// <summary>
	/// When set, Start writes debugGameMode and debugGameType into GameSetting before base.Start
	/// runs and before any mode branch reads them.
	/// </summary>
	public bool debugMode;
    /// <summary>
    /// Chooses the pad stages over the arcade stages when leaving. It also changes the arcade
    /// result layout: the result board is rotated to the winner and the buttons get different
    /// positions.
    /// </summary>
    public bool PadVersion;
	public GameType debugGameType = GameType.ARCADE;
	public GameMode debugGameMode;
	
	
	public UIBase singlePlayBG;
	public UIBase duelPlayBG;
	public UIBase tableMask;
	public UIBase conutDownHint;
	public UIBase drawImg;
	public UIBase singleWinImg;
	public UIBase singleLoseImg;
	public UIBase DuelPlayerWinImg;
	public UIBase DuelOpponentWinImg;
    public UIBase TimeBoard;
    public UIBase TimeBoardCountDown;
    public UIBase Crown;
    public UIBase ChipsMaskOnTable;
    public UIBase ChipsOnTableTxt;

	public UIButton nextRoundButton;
	public UIButton okButton;
    public UIButton okButton_mini;
	public UIButton noChipButton;
	public UIButton startButton;
	public UIButton quitButton;

    /// <summary>
    /// Arcade seat buttons. onPlayerJoin takes the seat from the last character of a button's name.
    /// After the game starts, their colliders are resized, and on game over every button except the
    /// winner's own object is dimmed.
    /// </summary>
    public List<UIButton> JoinButton;

	/// <summary>
	/// Seat order. Joystick presses are matched to a seat through its JoystickNum, which
	/// joystick_onPlayerJoin sets to the joystick number minus one. In arcade, SortPlayers removes
	/// nulled seats, so indices shift after the start and after each elimination.
	/// </summary>
	public List<GamebitPlayer> players = new List<GamebitPlayer>();
	
	private List<int> playerDiceScore = new List<int>();

    public GameObject ResultBoard;

	/// <summary>
	/// Backing field for gamePhase. Assign through the property so that the timer and the entry
	/// flag are reset.
	/// </summary>
	GamebitPhase mGamePhase;
	/// <summary>
	/// Seconds since the phase was set. It is zeroed by the setter and grows at the end of each
	/// Update. Ladder mode rewinds it to -1 to start another turn's countdown.
	/// </summary>
	float phaseTimer;
	/// <summary>
	/// True from the moment a phase is set until that phase's branch in Update has run its entry
	/// work once.
	/// </summary>
	bool changingPhase;
	/// <summary>
	/// The gamePhase setter does not reset it, so it carries over from one countdown to the next.
	/// </summary>
	int lastCountDownTime; // for sfx trigger
    public AudioClip BGM;
    public AudioClip BGM_MiniGame;
    public AudioClip SFX_Clapping;

    public List<AudioClip> CountDownSFX;
    public List<AudioClip> PlayerWinSFX;
    public AudioClip RoundEndSFX;
    public AudioClip PleaseBetSFX;
    public AudioClip InGameCountDownSFX;

    public List<MiniGameBase> MiniGames = new List<MiniGameBase>();

    /// <summary>
    /// Joystick/button pairs that went down this frame. Update clears and rebuilds the list every
    /// frame before the phase logic reads it, so a press is handled in one frame only.
    /// </summary>
    public List<InputData> ID;
    
    /// <summary>
    /// A joystick number paired with a button number from 0 to 4. It is serializable so the list
    /// shows in the inspector.
    /// </summary>
    [System.Serializable]
    public class InputData
    {
        public int JoyStick;
        public int Button;

        public InputData(int JoystickNum, int ButtonNum)
        {
            JoyStick = JoystickNum;
            Button = ButtonNum;
        }
    }

    /// <summary>
    /// Ladder mode: the number of seats still in this round, not counting the leader. Update picks
    /// a thrower only while it is above zero, so when it drops to zero the round goes to the result
    /// phase.
    /// </summary>
    public int PlayerStillCanThrowCount;
    
    /// <summary>
    /// Index in players of the arcade round winner. checkResult sets it to 5 when it finds tied
    /// scores, and onResultPhaseButtonDown then lets any joystick move on.
    /// </summary>
    int mCurWinner;
    /// <summary>
    /// Table sprites whose image Start sets to match the game mode.
    /// </summary>
    public List<tk2dSprite> ModeInfos;

	protected override void Start () {
		// Done first, so that base.Start and every branch below see the debug values.
		if(debugMode) {
			GameSetting.gameMode = debugGameMode;
			GameSetting.gameType = debugGameType;
		}
		base.Start();
        SoundSystem.PlayBGM(BGM, true);
        conutDownHint.hide();
		nextRoundButton.setButtonDownCb(onNextRound);
		noChipButton.setButtonDownCb(onGoTitleStage);
		quitButton.setButtonUpCb(onGoTitleStage);

		// Single play: seat 0 is the user, loaded from saved userData, and seat 1 is the computer.
		if(GameSetting.gameType == GameType.SINGLE) {
			duelPlayBG.hide();
			players[0].isUser = true;
			players[0].chip = userData.chip;
            
            // The saved bonus is added to whatever seat 0 already holds rather than replacing it.
            players[0].bonus += userData.bonus;

            // The entry cost is a tenth of the wager and the bonus a hundredth, both with integer
            // division. With wager 100, seat 0 and the saved balance lose 10 chips and gain 1
            // bonus. A wager below 10 costs nothing.
            AddPlayerChips(-GameSetting.wager / 10);
            AddPlayerBonus(GameSetting.wager / 100);
			players[1].isUser = false;
			// The computer seat never shows its chip count.
			players[1].chipIcon.gameObject.SetActive(false);
			
			tableMask.hide();
			
            okButton.setButtonDownCb(onGoTitleStage);
			okButton_mini.setButtonDownCb(onGoTitleStage);
			
			clearResultUI();
			gamePhase = GamebitPhase.PHASE_CHIPIN;
		} else if(GameSetting.gameType == GameType.DUEL) {
			singlePlayBG.hide();
			// This runs before seat 0's chip is overwritten on the next lines, so the half-wager
			// charge stays only in the saved userData balance. With wager 100, the saved chips
			// drop by 50 while seat 0 is reset to duelDefaultchip.
			AddPlayerChips(-GameSetting.wager / 2);
			players[0].isUser = true;
			players[0].chip = GameSetting.duelDefaultchip;
            players[0].MultyPlayerSettings();
			
			// Both duel seats are local users on the same table.
			players[1].isUser = true;
			players[1].chip = GameSetting.duelDefaultchip;

            // Make TxtPos On Desks as Same as " x4 " which on single Mode
            players[0].chipTxt.textMesh.anchor = TextAnchor.MiddleCenter;
            players[0].chipTxt.transform.localPosition = new Vector3(0, -310, 0);
            players[0].chipTxt.textMesh.Commit();

            // Only the anchor of seat 1's text is changed. Its position is left as placed in the
            // scene.
            players[1].chipTxt.textMesh.anchor = TextAnchor.MiddleCenter;
            // Each seat pays the wager for the first round here. With duelDefaultchip 1000 and
            // wager 100, both seats start on 900.
            players[0].chip -= GameSetting.wager;
            players[1].chip -= GameSetting.wager;

			tableMask.hide();
			
			clearResultUI();
			okButton.setButtonDownCb(onGoTitleStage);
			okButton_mini.setButtonDownCb(onGoTitleStage);
			gamePhase = GamebitPhase.PHASE_CHIPIN;
		}
		else if(GameSetting.gameType == GameType.ONLINE) {
			
		}
		else if(GameSetting.gameType == GameType.ARCADE)
		{
			// Arcade seats start with fixed stacks, 200 each, or 2000 in ladder mode.
			players[0].chip = 200;
			players[1].chip = 200;
			players[2].chip = 200;
			players[3].chip = 200;

            if (GameSetting.gameMode == GameMode.LADDER)
            {
                players[0].chip = 2000;
                players[1].chip = 2000;
                players[2].chip = 2000;
                players[3].chip = 2000;
            }

			// No seat is taken yet. Each seat shows its join prompt until a button or joystick
			// toggles it.
			players[0].isUser = false;
			players[1].isUser = false;
			players[2].isUser = false;
			players[3].isUser = false;

            players[0].showJoinInfo(true);
            players[1].showJoinInfo(true);
            players[2].showJoinInfo(true);
            players[3].showJoinInfo(true);

			// The join phase lasts until onStartArcadeGame finds at least two users.
			gamePhase = GamebitPhase.PHASE_JOIN;

			clearResultUI();
			// In arcade, okButton_mini reloads the arcade game stage, and okButton leaves to the
			// title on button release.
			okButton_mini.setButtonDownCb(onGoArcadeTitleStage);
			okButton.setButtonUpCb(onGoTitleStage);
			okButton.gameObject.SetActive(true);
			foreach(UIButton Item in JoinButton)
			{
                Item.setButtonDownCb(onPlayerJoin);
			}

			// The start button sets up the first round. It charges no wager; later rounds are
			// charged in onNextRound.
			startButton.setButtonDownCb(onStartArcadeGame);
			startButton.gameObject.SetActive(true);

		}
        // Modes other than these four leave the sprites as they are in the scene.
        foreach (tk2dSprite Item in ModeInfos)
        {
            if (GameSetting.gameMode == GameMode.SLIP)
                Item.SetSprite("DesktopMask_SlipMode");
            else if (GameSetting.gameMode == GameMode.PICK)
                Item.SetSprite("DesktopMask_PickMode");
            else if (GameSetting.gameMode == GameMode.CLICK)
                Item.SetSprite("DesktopMask_ClickMode");
            else if (GameSetting.gameMode == GameMode.LADDER)
                Item.SetSprite("DesktopMask_LadderMode");
        }
	}

	protected override void Update () {
		base.Update();

        // Cleared first so that last frame's presses are not handled again.
        ID.Clear();
        // Input axes are named "J{joystick}B{button}" for joysticks 1 to 5. Each joystick is
        // polled for buttons 0 to 4 and 15 to 19.
        for (int i = 1; i < 6; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (Input.GetButtonDown("J" + i + "B" + j))
                {
                    int Buttons = j;
                    int Joystick = i;

                    if (j >= 15)
                        Buttons = j - 15;

                    if (i > 4)
                        Joystick = 0;

                    ID.Add(new InputData(Joystick, Buttons));

                    Debug.Log("J" + i + "B" + Buttons);
                }
                if (Input.GetButton("J" + i + "B" + j))
                {
                    if (j >= 15)
                        j = j - 15;

                }
            }

            // The upper range is folded down by 15 and keeps the real joystick number. For
            // example, "J2B17" is stored as InputData(2, 2), the same as a press of "J2B2".
            for (int j = 15; j < 20; j++)
            {
                if (Input.GetButtonDown("J" + i + "B" + j))
                {
                    int Buttons = j;

                    if (Buttons >= 15)
                        Buttons = Buttons - 15;

                    ID.Add(new InputData(i, Buttons));
                    Debug.Log("J" + i + "B" + Buttons);
                }
                if (Input.GetButton("J" + i + "B" + j))
                {
                    int Buttons = j;

                    if (Buttons >= 15)
                        Buttons = Buttons - 15;

                }
            }
        }
        // Only the join, play, result and game-over branches read ID. Presses during chip-in,
        // ready and standby are dropped.
        if (gamePhase == GamebitPhase.PHASE_JOIN)
        {
            foreach (InputData Item in ID)
            {
                // Joystick numbers start at 1 and player indices at 0, hence the -1. A press from
                // joystick 5 (index -1 or 4) has no seat and is ignored.
                joystick_onPlayerJoin(Item.JoyStick - 1, Item.Button);
            }
        }
		else if(gamePhase == GamebitPhase.PHASE_CHIPIN) {
			// Entry: every seat throws its chips and the bet prompt plays. The timer check waits
			// until the next frame.
			if(changingPhase) {
				changingPhase = false;
                foreach (GamebitPlayer item in players)
                {
                    item.ThrowChips();
				}
                SoundSystem.PlaySFX(PleaseBetSFX);
			}
			else {
				// Uses a strict comparison, so chip-in lasts slightly longer than chipInTime.
				if(phaseTimer > GameSetting.chipInTime) {
                    gamePhase = GamebitPhase.PHASE_READY;
				}
			}
		}
		else if(gamePhase == GamebitPhase.PHASE_READY) {
			// Ready lasts two frames. The entry frame sets the seats up, and the next frame always
			// moves on to standby.
			if(changingPhase) {
				changingPhase = false;
				clearResultUI();
				// The mask is reset to full scale, because earlier tweens may have left it at
				// another scale.
				tableMask.gameObject.SetActive(true);
				tableMask.setScale(new Vector3(1,1,1));
				foreach(GamebitPlayer item in players) {
					item.ready();
				}
			}
			else {
				gamePhase = GamebitPhase.PHASE_STANDBY;
			}
		}
		else if(gamePhase == GamebitPhase.PHASE_STANDBY) {
			if(changingPhase) {
				changingPhase = false;
				
				foreach(GamebitPlayer item in players){
					item.standby();
				}
			}
			else {
				// When standbyTime has elapsed, play starts; until then the remaining time drives
				// the countdown.
				if(phaseTimer >= GameSetting.standbyTime) {
					gamePhase = GamebitPhase.PHASE_PLAY;
				} else {
					// The remaining time is truncated to whole seconds. With standbyTime 3 and
					// phaseTimer 0.4, the value is 2, so sprite "Ready_2" and CountDownSFX[2]
					// play. CountDownSFX needs an entry for every value this can reach.
					int countDownTime = (int)(GameSetting.standbyTime - phaseTimer);
					if(countDownTime != lastCountDownTime){
						lastCountDownTime = countDownTime;
						string icon_name="Ready_"+countDownTime;
                        SoundSystem.PlaySFX(CountDownSFX[countDownTime]);

						CommonFunc.setSprite(conutDownHint.sprite,icon_name);
						conutDownHint.show();
						tableMask.show();

                        // In arcade, the mask is made 30 percent opaque so that the table stays
                        // visible during the countdown.
                        if (GameSetting.gameType == GameType.ARCADE)
                        {
                            tableMask.sprite.color = new UnityEngine.Color(1f, 1f,1f,0.3f);
                            Debug.Log(tableMask.sprite.color);
                        }
					}
				}
			}
		}
		else if(gamePhase == GamebitPhase.PHASE_PLAY) {
			// Entry: all seats start play. In ladder mode each seat's flags are cleared, four
			// throws are allowed, and the pot on the table is shown and counted.
			if(changingPhase) {
				changingPhase = false;
                foreach (GamebitPlayer item in players)
                {
					item.startPlay();
                    if (GameSetting.gameMode == GameMode.LADDER)
                    {
                        item.outThisTime = false;
                        item.wantBitMore = false;
                        PlayerStillCanThrowCount = 4;
                        ChipsMaskOnTable.show();
                        ChipsOnTableTxt.show();
                        RefreshChipsCount();
                    }
				}
				conutDownHint.hide();
				tableMask.hide();
			}
			else {
                // Non-ladder rounds end when playTime runs out.
                if (phaseTimer >= GameSetting.playTime)
                {
                    if (GameSetting.gameMode != GameMode.LADDER)
                    {
                        gamePhase = GamebitPhase.PHASE_RESULT;
                    }
                    else if (GameSetting.gameMode == GameMode.LADDER)
                    {
                        // Ladder never ends on time. Rewinding to -1 restarts the countdown for
                        // the next thrower. With playTime 5, the next frame computes about 5.98,
                        // which truncates to 5. The ladder round ends only when no thrower is
                        // left.
                        phaseTimer = -1;
                    }
                }
				else {
                    // Dice presses are taken only on frames in the countdown. The entry frame and
                    // the frame on which time runs out do not take them.
                    foreach (InputData Item in ID)
                    {
                        onDiceButtonDown(Item.JoyStick - 1, Item.Button);
                    }
					// With playTime 5 and phaseTimer 1.3, the value is 3.
					int countDownTime = (int)(GameSetting.playTime - phaseTimer);

                    if (GameSetting.gameMode == GameMode.LADDER)
                    {
                        // Chosen every frame. The thrower is the lowest-scoring seat still in;
                        // because of <=, a later index wins a tie. The leader is the seat with the
                        // highest score above zero, and the earliest index wins a tie.
                        int LowScore = int.MaxValue;
                        int HighScore = 0;

                        GamebitPlayer PlayerWthHighScore = null;
                        int CurrentPlayerNum = -1;
                        for (int i = 0; i < players.Count; i++)
                        {
                            // All dice are locked first, and only the chosen thrower is unlocked
                            // below.
                            players[i].canClickDice = false;
                            if (players[i].diceScore <= LowScore && players[i].outThisTime == false && PlayerStillCanThrowCount > 0)
                            {
                                LowScore = players[i].diceScore;
                                CurrentPlayerNum = i;
                            }

                            if (players[i].diceScore > HighScore)
                            {
                                HighScore = players[i].diceScore;
                                PlayerWthHighScore = players[i];
                            }

                        }
                        // The crown is shown, and it moves to the current leader whenever one
                        // exists.
                        Crown.show();
                        if (PlayerWthHighScore != null)
                            PassTheCrown(PlayerWthHighScore);

                        // With no eligible thrower, the time board and crown are hidden and the
                        // round goes to the result phase.
                        if (CurrentPlayerNum != -1)
                        {
                            players[CurrentPlayerNum].canClickDice = true;

                            TimeBoard.show();
                            TimeBoard.setAlpha(1f);

                            // The board is reparented and tweened only when the thrower changes.
                            // This keeps the move and rotate tweens from restarting every frame.
                            if (TimeBoard.transform.parent != players[CurrentPlayerNum].transform)
                            {
                                TimeBoard.transform.parent = players[CurrentPlayerNum].transform;
                                Hashtable table = new Hashtable();
                                table.Add("position", new Vector3(0, -10, 0));
                                table.Add("islocal", true);
                                table.Add("time", 0.3f);
                                table.Add("easetype", iTween.EaseType.easeInCirc);
                                iTween.MoveTo(TimeBoard.gameObject, table);
                                table.Clear();

                                table.Add("rotation", new Vector3(0, -10, 0));
                                table.Add("islocal", true);
                                table.Add("time", 0.3f);
                                table.Add("easetype", iTween.EaseType.easeInCirc);
                                iTween.RotateTo(TimeBoard.gameObject, table);
                            }
                        }
                        else
                        {
                            if (TimeBoard != null)
                            {
                                TimeBoard.hide();
                                TimeBoardCountDown.hide();
                            }
                            if(Crown != null)
                                Crown.hide();
                            gamePhase = GamebitPhase.PHASE_RESULT;
                        }
                    }

					// Everything below runs once per whole-second change of the countdown.
					if(countDownTime != lastCountDownTime) {

                        // In non-ladder modes, every seat may click its dice after each tick. In
                        // ladder mode, the thrower selection above decides who can.
                        foreach (GamebitPlayer item in players)
                        {
                            if (GameSetting.gameMode != GameMode.LADDER)
                                item.canClickDice = true;
                        }

						lastCountDownTime = countDownTime;
                        
                        // Non-ladder modes show "Count_n" on the centre hint. Ladder shows
                        // "Timer-n" on the board that follows the thrower.
                        if (GameSetting.gameMode != GameMode.LADDER)
                        {
                            string icon_name = "Count_" + countDownTime;
                            CommonFunc.setSprite(conutDownHint.sprite, icon_name);
                            conutDownHint.fade(0.5f, 1, 0.2f);
                            conutDownHint.smoothScale(Vector3.one * 2, Vector3.one, 0.2f);
                        }
                        else
                        {
                            string icon_name = "Timer-" + countDownTime;
                            CommonFunc.setSprite(TimeBoardCountDown.sprite, icon_name);
                            TimeBoardCountDown.fade(0.5f, 1, 0.2f);
                            TimeBoardCountDown.smoothScale(Vector3.one * 2, Vector3.one, 0.2f);
                        }

                        // Pitch rises as time runs out. In PICK mode, 10 seconds left gives 0.1
                        // and 0 left gives 1.1. In other modes, 5 left gives 0.1, each second adds
                        // 0.2, and 0 left gives 1.1.
                        float Pitch = 0;
                        if (GameSetting.gameMode == GameMode.PICK)
                        {
                            Pitch = (10 - countDownTime) * 0.1f;
                        }
                        else
                        {
                            Pitch = (5 - countDownTime) * 0.2f;
                        }
						SoundSystem.PlaySFX(InGameCountDownSFX, 0.1f + Pitch);
                        // In CLICK mode, when the count reaches zero every seat rethrows once and
                        // its dice are locked.
                        if (GameSetting.gameMode == GameMode.CLICK)
                        {
                            if (countDownTime == 0)
                            {
                                foreach (GamebitPlayer item in players)
                                {
                                    item.clickModeRethrow();
                                    item.canClickDice = false;
                                }
                            }
                        }

                        // In PICK mode, users rethrow on every tick. Computer seats throw once,
                        // when the count reaches 1.
                        if (GameSetting.gameMode == GameMode.PICK)
                        {
                            foreach (GamebitPlayer item in players)
                            {
                                if (item.isUser)
                                    item.pickModeRethrow();
                                else
                                {
                                    if (countDownTime == 1)
                                        item.throwBig();
                                }
                            }
                            // The slip sound plays once per tick while dice are still moving.
                            // Single play checks only the user's seat; duel and arcade play it if
                            // any seat has not stopped.
                            if (GameSetting.gameType == GameType.SINGLE)
                            {
                                if (!players[0].pickModeStop)
                                {
                                    SoundSystem.PlaySFX(players[0].SFX_SlipDice);
                                }
                            }
                            else if (GameSetting.gameType == GameType.DUEL || GameSetting.gameType == GameType.ARCADE)
                            {
                                bool SoundCheak = false;
                                foreach (GamebitPlayer item in players)
                                {
                                    if (!item.pickModeStop)
                                    {
                                        SoundCheak = true;
                                    }
                                }
                                if(SoundCheak == true)
                                {
                                    SoundSystem.PlaySFX(players[0].SFX_SlipDice);
                                }
                            }
                        }

                        // End of one ladder turn. The thrower either takes the lead, stays in
                        // because they beat the score just above their own, or folds with their
                        // score lowered by one so that they lose ties.
                        if (GameSetting.gameMode == GameMode.LADDER)
                        {
                            // Runs once per ladder turn, on the tick where the count reaches zero.
                            if (countDownTime == 0)
                            {
                                // Built before the thrower is marked out below, so the thrower is
                                // in this list.
                                List<PlayerNScore> SortPlayer = new List<PlayerNScore>();
                                for (int i = 0; i < players.Count; i++)
                                {
                                    if (players[i].outThisTime == false)
                                    {
                                        PlayerNScore MyStructure = new PlayerNScore();
                                        MyStructure.Player = players[i];
                                        MyStructure.Score = players[i].diceScore;
                                        SortPlayer.Add(MyStructure);
                                    }
                                }

                                // Sort by score from highest to lowest. The thrower was picked as the
                                // lowest player still in and is sorted with the score from before
                                // the throw, so SortPlayer[Count-2] is the next score up the ladder.
                                SortPlayer.Sort(delegate(PlayerNScore x, PlayerNScore y)
                                {
                                    return -x.Score.CompareTo(y.Score);
                                });
                                for(int i = 0; i < SortPlayer.Count; i++)
                                {
                                    Debug.Log(SortPlayer[i].Score);
                                }


                                // The leader is found again over all seats. It must be a seat with
                                // a score above zero, and the earliest index wins a tie.
                                int HighestScore = 0;
                                GamebitPlayer PlayerWthHighScore = null;
                                for (int i = 0; i < players.Count; i++)
                                {
                                    if (players[i].diceScore > HighestScore)
                                    {
                                        PlayerWthHighScore = players[i];
                                        HighestScore = players[i].diceScore;
                                    }
                                }

                                // Only the current thrower still has canClickDice. A pending extra
                                // throw is made first, and then the thrower is marked out; the
                                // checks below may put them back in.
                                GamebitPlayer CurrentPlayer = null;
                                for (int i = 0; i < players.Count; i++)
                                {
                                    if(players[i].canClickDice)
                                    {
                                        if(players[i].wantBitMore)
                                        {
                                            players[i].clickModeRethrow();
                                        }
                                        players[i].outThisTime = true;
                                        players[i].wantBitMore = false;
                                        
                                        players[i].canClickDice = false;
                                        CurrentPlayer = players[i]; // 找出現在正在丟骰的人
                                    }
                                }

                                // Reset here and recounted below from the flags that are set now.
                                PlayerStillCanThrowCount = 0;
                                // A thrower who beats the leader takes the crown, and the old
                                // leader is put back in. For example, with sorted scores 12, 7 and
                                // 5, a thrower ending on 13 leads. A thrower ending on 8 beats the
                                // 7 above them and stays in. A thrower ending on 7 folds and drops
                                // to 6. The comparison with SortPlayer[Count - 2] needs at least
                                // two seats still in.
                                if (CurrentPlayer.diceScore > PlayerWthHighScore.diceScore)
                                {
                                    PlayerWthHighScore.outThisTime = false;
                                    CurrentPlayer.outThisTime = false;
                                    PlayerWthHighScore = CurrentPlayer;
                                    if (Crown != null)
                                    {
                                        PassTheCrown(PlayerWthHighScore);
                                    }
                                }
                                else if (CurrentPlayer.diceScore > SortPlayer[SortPlayer.Count - 2].Score)
                                {
                                    CurrentPlayer.outThisTime = false;
                                }
                                else
                                {
                                    // Folding lowers the score by one, so the folded seat loses
                                    // every tie, and it stays out.
                                    CurrentPlayer.ShowAsFold();
                                    CurrentPlayer.diceScore--;
                                    CurrentPlayer.outThisTime = true;
                                }

                                // When no seat other than the leader is left in, the next frame
                                // finds no thrower and ends the round.
                                for (int i = 0; i < players.Count; i++)
                                {
                                    if (players[i].outThisTime == false && players[i] != PlayerWthHighScore)
                                    {
                                        PlayerStillCanThrowCount++;
                                    }
                                }
                            }
                        }
					}
				}
			}
		}
		else if(gamePhase == GamebitPhase.PHASE_RESULT) {
			// Entry: dice are finished and the result is settled once. After that, button presses
			// are checked every frame.
			if(changingPhase) {
				changingPhase = false;
                foreach (GamebitPlayer item in players)
                {
					item.finishPlay();
				}
				conutDownHint.hide();
				checkResult();
			}
            foreach (InputData Item in ID)
            {
                onResultPhaseButtonDown(Item.JoyStick - 1, Item.Button);
            }
		}
        else if (gamePhase == GamebitPhase.PHASE_GAMEOVER)
        {
            // Only after the last arcade elimination. Presses can replay or quit.
            foreach (InputData Item in ID)
            {
                onGameOverButtonDown(Item.JoyStick - 1, Item.Button);
            }
        }
		// Added after the phase logic. A phase set during this frame therefore begins counting in
		// the same frame.
		phaseTimer += Time.deltaTime;
	}

    /// <summary>
    /// Moves the crown only when the leader changes. It is reparented to the leader, scaled up to 3
    /// and shrunk back after 0.3 s by SetCrown, then tweened over 0.6 s to a local offset with its
    /// rotation reset.
    /// </summary>
    private void PassTheCrown(GamebitPlayer PlayerWthHighScore)
    {
        if (Crown.transform.parent != PlayerWthHighScore.transform)
        {
            Crown.transform.parent = PlayerWthHighScore.transform;
            Crown.smoothScale(Vector3.one * 3, 0.3f);
            Invoke("SetCrown", 0.3f);

            Hashtable table = new Hashtable();
            table.Add("position", new Vector3(0, 65, 0));
            table.Add("islocal", true);
            table.Add("time", 0.6f);
            table.Add("easetype", iTween.EaseType.easeInCirc);
            iTween.MoveTo(Crown.gameObject, table);
            table.Clear();

            table.Add("rotation", new Vector3(0, 0, 0));
            table.Add("islocal", true);
            table.Add("time", 0.6f);
            table.Add("easetype", iTween.EaseType.easeInCirc);
            iTween.RotateTo(Crown.gameObject, table);
        }
    }

    /// <summary>
    /// Called by name through Invoke in PassTheCrown, so renaming it breaks that call.
    /// </summary>
    void SetCrown()
    {
        Crown.smoothScale(Vector3.one, 0.3f);
    }

	protected override void OnGUI() {
		base.OnGUI(); 
		string str = string.Empty;
		
		for(int i = 0; i < players.Count; ++i) {
			GamebitPlayer player = players[i];
			str += " Player" + (i + 1) + " - " + CommonFunc.GetStringValue(player.diceScoreType) + "(" + player.diceScore + ")";
		}

	}
	
	/// <summary>
	/// Hides the result images and result buttons before a round. Arcade hides the start button
	/// instead of the draw, lose and duel images, which it never shows. Every type ends with the
	/// table mask hidden.
	/// </summary>
	void clearResultUI() {
        if (GameSetting.gameType != GameType.ARCADE)
        {
            drawImg.gameObject.SetActive(false);
            singleLoseImg.gameObject.SetActive(false);
            DuelPlayerWinImg.gameObject.SetActive(false);
            DuelOpponentWinImg.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
        }
        else if (GameSetting.gameType == GameType.ARCADE)
        {
            startButton.gameObject.SetActive(false);
        }
        okButton_mini.gameObject.SetActive(false);
		singleWinImg.gameObject.SetActive(false);
		nextRoundButton.gameObject.SetActive(false);
		okButton.gameObject.SetActive(false);
		noChipButton.gameObject.SetActive(false);
		quitButton.gameObject.SetActive(false);
		tableMask.hide();
	}
	
	/// <summary>
	/// Removes the thrown chip objects by their "Chips" and "Chip" tags. RefreshChipsCount and the
	/// ladder payout count the same tags. Unity destroys the objects at the end of the frame, so a
	/// tag search later in the same frame still finds them.
	/// </summary>
	void ClearChipsOnTable() {
		GameObject[] ChipOntable = GameObject.FindGameObjectsWithTag("Chips");     
		GameObject[] ChipOntable2 = GameObject.FindGameObjectsWithTag("Chip");

		foreach(GameObject item in ChipOntable) {
			Destroy(item);
		}
		foreach(GameObject item in ChipOntable2) {
			Destroy(item);
		}
	}
	
	/// <summary>
	/// Setting the current phase again is ignored. This keeps a repeated assignment from restarting
	/// the timer or rerunning the entry work.
	/// </summary>
	public GamebitPhase gamePhase {
		get { return mGamePhase; }
		set {
			if(mGamePhase == value) {
				return;
			}
			mGamePhase = value;
			phaseTimer = 0;
			changingPhase = true;
		}
	}

	void checkResult() {
        // Single play: a draw moves no chips, a win pays seat 0, and a loss records the loss and
        // adds 1 to the jackpot.
        if (GameSetting.gameType == GameType.SINGLE)
        {
            if (players[0].diceScore == players[1].diceScore)
            {

                drawImg.gameObject.SetActive(true);
				
                drawImg.fade(0,1,1);
				SoundSystem.PlaySFX(RoundEndSFX);
                
            }
            else if (players[0].diceScore > players[1].diceScore)
            {
                // The payout is twice the entry cost. With wager 100, the player paid 10 to enter
                // and gets 20 back. The overload with a delay credits it through a coroutine, so
                // it arrives after this method returns.
                AddPlayerChips(GameSetting.wager*2/10, 1);
                userData.singleWinNum++;
				players[0].GrabChips();
                singleWinImg.gameObject.SetActive(true);

                singleWinImg.fade(0, 1, 1);
				SoundSystem.PlaySFX(PlayerWinSFX[0]);
            }
            else {
                userData.singleLoseNum++;
				userData.AddJP(1);
				players[1].GrabChips();
                singleLoseImg.gameObject.SetActive(true);

                singleLoseImg.fade(0, 1, 1);
				SoundSystem.PlaySFX(RoundEndSFX);
            }
            userData.SingleGameNum++;
            
			// Story mode offers another round only while the saved chip balance is positive, or
			// when a win is about to pay. Otherwise the only choice is to leave.
			if(userData.chip > 0 || players[0].diceScore > players[1].diceScore){
				nextRoundButton.gameObject.SetActive(true);
                nextRoundButton.fade(0, 1, 1);
				quitButton.gameObject.SetActive(true);
                quitButton.fade(0, 1, 1);
			}
			else {
				noChipButton.gameObject.SetActive(true);
                noChipButton.fade(0, 1, 1);
			}
			
            tableMask.fade(0, 1, 1);
        }
        else if (GameSetting.gameType == GameType.DUEL) {
            if (players[0].diceScore == players[1].diceScore) {
                drawImg.gameObject.SetActive(true);
                drawImg.fade(0,1,1);
				SoundSystem.PlaySFX(RoundEndSFX);
            }
            else if (players[0].diceScore > players[1].diceScore)
            {
                players[0].chip += GameSetting.wager*2;
                players[0].GrabChips();
                DuelPlayerWinImg.gameObject.SetActive(true);
				DuelPlayerWinImg.transform.localPosition = new Vector3(0,100,0);
                DuelPlayerWinImg.fade(0, 1, 1);

                // When seat 0 wins, the buttons sit at 0 degrees on one side. When seat 1 wins,
                // they are mirrored in position and turned 180 degrees.
                nextRoundButton.transform.localPosition = new Vector3(0, -50, 0);
                quitButton.transform.localPosition = new Vector3(0, -150, 0);
				okButton.transform.localPosition = new Vector3(0, -55, 0);
				okButton.transform.localRotation = Quaternion.Euler(0,0,0);
				nextRoundButton.transform.localRotation = Quaternion.Euler(0,0,0);
				quitButton.transform.localRotation = Quaternion.Euler(0,0,0);
                SoundSystem.PlaySFX(PlayerWinSFX[1]);
            }
            else {
                players[1].chip += GameSetting.wager*2;
                players[1].GrabChips();
                DuelOpponentWinImg.gameObject.SetActive(true);
				DuelOpponentWinImg.transform.localPosition = new Vector3(0,-100,0);
                DuelOpponentWinImg.fade(0, 1, 1);

                nextRoundButton.transform.localPosition = new Vector3(0, 50, 0);
                quitButton.transform.localPosition = new Vector3(0, 150, 0);
				okButton.transform.localPosition = new Vector3(0, 55, 0);
				okButton.transform.localRotation = Quaternion.Euler(0,0,180);
				nextRoundButton.transform.localRotation = Quaternion.Euler(0,0,180);
				quitButton.transform.localRotation = Quaternion.Euler(0,0,180);
                SoundSystem.PlaySFX(PlayerWinSFX[2]);
            }
			
			// A next round is offered only while both seats still hold chips. Otherwise the OK
			// button leads back to the title.
			if(players[0].chip > 0 && players[1].chip > 0) {
				nextRoundButton.gameObject.SetActive(true);
                nextRoundButton.fade(0, 1, 1);
				quitButton.gameObject.SetActive(true);
                quitButton.fade(0, 1, 1);
			}
			else {
				okButton.gameObject.SetActive(true);
                okButton.fade(0, 1, 1);
			}
			
            tableMask.fade(0, 1, 1);
        }
		else if (GameSetting.gameType == GameType.ONLINE) {
			
		}
		else if (GameSetting.gameType == GameType.ARCADE) {
            int HighestScore = 0;
            int Winner = 0;
            int NumberOfUser = 0;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].diceScore > HighestScore)
                {
                    HighestScore = players[i].diceScore;
                    Winner = i;
                }
                if (players[i].isUser)
                    NumberOfUser++;
            }
    
            // In ladder mode the multiplier is instead the number of chip objects on the table,
            // found by their tags.
            if (GameSetting.gameMode == GameMode.LADDER)
            {
                ChipsMaskOnTable.hide();
                ChipsOnTableTxt.hide();
                NumberOfUser = 0;
                GameObject[] Chips = GameObject.FindGameObjectsWithTag("Chips");
                GameObject[] Chip = GameObject.FindGameObjectsWithTag("Chip");

                foreach (GameObject item in Chips)
                {
                    NumberOfUser++;
                }

                foreach (GameObject item in Chip)
                {
                    NumberOfUser++;
                }
            }

            mCurWinner = Winner;
            // Counts ordered pairs of equal scores anywhere in the list, not just at the top.
            // Scores 9, 4 and 4 give 2, so outside ladder that round is a draw and mCurWinner
            // becomes 5.
            int Check = 0;
            for (int i = 0; i < players.Count; i++)
            {
                for(int j = 0; j < players.Count; j++)
                {
                    if(players[i].diceScore == players[j].diceScore && i != j)
                    {
                        Check++;
                        mCurWinner = 5;
                    }
                }
            }

            // In ladder mode, only seats tied with the top score count, so a tie lower down does
            // not cause a draw.
            if (GameSetting.gameMode == GameMode.LADDER)
            {
                Check = 0;
                int HighScore = 0;
                GamebitPlayer PlayerWthHighScore = null;
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].diceScore > HighScore)
                    {
                        HighScore = players[i].diceScore;
                        PlayerWthHighScore = players[i];
                    }
                }
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].diceScore == PlayerWthHighScore.diceScore && players[i] != PlayerWthHighScore)
                    {
                        Check++;
                    }
                }
            }

            
            // With no tie, the winner gains wager times the multiplier. With wager 10 and three
            // users, that is 30.
            if (Check == 0)
            {
                players[Winner].GrabChips();

                players[Winner].chip += GameSetting.wager * NumberOfUser;
                players[Winner].GetChipAnimation();
                // The sound index and the banner sprite come from the arcade number that the
                // winner's seat reports as a string.
                SoundSystem.PlaySFX(PlayerWinSFX[int.Parse(players[Winner].getArcadePlayerNum())]);
                singleWinImg.gameObject.SetActive(true);
                CommonFunc.setSprite(singleWinImg.GetComponent<tk2dSprite>(), "Win_" + players[Winner].getArcadePlayerNum() + "P");
                singleWinImg.fade(0, 1, 1);

                Debug.Log("bettingOdds ::" + NumberOfUser);
                // The winner is kept by reference because removing busted seats below shifts the
                // indices.
                GamebitPlayer PlayerCheck = players[Winner];
                // Seats with no chips left are told they are out and are nulled. SortPlayers then
                // removes them and finds the winner's new index by name. For example, with seats
                // A, B and C, if B busts and C won, C moves from index 2 to 1.
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].chip <= 0)
                    {
                        Debug.Log(players[i].name + " NoMoreChipsToPlay");
                        players[i].noMoreChipsToPlay();
                        players[i] = null;
                    }
                }
                SortPlayers(players[Winner].name);

                if (PadVersion)
                {
                    ResultBoard.transform.rotation = PlayerCheck.transform.rotation;
                }

                // One seat left means game over. The winner banner and flash show, the other join
                // buttons are dimmed, and the buttons to replay or leave appear.
                if (players.Count == 1)
                {
                    SoundSystem.PlaySFX(SFX_Clapping);
                    Debug.Log("Winner_" + int.Parse(PlayerCheck.getArcadePlayerNum()) + "P");
                    singleWinImg.setUIScale(Vector3.one);
                    CommonFunc.setSprite(singleWinImg.GetComponent<tk2dSprite>(), "Winner_" + int.Parse(PlayerCheck.getArcadePlayerNum()) + "P");
                    tableMask.fade(0, 0.5f, 1);
                    players[0].showFlash();
                    foreach (UIBase Item in JoinButton)
                    {
                        // Compares each join button's object with the winner's object, so only the
                        // winner's own button keeps full alpha.
                        if (Item.gameObject != players[0].gameObject)
                        {
                            Item.setAlpha(0.5f);
                        }
                    }
                    noChipButton.gameObject.SetActive(true);
                    okButton_mini.gameObject.SetActive(true);
                    tableMask.fade(0, 0.7f, 1);
                    noChipButton.transform.localPosition = new Vector3(-80, -95, 0);
                    gamePhase = GamebitPhase.PHASE_GAMEOVER;
                }
                else
                {
                    nextRoundButton.gameObject.SetActive(true);
                    nextRoundButton.fade(0, 1, 1);
                    quitButton.gameObject.SetActive(true);
                    quitButton.fade(0, 1, 1);
                    quitButton.gameObject.transform.localPosition = new Vector3(-80, -95, 0);
                    noChipButton.transform.localPosition = new Vector3(-80, -50, 0);
                    if (PadVersion)
                    {
                        quitButton.gameObject.transform.localPosition = new Vector3(-60, -95, 0);
                        noChipButton.transform.localPosition = new Vector3(-60, -50, 0);
                    }
                }
            }
            else
            {
                // On a draw, every seat still in gets its wager back with the chip animation. The
                // round-end sound is played once per seat.
                singleWinImg.gameObject.SetActive(true);
                CommonFunc.setSprite(singleWinImg.GetComponent<tk2dSprite>(), "Draw");
                singleWinImg.fade(0, 1, 1);
                
                for (int i = 0; i < players.Count; i++)
                {
                    players[i].GrabChipOnDraw();
                    players[i].chip += GameSetting.wager;
                    players[i].GetChipAnimation();
                    SoundSystem.PlaySFX(RoundEndSFX);
                }
                nextRoundButton.gameObject.SetActive(true);
                nextRoundButton.fade(0, 1, 1);
                quitButton.gameObject.SetActive(true);
                quitButton.gameObject.transform.localPosition = new Vector3(-80, -50, 0);
                quitButton.fade(0, 1, 1);
                tableMask.fade(0, 0, 1);
            }
        }

        conutDownHint.hide();
	}

    /// <summary>
    /// Starts the next round after a result. Single play has a 20 percent chance to open a mini
    /// game instead. That path charges no entry for the round, and the mini game returns straight
    /// to chip-in.
    /// </summary>
    private void onNextRound(UIButton button, params object[] args) {
        if (GameSetting.gameType == GameType.SINGLE) {
            if (UnityEngine.Random.value < 0.2f)
            {
                Debug.Log("Got Mini Game Chance");
                ClearChipsOnTable();
                StartMiniGame();
            }
            else
            {
                // The same entry cost as in Start: a tenth of the wager in chips, plus a hundredth
                // as bonus.
                AddPlayerChips(-GameSetting.wager / 10);
                AddPlayerBonus(GameSetting.wager / 100);
                ClearChipsOnTable();
                gamePhase = GamebitPhase.PHASE_CHIPIN;
                clearResultUI();
            }
        }
        else if (GameSetting.gameType == GameType.DUEL) {
            // Each duel seat pays the wager again before chip-in.
            players[0].chip -= GameSetting.wager;
            players[1].chip -= GameSetting.wager;
            ClearChipsOnTable();
            gamePhase = GamebitPhase.PHASE_CHIPIN;
            clearResultUI();
        }
        else if (GameSetting.gameType == GameType.ONLINE) {
            ClearChipsOnTable();
            gamePhase = GamebitPhase.PHASE_CHIPIN;
            clearResultUI();
        }
        else if (GameSetting.gameType == GameType.ARCADE)
        {
            // Every arcade seat still in pays the wager. Eliminated seats are already gone from
            // the list.
            foreach (GamebitPlayer item in players)
            {
                item.chip -= GameSetting.wager;
            }
            ClearChipsOnTable();
            gamePhase = GamebitPhase.PHASE_CHIPIN;
            clearResultUI();
        }
    }

    /// <summary>
    /// Touch join. The seat comes from the last character of the button name, so a button named
    /// "Join3" toggles index 2. Only single-digit seat numbers work.
    /// </summary>
    private void onPlayerJoin(UIButton button, params object[] args)
    {
        if (gamePhase != GamebitPhase.PHASE_JOIN)
            return;

        int PlayerNum = int.Parse(button.name.Remove(0, button.name.Length - 1)) - 1;
        if (!players[PlayerNum].isUser)
        {
            players[PlayerNum].isUser = true;
            players[PlayerNum].showJoinInfo(false);
        }
        else
        {
            players[PlayerNum].isUser = false;
            players[PlayerNum].showJoinInfo(true);
        }
    }

    /// <summary>
    /// Button 2 toggles the seat. Joining stores the index in JoystickNum, which is the value
    /// Update passes for this joystick, so later dice presses find the seat. Leaving stores -1.
    /// </summary>
    private void joystick_onPlayerJoin(int JoyStickNum, int ButtonNum)
    {
        if (gamePhase != GamebitPhase.PHASE_JOIN)
            return;

        int PlayerNum = JoyStickNum;
        if (PlayerNum < 0 || PlayerNum >= players.Count)
            return;
        if (!players[PlayerNum].isUser && ButtonNum == 2)
        {
            players[PlayerNum].isUser = true;
            players[PlayerNum].showJoinInfo(false);
            players[PlayerNum].JoystickNum = JoyStickNum;
        }
        else if (players[PlayerNum].isUser && ButtonNum == 2)
        {
            players[PlayerNum].isUser = false;
            players[PlayerNum].showJoinInfo(true);
            players[PlayerNum].JoystickNum = -1;
        }

        // Button 3 acts as the start button. Button 0 releases okButton, which in arcade leaves to
        // the title.
        if (ButtonNum == 3)
        {
            startButton.onButtonDown();
        }
        else if (ButtonNum == 0)
        {
            okButton.onButtonUp();
        }
            
    }

    /// <summary>
    /// Toggles a seat by index, as onPlayerJoin does. It does not change the seat's JoystickNum.
    /// </summary>
    public void PlayerJoin(int JoinNum)
    {
        if (gamePhase != GamebitPhase.PHASE_JOIN)
            return;

        if (!players[JoinNum].isUser)
        {
            players[JoinNum].isUser = true;
            players[JoinNum].showJoinInfo(false);
        }
        else
        {
            players[JoinNum].isUser = false;
            players[JoinNum].showJoinInfo(true);
        }
    }

    /// <summary>
    /// Needs at least two joined seats. Unjoined seats are nulled and removed, so from here players
    /// holds only users.
    /// </summary>
    private void onStartArcadeGame(UIButton button, params object[] args)
    {
        int NumberOfPlayer = 0;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isUser)
                NumberOfPlayer++;
        }

        if (NumberOfPlayer < 2)
            return;

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isUser)
            {
                players[i].StartArcadeMode();
            }
            else
            {
                players[i] = null;
            }
        }

        foreach (UIButton Item in JoinButton)
        {
            // The join buttons' colliders are shrunk to zero. PICK mode gives them a fixed box
            // instead.
            Item.GetComponent<BoxCollider>().size = new Vector3();
            if (GameSetting.gameMode == GameMode.PICK)
            {
                Item.GetComponent<BoxCollider>().size = new Vector3(355, 162, 0);
                Item.GetComponent<BoxCollider>().center = new Vector3(0, -36, 0);
            }
        }
        clearResultUI();
        SortPlayers();
        gamePhase = GamebitPhase.PHASE_CHIPIN;
    }

	/// <summary>
	/// Shared by the quit, OK and no-chip buttons. During a mini game it ends the mini game instead
	/// of leaving. Arcade leaves without saving, and the other types save userData when they leave.
	/// </summary>
	private void onGoTitleStage(UIButton button, params object[] args) {
		if (gamePhase == GamebitPhase.PHASE_MINIGAME) {
			foreach(MiniGameBase item in MiniGames) {
				item.enabled = false;
			}
			OnMiniGameEnded();
		}
        else if (GameSetting.gameType == GameType.ARCADE)
        {
            if (!PadVersion)
                changeStage(StageType.STAGE_ARCADETITLE);
            else
                changeStage(StageType.STAGE_PADTITLE);
        }
		else {
			changeStage(StageType.STAGE_TITLE);
			userData.saveData();
		}
	}

    /// <summary>
    /// Despite the name, this reloads the arcade game stage, or the pad one, and saves userData.
    /// </summary>
    private void onGoArcadeTitleStage(UIButton button, params object[] args)
    {
        if (!PadVersion)
            changeStage(StageType.STAGE_ARCADEGAMEBIT);
        else
            changeStage(StageType.STAGE_PADGAMEBIT);
        userData.saveData();
    }

    /// <summary>
    /// The pot shown on the table is the number of tagged chip objects times the wager. For
    /// example, 6 objects at wager 10 shows "60". Outside ladder mode it shows 0.
    /// </summary>
    public void RefreshChipsCount()
    {
        int TotalChips = 0;
        if (GameSetting.gameMode == GameMode.LADDER)
        {
            TotalChips = 0;
            GameObject[] Chips = GameObject.FindGameObjectsWithTag("Chips");
            GameObject[] Chip = GameObject.FindGameObjectsWithTag("Chip");

            foreach (GameObject item in Chips)
            {
                TotalChips++;
            }

            foreach (GameObject item in Chip)
            {
                TotalChips++;
            }
        }
        ChipsOnTableTxt.textMesh.text = (TotalChips * GameSetting.wager).ToString();
        ChipsOnTableTxt.textMesh.Commit();
    }

	/// <summary>
	/// Seats 0 and 1 hide their dice and one mini game is enabled at random. Random.Range with ints
	/// excludes the upper bound, so any index can be chosen, but the list must not be empty.
	/// </summary>
	private void StartMiniGame() {
        SoundSystem.PlayBGM(BGM_MiniGame, true);
		players[0].hideDices();
		players[1].hideDices();
		clearResultUI();
		tableMask.show();
		MiniGames[UnityEngine.Random.Range(0, MiniGames.Count)].enabled = true;
		gamePhase = GamebitPhase.PHASE_MINIGAME;
	}
	
	/// <summary>
	/// Brings the dice and the main music back, clears the table and returns to chip-in without
	/// charging an entry.
	/// </summary>
	public void OnMiniGameEnded() {
		players[0].showDices();
		players[1].showDices();
		clearResultUI();
		ClearChipsOnTable();
        SoundSystem.PlayBGM(BGM, true);
        gamePhase = GamebitPhase.PHASE_CHIPIN;
	}

    /// <summary>
    /// Keeps seat 0's shown chips and the saved balance in step. Only a gain plays the animation
    /// and the clapping; a charge is silent.
    /// </summary>
    public void AddPlayerChips(int ChipsCount)
    {
        Debug.Log("CurChips : " + userData.chip);
        players[0].chip += ChipsCount;
        userData.addChip(ChipsCount);
        if (ChipsCount > 0)
        {
            players[0].GetChipAnimation();
            SoundSystem.PlaySFX(SFX_Clapping);
        }
        Debug.Log("CurChipsOmega : " + userData.chip);
    }

    /// <summary>
    /// Keeps seat 0's shown bonus and the saved bonus in step. Only a gain animates.
    /// </summary>
    public void AddPlayerBonus(int BonusCount)
    {
        Debug.Log("CurBonus : " + userData.bonus);
        players[0].bonus += BonusCount;
        userData.addBonus(BonusCount);
        if (BonusCount > 0)
        {
            players[0].GetBonusAnimation();
        }
        Debug.Log("CurBonusOmega : " + userData.bonus);
    }

    /// <summary>
    /// The credit is applied later by a coroutine, so callers reading chips right after the call
    /// see the old value.
    /// </summary>
    public void AddPlayerChips(int ChipsCount, float delay)
    {
        StartCoroutine(AddPlayerChipsWithDelay(ChipsCount, delay));
    }

    /// <summary>
    /// Removes null seats and keeps the order of the rest. After each removal the scan starts over,
    /// because RemoveAt shifts the later entries. For example, A, null, null, B becomes A, B after
    /// two passes.
    /// </summary>
    public void SortPlayers()
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] == null)
            {
                players.RemoveAt(i);
                SortPlayers();
                return;
            }
        }
    }

    /// <summary>
    /// Removes null seats, then points mCurWinner at the seat whose object has the given name. If
    /// no name matches, mCurWinner keeps its earlier value.
    /// </summary>
    public void SortPlayers(string WinnerName)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] == null)
            {
                players.RemoveAt(i);
                SortPlayers();
                break;
            }
        }

        for(int i = 0; i < players.Count; i++)
        {
            if (players[i].gameObject.name == WinnerName)
            {
                mCurWinner = i;
            }
        }
    }
    
    /// <summary>
    /// Waits one second, then credits seat 0 and the saved balance as AddPlayerChips does, but
    /// without the clapping.
    /// </summary>
    IEnumerator AddPlayerChipsWithDelay(int ChipsCount, float delay) {
		yield return new WaitForSeconds(1);
		
		Debug.Log("CurChips : " + userData.chip);
		players[0].chip += ChipsCount;
        userData.addChip(ChipsCount);
        if (ChipsCount > 0)
        {
            players[0].GetChipAnimation();
        }
		Debug.Log("CurChipsOmega : " + userData.chip);
    }
	
	/// <summary>
	/// Sends the press to every seat bound to this joystick index. Seats with no matching
	/// JoystickNum never receive it.
	/// </summary>
	public void onDiceButtonDown(int joyStickNum, int buttonNum) {
		foreach(GamebitPlayer item in players) {
			if(item.JoystickNum == joyStickNum) {
				item.onThrowDice(buttonNum);
			}
		}
	}
	
	/// <summary>
	/// Only the round winner's joystick can press next (button 3) or quit (button 0). The index
	/// check is needed because mCurWinner may be 5. After a tie, 5 lets any joystick do both.
	/// </summary>
	public void onResultPhaseButtonDown(int joyStickNum, int buttonNum) {
		foreach(GamebitPlayer item in players) {
			if(item.JoystickNum == joyStickNum && mCurWinner < players.Count && item == players[mCurWinner]) {
				if(buttonNum == 3) {
                    Debug.Log("NEXT");
					nextRoundButton.onButtonDown();
				}
				else if(buttonNum == 0) {
                    Debug.Log("EXIT");
					quitButton.onButtonUp();	
				}
			}
		}
        if (mCurWinner == 5)
        {
            if (buttonNum == 3)
            {
                Debug.Log("NEXT");
                nextRoundButton.onButtonDown();
            }
            else if (buttonNum == 0)
            {
                Debug.Log("EXIT");
                quitButton.onButtonUp();
            }
        }
	}

    /// <summary>
    /// Only seat 0, the last one left after the final elimination, can act. Buttons 3 or 4 press
    /// replay, and button 0 releases OK to leave.
    /// </summary>
    public void onGameOverButtonDown(int joyStickNum, int buttonNum)
    {
        foreach (GamebitPlayer item in players)
        {
            if (item.JoystickNum == joyStickNum && item == players[0])
            {
                if (buttonNum == 4 || buttonNum == 3)
                {
                    Debug.Log("AGAIN");
                    okButton_mini.onButtonDown();
                }
                else if (buttonNum == 0)
                {
                    Debug.Log("QUIT");
                    okButton.onButtonUp();
                }
            }
        }
    }
	
}
