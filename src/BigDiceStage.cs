/*
 * Runs one match of a dice comparison game in which the player taps the dice set with the higher
 * DiceScore before a timer runs out. Tapping the Start button moves gamePhase from NONE to
 * PHASE_READY. Update then runs a countdown and alternates PHASE_STANDBY (rethrow the sets and
 * rank them into ScoreList) with PHASE_PLAY (a tap window with a sliding time bar). This repeats
 * until a round limit, a miss in one-life mode or the one-minute clock ends the game in
 * PHASE_RESULT. ChooseSet scores a tap and empties ScoreList, so each round takes one answer. The
 * gamePhase setter resets phaseTimer and starts the result animation, after which ShowResultUI
 * saves best scores or reports the score to cash play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BigDiceStage : StageBase
{
	/// <summary>
	/// Phases in order of play: NONE until Start is tapped, then the PHASE_READY countdown, then
	/// PHASE_STANDBY and PHASE_PLAY alternate each round until PHASE_RESULT.
	/// </summary>
	public enum GamebitPhase
	{
		NONE,
		PHASE_READY,
		PHASE_STANDBY,
		PHASE_PLAY,
		PHASE_RESULT,
		PHASE_GAMEOVER,
	}
	
	private GamebitPhase mGamePhase;
	/// <summary>
	/// Assigning the current value does nothing, so phaseTimer is not reset; ChooseSet relies on
	/// this when it sets PHASE_STANDBY twice in one tap. A real change zeroes phaseTimer, and
	/// entering PHASE_RESULT runs onResult once, which starts the end-of-game animation.
	/// </summary>
	public GamebitPhase gamePhase
	{
		get
		{
			return mGamePhase;
		}
		set
		{
			if (mGamePhase == value)
			{
				return;
			}
			mGamePhase = value;
			phaseTimer = 0;
			changingPhase = true;
			
			if(value == GamebitPhase.PHASE_RESULT)
			{
				onResult();
			}
		}
	}
	
	/// <summary>
	/// Used only when debugMode is set, in which case Start writes it into GameSetting.gameMode;
	/// otherwise Start copies the live mode back into it.
	/// </summary>
	public GameMode debugGameMode 				= GameMode.BIG_ONEMIN;
	public bool debugMode;
	
	public bool 	PadVersion;
	public UIButton TapedButton;
	
	public UIBase TimeBoard;
	public UIBase TimeBoardCountDown;
	public UIBase Crown;
	public UIBase ChipsMaskOnTable;
	public UIBase ChipsOnTableTxt;
	
	public UIButton StartBtn;
	public UIButton nextRoundButton;
	public UIButton okButton;
	public UIButton okButton_mini;
	public UIButton noChipButton;
	public UIButton startButton;
	public UIButton quitButton;
	public UIButton PauseBtn;
	public UIButton ResumeBtn;
	public UIButton RestartBtn;
	public GameObject PauseBtnSet;
	
	public UIBase RightWrongUI;
	public UIBase Text_Round;
	public UIBase Text_Score;
	
	public UIBase TimeUI;
	public UIBase TimeUI_Bot;
	
	public UIBase MiddleMask;
	public UIBase MiddleCountDown;
	public UIBase MessageUI;
	public UIBase ModeInfo;
	
	public UIBase ResultTitle;
	public UIBase ResultFlash1;
	public UIBase ResultFlash2;
	public UIBase ResultText_Score;
	public UIBase ResultText_Best;
	
	public List<UIButton> JoinButton;
	
	/// <summary>
	/// Only the first two sets get the tap callback in Start, and HideTable, ShowTable, onResult
	/// and the tie check in ReThrowAllDiceSets touch only indices 0 and 1, yet ChooseSet also has
	/// scoring rules for three and five sets.
	/// </summary>
	public List<DiceSet> DiceSets;
	/// <summary>
	/// Scores of all sets for the current round, sorted ascending by ArrangeScoreList, so a set's
	/// rank is its index here. ChooseSet ignores taps while the list is empty, and it is cleared
	/// after a tap, a timeout or game over, so each round accepts one answer.
	/// </summary>
	public List<int> ScoreList;
	private List<int> playerDiceScore = new List<int>();
	
	public GameObject 			ResultBoard;
	public List<MiniGameBase> 	MiniGames = new List<MiniGameBase>();
	
	#region SFX SetUp
	public AudioClip BGM;
	public AudioClip BGM_MiniGame;
	public AudioClip SFX_Clapping;
	#endregion
	
	private float 	TimeLeft = 60;
	
	public List<InputData> 				ID;
	public int 							PlayerStillCanThrowCount;
	private int 						mCurWinner;
	
	/// <summary>
	/// Serializable so the ID list can be edited in the Unity Inspector; each entry pairs a
	/// joystick number with a button number.
	/// </summary>
	[System.Serializable]
	public class InputData
	{
		public int JoyStick;
		public int Button;
		
		public InputData(int JoystickNum,int ButtonNum)
		{
			JoyStick = JoystickNum;
			Button = ButtonNum;
		}
	}
	
	#region Round & Score
	public List<tk2dSprite> ModeInfos;
	
	public List<AudioClip> CountDownSFX;
	public List<AudioClip> PlayerWinSFX;
	public AudioClip RoundEndSFX;
	public AudioClip PleaseBetSFX;
	
	public float CountDownTime_Ready 	= 2f; //秒
	public float CountDownTime_Standby 	= 1f;//秒
	/// <summary>
	/// ShowTable replaces this per mode and ChooseSet shortens it after right answers, so the
	/// Inspector value is only a starting point.
	/// </summary>
	public float CountDownTime_Play 	= 5f;//秒
	public float CountDownTime_Result 	= 2f;//秒
	public AudioClip InGameCountDownSFX;
	public AudioClip AnswerRight;
	public AudioClip AnswerWrong;
	public AudioClip SFX_CloseTimer;
	public AudioClip BGM_GameOver;
	public AudioClip SFX_ThrowDice;
		
	public int ComboTimes;
	public int TotalScore;
	public int curRound;
	/// <summary>
	/// Replaced in ShowTable: 20 for tour and cash play, int.MaxValue for one-life and one-minute,
	/// which end by a miss or by the clock instead.
	/// </summary>
	public int MaxRound 				= 10;
	
	public bool isPause;	
	private bool isPunching;
	
	#endregion
	
	#region BGM Playing
	/// <summary>
	/// Seconds since the last phase change. The gamePhase setter zeroes it, and Update advances it
	/// only while isPhaseTimeActive is set and the game is not paused.
	/// </summary>
	private float 	phaseTimer;
	/// <summary>
	/// Total seconds of the one-minute game plus one for each wrong answer; the game ends when it
	/// reaches CountDownTime_Play, which is 60 in that mode. Example: 50 s played with one miss
	/// gives 51, so 9 s are left.
	/// </summary>
	private float 	OneMinTimer		= 0;
	
	/// <summary>
	/// Set false in Start and true by onChooseStart; a one-life miss clears it so no phase can time
	/// out during the game-over delay.
	/// </summary>
	public bool 	isPhaseTimeActive = true;
	private bool 	changingPhase;
	/// <summary>
	/// Last whole-second value announced, shared by the READY countdown and the one-minute beeps so
	/// each value sounds once.
	/// </summary>
	private int  	lastCountDownTime;
	
	#endregion
	
	public UIBase  Desktop;

	public List<tk2dSpriteCollectionData> TutorialCollections;
	
	/// <summary>
	/// Destroys every scene object tagged "Chips" or "Chip"; both tags get the same treatment.
	/// </summary>
	private void ClearChipsOnTable()
	{
		GameObject[] chipForInvisible = GameObject.FindGameObjectsWithTag("Chips");
		GameObject[] chipForDestroy = GameObject.FindGameObjectsWithTag("Chip");
		
		foreach(GameObject g in chipForInvisible)
		{
			GameObject.Destroy(g);
		}
		foreach(GameObject g in chipForDestroy)
		{
			GameObject.Destroy(g);
		}
	}
	
	protected override void Start()	
	{
		// In debug mode the Inspector choice overrides the global mode; otherwise the field
		// mirrors the global mode so it shows the running one.
		if(debugMode)
		{
			GameSetting.gameMode = debugGameMode;
		}
		else
		{
			debugGameMode = GameSetting.gameMode;
		}
		
		base.Start();
		
		// The phase clock stays stopped until the Start button is tapped.
		isPhaseTimeActive = false;
		
		FadePlane.FadeOut(1f);
		Desktop.setScale(new Vector3(GameSetting.DesktopScale,1,1));
		
		SoundSystem.PlayBGM(BGM,true);
		// Both sets report taps to ChooseSet, which decides right or wrong.
		DiceSets[0].setButtonDownCb(ChooseSet);
		DiceSets[1].setButtonDownCb(ChooseSet);
		if(GameSetting.gameType == GameType.CASINO)
		{
			clearResultUI();
			gamePhase = GamebitPhase.NONE;
		}
		PauseBtn.setButtonUpCb(onChoosePause);
		ResumeBtn.setButtonUpCb(onChooseResume);
		RestartBtn.setButtonUpCb(onChooseRestart);
		quitButton.setButtonUpCb(onChooseQuit);
		StartBtn.setButtonUpCb(onChooseStart); 

		// Seeds the generator from its own current state; cash play replaces this seed at the end
		// of Start with the shared GameSetting.RanSeed.
		UnityEngine.Random.seed = UnityEngine.Random.Range(0,65535);
		HideTable();
		
		// Each language uses its own sprite collection (index 0 for _CHT, 1 for _ENG, 2 for _JPN)
		// for the tutorial overlay. Child 0 and child 2 of StartBtn get the how-to-play and
		// touch-to-play images, child 1 gets the mode name text, and StartBtn's own sprite shows
		// the mode. Cash play reuses the tour game tutorial image, and any other suffix leaves the
		// button as authored.
		if(LanguageSuffix == "_CHT")
		{
			StartBtn.transform.GetChild(0).GetComponent<UIBase>().sprite.SetSprite(TutorialCollections[0],"Tutorial-How2Play_CHT");

			StartBtn.transform.GetChild(2).GetComponent<UIBase>().sprite.SetSprite(TutorialCollections[0],"Tutorial-Touch2Play_CHT");

			if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
			{
				Debug.Log("Tutorial-1Life_CHT");
				StartBtn.sprite.SetSprite(TutorialCollections[0],"Tutorial-1Life_CHT");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"1Life Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
			{
				Debug.Log("Tutorial-1Min_CHT");
				StartBtn.sprite.SetSprite(TutorialCollections[0],"Tutorial-1Min_CHT");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"1Min Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_TOUR)
			{
				Debug.Log("Tutorial-TourGame_CHT");
				StartBtn.sprite.SetSprite(TutorialCollections[0],"Tutorial-TourGame_CHT");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"Tour Game");
			}
			else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
			{
				Debug.Log("Tutorial-Cash4Play_CHT");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"Cashplay Mode");
				StartBtn.sprite.SetSprite(TutorialCollections[0],"Tutorial-TourGame_CHT");
			}
		}
		else if(LanguageSuffix == "_ENG")
		{
			StartBtn.transform.GetChild(0).GetComponent<UIBase>().sprite.SetSprite(TutorialCollections[1],"Tutorial-How2Play_ENG");
			StartBtn.transform.GetChild(2).GetComponent<UIBase>().sprite.SetSprite(TutorialCollections[1],"Tutorial-Touch2Play_ENG");
			if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
			{
				Debug.Log("Tutorial-1Life_ENG");
				StartBtn.sprite.SetSprite(TutorialCollections[1],"Tutorial-1Life_ENG");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"1Life Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
			{
				Debug.Log("Tutorial-1Min_ENG");
				StartBtn.sprite.SetSprite(TutorialCollections[1],"Tutorial-1Min_ENG");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"1Min Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_TOUR)
			{
				Debug.Log("Tutorial-TourGame_ENG");
				StartBtn.sprite.SetSprite(TutorialCollections[1],"Tutorial-TourGame_ENG");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"Tour Game Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
			{
				Debug.Log("Tutorial-Cash4Play_ENG");
				StartBtn.sprite.SetSprite(TutorialCollections[1],"Tutorial-TourGame_ENG");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"Cashplay Mode");
			}
		}
		else if(LanguageSuffix == "_JPN")
		{
			StartBtn.transform.GetChild(0).GetComponent<UIBase>().sprite.SetSprite(TutorialCollections[2],"Tutorial-How2Play_JPN");
			StartBtn.transform.GetChild(2).GetComponent<UIBase>().sprite.SetSprite(TutorialCollections[2],"Tutorial-Touch2Play_JPN");
			if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
			{
				Debug.Log("Tutorial-1Life_JPN");
				StartBtn.sprite.SetSprite(TutorialCollections[2],"Tutorial-1Life_JPN");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"1Life Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
			{
				Debug.Log("Tutorial-1Min_JPN");
				StartBtn.sprite.SetSprite(TutorialCollections[2],"Tutorial-1Min_JPN");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"1Min Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_TOUR)
			{
				Debug.Log("Tutorial-TourGame_JPN");
				StartBtn.sprite.SetSprite(TutorialCollections[2],"Tutorial-TourGame_JPN");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"Tour Game Mode");
			}
			else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
			{
				Debug.Log("Tutorial-Cash4Play_JPN");
				StartBtn.sprite.SetSprite(TutorialCollections[2],"Tutorial-TourGame_JPN");
				CommonFunc.setText(StartBtn.transform.GetChild(1).GetComponent<UIBase>().textMesh,"Cashplay Mode");
			}
		}
		
		// Cash play uses the shared seed so the throws follow from it, hides banner ads and
		// removes the pause button; PauseGame also refuses to pause in this mode.
		if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			UnityEngine.Random.seed = GameSetting.RanSeed;
			AdmobAd.Instance().HideBannerAd();
			AppleIAd.Instance().HideBannerAd();
			PauseBtn.isActive = false;
			PauseBtn.hide();
		}
	}
	
	/// <summary>
	/// Hides the play area until the Start button is pressed; ShowTable shows each of these again.
	/// </summary>
	private void HideTable()
	{
		DiceSets[0].gameObject.SetActive(false);
		DiceSets[1].gameObject.SetActive(false);
		MiddleCountDown.gameObject.SetActive(false);
		MiddleMask.gameObject.SetActive(false);
		Text_Round.gameObject.SetActive(false);
		PauseBtn.gameObject.SetActive(false);
		Text_Score.gameObject.SetActive(false);
		ModeInfo.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Called from onChooseStart. Besides showing the table, it hides the start overlay and fixes
	/// per-mode settings: play time per round, round limit and round label. One-life starts at 5 s
	/// per round with no round limit, one-minute gives the whole 60 s to a single clock, and tour
	/// and cash play start at 2 s for 20 rounds.
	/// </summary>
	private void ShowTable()
	{
		DiceSets[0].gameObject.SetActive(true);
		DiceSets[1].gameObject.SetActive(true);
		MiddleCountDown.gameObject.SetActive(true);
		MiddleMask.gameObject.SetActive(true);
		Text_Round.gameObject.SetActive(true);
		PauseBtn.gameObject.SetActive(true);
		Text_Score.gameObject.SetActive(true);
		ModeInfo.gameObject.SetActive(true);
		
		{
			StartBtn.gameObject.SetActive(false);
			if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
			{
				CommonFunc.setSprite(ModeInfo.sprite,"GameMode-1Life");
				CountDownTime_Play 	= 5f;
				Text_Round.hide();
				MaxRound = int.MaxValue;
			}
			else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
			{
				CommonFunc.setSprite(ModeInfo.sprite,"GameMode-1Min");
				Text_Round.hide();
				MaxRound = int.MaxValue;
				CountDownTime_Play 	= 60f;
			}
			else if(GameSetting.gameMode == GameMode.BIG_TOUR)
			{
				CommonFunc.setSprite(ModeInfo.sprite,"GameMode-TourGame");
				CountDownTime_Play 	= 2f;
				Text_Round.transform.localPosition = new Vector3(0,-150,50);
				MaxRound = 20;
			}
			else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
			{
				CommonFunc.setSprite(ModeInfo.sprite,"GameMode-Play4Cash");
				CountDownTime_Play 	= 2f;
				PauseBtn.hide();
				PauseBtn.collider.enabled = false;
				MaxRound = 20;
			}
		}
		// Slides both halves of the time bar off screen, to y 1000 and -1000, over half a second;
		// PHASE_PLAY then moves them toward ±319.9 as time runs out.
		Hashtable param = new Hashtable();
		param.Add("easetype",iTween.EaseType.easeInOutQuart);
		param.Add("time",0.5f);
		param.Add("y",1000);
		param.Add("islocal",true);
		iTween.MoveTo(TimeUI.gameObject ,param);
		
		// The same parameter table is reused with only y flipped for the bottom half.
		param["y"] = -1000;
		iTween.MoveTo(TimeUI_Bot.gameObject ,param);
	}
	
	/// <summary>
	/// Tap handler for a dice set. It finds the rank of the tapped set's score in ScoreList and
	/// turns that rank into points and a combo count. It handles a wrong pick according to the
	/// mode, then moves on to the next round or to the result.
	/// </summary>
	private void ChooseSet(UIButton btn, params object[] args)
	{
		if(isPause)
		{
			return;
		}
		// An empty list means no round is open: the dice have not been thrown yet, or this round
		// was already answered or timed out.
		if(ScoreList.Count == 0)
		{
			return;
		}
		DiceSet clickedDiceSet = btn.GetComponent<DiceSet>();
		if(clickedDiceSet.playerDice[0].transform.localScale != Vector3.one)
		{
			return;
		}
		// Each die's running tween is stopped and its scale reset before the punch, so the punch
		// starts from normal size.
		foreach(UIDice d in clickedDiceSet.playerDice)
		{
			iTween.Stop(d.gameObject);
			d.smoothScale(Vector3.one,0f);
			d.transform.localScale = Vector3.one;
			iTween.PunchScale(d.gameObject,Vector3.one * 1f,0.8f);
		}
		
		
		// Every rank holding this score is visited; when no scores are tied, only one rank
		// matches.
		int score = clickedDiceSet.DiceScore;
		int adding = 0;
		for(int i = 0 ; i < ScoreList.Count ; i++)
		{
			if(ScoreList[i] == score)
			{
				// Five sets: points equal the rank, from 1 for the lowest to 5 for the highest,
				// and only the highest extends the combo.
				if(DiceSets.Count == 5)
				{
					Debug.Log("Got " + (i+1) + " score ");
					
					if(i+1 == 5)
					{
						ComboTimes++;
					}
					else
					{
						ComboTimes = 0;
					}
					adding = (i+1);
				}
				else if(DiceSets.Count == 3)
				{
					if(i==0)
					{
						adding = 1;
						ComboTimes = 0;
					}
					else if(i==1)
					{
						adding = 3;	
						ComboTimes = 0;
					}
					else if(i==2)
					{	
						adding = 5;
						ComboTimes++;
					}
					Debug.Log("Got " + adding.ToString() + " score ");
				}
				else if(DiceSets.Count == 2)
				{
					if(DiceSets[0].DiceScore == DiceSets[1].diceScore)
					{
						continue;
					}
					if(i==0)
					{
						adding = 0;	
						ComboTimes = 0;
						
						RightWrongUI.setScale(1f);
						RightWrongUI.FadeOutNScale(1f,1.3f,0.6f);
						CommonFunc.setSprite(RightWrongUI.sprite,"Wrong");
						SoundSystem.PlaySFX(AnswerWrong);
						iTween.PunchRotation(RightWrongUI.gameObject,new Vector3(0f,0f,15f),0.5f);
						
						// One-life ends on the first miss. The sets stop taking taps, the phase
						// clock stops so the round cannot also time out, and the result follows
						// 1.5 s later. Returning here skips the score update and the phase change
						// below.
						if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
						{
							for(int dc = 0 ; dc < DiceSets.Count ; dc++)
							{
								DiceSets[dc].Disable();
							}
							isPhaseTimeActive = false;
							PunchCamera();
							CallWithDelay(OneLifeGameOver,1.5f);
							return;
						}
						else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
						{
							MessageUI.setScale(1f);
							CommonFunc.setSprite(MessageUI.sprite,"minus1sec");
							MessageUI.Blink(4f,0.1f);
							OneMinTimer++;
						}
					}
					else if(i==1)
					{
						SoundSystem.PlaySFX(AnswerRight);
						CommonFunc.setSprite(RightWrongUI.sprite,"Right");
						RightWrongUI.setScale(1f);
						RightWrongUI.FadeOutNScale(1f,1.6f,0.6f);
						// Three points is the one-minute reward; the other modes overwrite it
						// below.
						adding = 3 ;
						// One-life pays 1 + curRound and shortens the next round by 0.1 s per
						// round, never below 1 s. Example: a right answer in round 12 adds 13
						// points, and the next round lasts 3.8 s.
						if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
						{
							gamePhase = GamebitPhase.PHASE_STANDBY;
							ScoreList.Clear();
							adding = 1 + curRound;
							CountDownTime_Play = 5f - 0.1f * curRound;
							if(CountDownTime_Play <= 1)
							{
								CountDownTime_Play = 1;
							}
						}
						else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY || GameSetting.gameMode == GameMode.BIG_TOUR)
						{
							ComboTimes++;
							gamePhase = GamebitPhase.PHASE_STANDBY;
							ScoreList.Clear();
							adding = 1 + Mathf.Abs(ComboTimes-1);
							CountDownTime_Play = 3f - 0.1f * curRound;
							if(CountDownTime_Play <= 1)
							{
								CountDownTime_Play = 1;
							}	
						}
						
						// The combo banner appears from the second consecutive right answer on.
						if(ComboTimes > 1 && GameSetting.gameMode != GameMode.BIG_ONELIFE)
						{
							CommonFunc.setSprite(MessageUI.sprite,"Combo");
							MessageUI.setScale(1f);
							MessageUI.Blink(2f,0.1f);
						}
					}
				}
			}
		}
		
		// A wrong pick with two sets adds 0; on a one-life miss this line is not reached.
		TotalScore += adding;
		CommonFunc.setText(Text_Score.textMesh,"Score : " + TotalScore.ToString());
		
		// Closes the round to further taps.
		ScoreList.Clear();
		
		// These two modes pull the time bar off screen right after an answer; the others leave it
		// in place.
		if(GameSetting.gameMode == GameMode.BIG_CASHPLAY || GameSetting.gameMode == GameMode.BIG_ONELIFE)
		{
			Hashtable param = new Hashtable();
			param.Add("easetype",iTween.EaseType.easeInOutQuart);
			param.Add("time",0.5f);
			param.Add("y",1000);
			param.Add("islocal",true);
			iTween.MoveTo(TimeUI.gameObject ,param);
			
			param["y"] = -1000;
			iTween.MoveTo(TimeUI_Bot.gameObject ,param);
		}
		// Reaching the round limit ends the game; otherwise a fresh standby starts. If
		// PHASE_STANDBY was already set above, this assignment changes nothing and phaseTimer is
		// not reset again.
		if(curRound >= MaxRound)
		{
			gamePhase = GamebitPhase.PHASE_RESULT;
		}
		else
		{
			gamePhase = GamebitPhase.PHASE_STANDBY;
		}
		
	}
	
	
	//update
	protected override void Update()	
	{
		// While the camera shakes, the MiddleCenter anchor's offset follows the camera's vertical
		// position each frame; PunchCamera sets this flag and EndPunchCamera clears it.
		if(isPunching)
		{
			var anchor = GameObject.Find("MiddleCenter").GetComponent<tk2dCameraAnchor>();
			anchor.offset = new Vector2(0 , Camera.main.transform.localPosition.y);
		}
		base.Update();
		// Pausing freezes both the phase clock and the one-minute clock. The phase switch below
		// still runs, but with frozen timers no phase can time out.
		if(!isPause)
		{
			if(isPhaseTimeActive)
			{
				phaseTimer += Time.deltaTime;
			}
			// The one-minute clock runs from Start in every phase, standby included, but not while
			// paused. Beeps play once per second during the last 9 seconds, up to the result phase.
			if(GameSetting.gameMode == GameMode.BIG_ONEMIN && mGamePhase != GamebitPhase.NONE)
			{
				OneMinTimer += Time.deltaTime;
				int tmpNum = (int)(60f - OneMinTimer);
				if(tmpNum != lastCountDownTime && tmpNum <= 9  && mGamePhase != GamebitPhase.PHASE_RESULT)
				{
					lastCountDownTime = tmpNum;
					SoundSystem.PlaySFX(InGameCountDownSFX);
				}
			}
			
			// Escape toggles pause in both branches; PauseGame decides whether pausing is allowed.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				PauseGame();
			}
		}
		else
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				PauseGame();
			}
		}
		switch(gamePhase)
		{
		case GamebitPhase.NONE:
			break;
		case GamebitPhase.PHASE_READY:
			
			// Whole seconds left of GameSetting.standbyTime. The value is used as an index into
			// CountDownSFX and as the suffix of a "Ready_" sprite name, so both need an entry for
			// each value reached. The phase itself ends on CountDownTime_Ready, not on
			// standbyTime.
			int countdown = (int)((GameSetting.standbyTime - phaseTimer));
		
			if(countdown != lastCountDownTime)
			{
				lastCountDownTime = countdown;
				string txt = "Ready_" + countdown.ToString();
				SoundSystem.PlaySFX(CountDownSFX[countdown]);
				CommonFunc.setSprite(MiddleCountDown.sprite,txt);
				MiddleCountDown.show();
				MiddleCountDown.setScale(Vector3.one * 1f);
				MiddleCountDown.fade(1f,0f,1f);
				MiddleMask.show();
				MiddleMask.setScale(Vector3.one);
			}
			// Fades the countdown out with a zoom and moves to standby.
			if(phaseTimer >= CountDownTime_Ready)
			{
				MiddleCountDown.fade(1f,0f,0.5f);
				MiddleCountDown.smoothScale(Vector3.one,Vector3.one * 2f,0.5f);
				MiddleMask.fade(1f,0f,0.5f);
				MiddleCountDown.smoothScale(Vector3.one,Vector3.one * 2f,0.5f);
				gamePhase = GamebitPhase.PHASE_STANDBY;
			}
			
			break;
		case GamebitPhase.PHASE_STANDBY:
			// The one-minute clock keeps running between rounds, so the bar keeps moving here too.
			// Example: 30 s elapsed of 60 puts the top half at y 660.
			if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
			{
				float posY = Mathf.Lerp(1000f,320f,OneMinTimer / CountDownTime_Play);
				TimeUI.transform.localPosition = new Vector3(0 , posY , 200f);
				TimeUI_Bot.transform.localPosition = new Vector3(0 , posY * -1 , 200f);
			}	
			// After the standby pause the sets are thrown again (sorted only with more than three
			// sets), the round count rises, and ScoreList is rebuilt, which opens the round to
			// taps. The throw comes before curRound++, so cash play seeds round one with RanSeed +
			// 0.
			if(phaseTimer >= CountDownTime_Standby)
			{
				gamePhase = GamebitPhase.PHASE_PLAY;
				if(DiceSets.Count == 2)
				{
					ReThrowAllDiceSets(false);
				}
				else if(DiceSets.Count == 3)
				{
					ReThrowAllDiceSets(false);
				}
				else
				{
					ReThrowAllDiceSets(true);
				}
				
				curRound++;
				// The label always shows /20; it is hidden in the modes without a round limit.
				CommonFunc.setText(Text_Round.textMesh,curRound + "/20");
				
				ArrangeScoreList();
			}
			break;
		case GamebitPhase.PHASE_PLAY:
			
			 
			// The bar moves from y 1000 toward 319.9 in proportion to elapsed time. It uses the
			// round's phaseTimer, or the whole-game clock in one-minute mode. Example: 1 s into a
			// 2 s round gives about 660.
			if(GameSetting.gameMode != GameMode.BIG_ONEMIN)
			{
				float posY = Mathf.Lerp(1000f,319.9f,phaseTimer / CountDownTime_Play);
				TimeUI.transform.localPosition = new Vector3(0 , posY , 200f);
				TimeUI_Bot.transform.localPosition = new Vector3(0 , posY * -1 , 200f);
			}
			else
			{
				float posY = Mathf.Lerp(1000f,319.9f,OneMinTimer / CountDownTime_Play);
				TimeUI.transform.localPosition = new Vector3(0 , posY , 200f);
				TimeUI_Bot.transform.localPosition = new Vector3(0 , posY * -1 , 200f);
			}	
			
			// Running out of time closes the round and resets the combo, and the outcome depends
			// on the mode. One-life goes straight to the result and returns before the round-limit
			// check.
			if(phaseTimer >= CountDownTime_Play)
			{
				ScoreList.Clear();
				
				CutCombo();
				
				if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
				{
					gamePhase = GamebitPhase.PHASE_RESULT;
					CommonFunc.setSprite(RightWrongUI.sprite,"GameOver");
					SoundSystem.PlaySFX(SFX_CloseTimer);
					return;
				}
				else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY || GameSetting.gameMode == GameMode.BIG_TOUR)
				{
					RightWrongUI.setScale(1f);
					RightWrongUI.FadeOutNScale();
					CommonFunc.setSprite(RightWrongUI.sprite,"Wrong");
					SoundSystem.PlaySFX(AnswerWrong);
				}
				else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
				{
					RightWrongUI.setScale(1f);
					RightWrongUI.FadeOutNScale();
					CommonFunc.setSprite(RightWrongUI.sprite,"TimesUp");
				}
				
				// Otherwise the next round starts with the bar pulled away and the camera shaken.
				if(curRound >= MaxRound)
				{
					gamePhase = GamebitPhase.PHASE_RESULT;
				}
				else
				{
					gamePhase = GamebitPhase.PHASE_STANDBY;
				
					Hashtable param = new Hashtable();
					param.Add("easetype",iTween.EaseType.easeInOutQuart);
					param.Add("time",0.5f);
					param.Add("y",1000);
					param.Add("islocal",true);
					iTween.MoveTo(TimeUI.gameObject ,param);
					
					param["y"] = -1000;
					iTween.MoveTo(TimeUI_Bot.gameObject ,param);
					
					PunchCamera();
				}
			}
			else if(OneMinTimer >= CountDownTime_Play && GameSetting.gameMode == GameMode.BIG_ONEMIN)
			{
				gamePhase = GamebitPhase.PHASE_RESULT;
				PunchCamera();
			}
			break;
		case GamebitPhase.PHASE_RESULT:
		break;
		}
		
		// Banner ads are hidden again every frame in cash play.
		if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			AdmobAd.Instance().HideBannerAd();
			AppleIAd.Instance().HideBannerAd();
		}
	}
	
	
	/// <summary>
	/// Runs 1.5 s after a one-life miss; entering PHASE_RESULT triggers onResult.
	/// </summary>
	private void OneLifeGameOver()
	{
		CommonFunc.setSprite(RightWrongUI.sprite,"GameOver");
		ScoreList.Clear();
		gamePhase = GamebitPhase.PHASE_RESULT;	
	}
	
	/// <summary>
	/// Called from the gamePhase setter on entering PHASE_RESULT. After a 0.5 s delay the time bar
	/// bounces back to ±319.9, while the score text, both dice sets and the pause button slide off
	/// screen. The title is chosen by mode, GameSetting.lastGameMode is recorded, and ShowResultUI
	/// follows 1 s later.
	/// </summary>
	private void onResult()
	{
		Hashtable param = new Hashtable();
		param.Add("easetype",iTween.EaseType.easeOutBounce);
		param.Add("time",0.5f);
		param.Add("y",319.9f);
		param.Add("islocal",true);
		param.Add("delay",0.5f);
		iTween.MoveTo(TimeUI.gameObject ,param);
		
		
		param["y"] = -319.9;
		iTween.MoveTo(TimeUI_Bot.gameObject ,param);
		
		// A fresh table drops the bounce easing for the slide-outs.
		param = new Hashtable();
		param.Add("y",1000);
		param.Add("time",0.5f);
		param.Add("islocal",true);
		param.Add("delay",0.5f);
		
		iTween.MoveTo(Text_Score.gameObject ,param);
		iTween.MoveTo(DiceSets[0].gameObject ,param);
	
		param["y"] = -1000;
		iTween.MoveTo(DiceSets[1].gameObject ,param);
		iTween.MoveTo(PauseBtn.gameObject ,param);
		if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
		{
			
			CommonFunc.setSprite(ResultTitle.sprite,"Result_1LifeMode");
			GameSetting.lastGameMode = GameMode.BIG_ONELIFE;
		}
		else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
		{
			
			CommonFunc.setSprite(ResultTitle.sprite,"Result_1MinMode");
			GameSetting.lastGameMode = GameMode.BIG_ONEMIN;
		}
		else if(GameSetting.gameMode == GameMode.BIG_TOUR)
		{
			CommonFunc.setSprite(ResultTitle.sprite,"Result_TourGame");
			GameSetting.lastGameMode = GameMode.BIG_TOUR;
			Text_Round.fade(1f,0f,0.5f);
		}
		else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			CommonFunc.setSprite(ResultTitle.sprite,"Result_CashplayMode");
			Text_Round.fade(1f,0f,0.5f);
			GameSetting.lastGameMode = GameMode.BIG_CASHPLAY;
		}
		ModeInfo.fade(1f,0f,0.5f);
		
		SoundSystem.PlaySFX(SFX_CloseTimer);
		
		CallWithDelay(ShowResultUI , 1f);
	}
	
	/// <summary>
	/// Collects each set's current score and sorts ascending, so index 0 holds the lowest and the
	/// last index the highest; ChooseSet scores by this index. Example: sets showing 9 and 14 give
	/// [9, 14], and tapping the set with 14 matches index 1.
	/// </summary>
	private void ArrangeScoreList()
	{
		ScoreList.Clear();
		for(int i = 0;i < DiceSets.Count;i++)
		{
			ScoreList.Add(DiceSets[i].DiceScore);
		}
		ScoreList.Sort();
	}
	
	/// <summary>
	/// SORT is passed to each set's throw. Cash play reseeds with RanSeed + curRound first, so each
	/// round's throw follows from the shared seed and the round number.
	/// </summary>
	private void ReThrowAllDiceSets(bool SORT = false)
	{
		SoundSystem.PlaySFX(SFX_ThrowDice);
		
		if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			UnityEngine.Random.seed = GameSetting.RanSeed + curRound;
		}
		
		foreach(DiceSet d in DiceSets)
		{
			d.throwAllDice(SORT);
		}
	
		// A tie is thrown again with the numbers that follow, without setting the seed again.
		while(DiceSets[0].DiceScore == DiceSets[1].DiceScore)
		{
			foreach(DiceSet d in DiceSets) d.throwAllDice(false);
			
		}
	}
	
	/// <summary>
	/// Switches to game-over music, fades in the result board, and moves the restart and quit
	/// buttons under the MiddleCenter anchor before sliding them to y -300 and -400. The best score
	/// for the mode is saved only when beaten and is then shown. Cash play reports the score to the
	/// Cashplay client instead and leaves its best text unchanged. The final score goes to
	/// GameSetting.LastGameScore in every mode.
	/// </summary>
	private void ShowResultUI()
	{
		SoundSystem.StopBGM();
		SoundSystem.PlayBGM(BGM_GameOver,true);
		
		ResultTitle.fade(0,1,0.5f);
		ResultFlash1.fade(0,1,0.5f);
		ResultFlash2.fade(0,0.5f,0.5f);
		ResultText_Score.fade(0,1,0.5f);
		ResultText_Best.fade(0,1,0.5f);
		
		// The two flashes spin at random speeds with opposite signs.
		ResultFlash1.startRotate(UnityEngine.Random.Range(15f,25f));
		ResultFlash2.startRotate(UnityEngine.Random.Range(-5f,-15f));
		
		
		RestartBtn.GetComponent<tk2dSprite>().scale = new Vector3(32 , 32 , 1f);
		RestartBtn.transform.parent = GameObject.Find("MiddleCenter").transform;
		quitButton.GetComponent<tk2dSprite>().scale = new Vector3(32 , 32 , 1f);
		quitButton.transform.parent = GameObject.Find("MiddleCenter").transform;
		
		RestartBtn.gameObject.SetActive(true);
		quitButton.gameObject.SetActive(true);
		
		RestartBtn.fade(0,1,1);
		quitButton.fade(0,1,1);
		Hashtable param = new Hashtable();
		param.Add("easetype",iTween.EaseType.easeOutCirc);
		param.Add("time",0.5f);
		param.Add("y",-400);
		param.Add("islocal",true);
		iTween.MoveTo(quitButton.gameObject ,param);
		
		
		param["y"] = -300;
		iTween.MoveTo(RestartBtn.gameObject ,param);
		
		CommonFunc.setText(ResultText_Score.textMesh,"Score : " + TotalScore.ToString());
		
		if(GameSetting.gameMode == GameMode.BIG_ONELIFE)
		{	
			if(TotalScore > SaveInt.GetInt(SaveIntOptions.OneLifeHighScore))
			{
				SaveInt.Save(SaveIntOptions.OneLifeHighScore,TotalScore);
			}
			CommonFunc.setText(ResultText_Best.textMesh,"Best : " + SaveInt.GetIntToString(SaveIntOptions.OneLifeHighScore));
		}
		else if(GameSetting.gameMode == GameMode.BIG_ONEMIN)
		{
			if(TotalScore > SaveInt.GetInt(SaveIntOptions.OneMinHighScore))
			{
				SaveInt.Save(SaveIntOptions.OneMinHighScore,TotalScore);
			}
			CommonFunc.setText(ResultText_Best.textMesh,"Best : " + SaveInt.GetIntToString(SaveIntOptions.OneMinHighScore));
		}
		else if(GameSetting.gameMode == GameMode.BIG_TOUR)
		{
			if(TotalScore > SaveInt.GetInt(SaveIntOptions.TourGameHighScore))
			{
				SaveInt.Save(SaveIntOptions.TourGameHighScore,TotalScore);
			}
			CommonFunc.setText(ResultText_Best.textMesh,"Best : " + SaveInt.GetIntToString(SaveIntOptions.TourGameHighScore));
		}
		else if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{	
			Cashplay.Client.ReportGameFinish(TotalScore);
		}
		
		GameSetting.LastGameScore = TotalScore;
	}
	
	/// <summary>
	/// Pause button toggle: unpausing works in any phase, but pausing is allowed only during
	/// PHASE_PLAY.
	/// </summary>
	private void onChoosePause(UIButton button, params object[] args)
	{
		if(isPause)
		{
			isPause = false;
			PauseBtnSet.SetActive(false);
		}
		else 
		{
			if(mGamePhase == GamebitPhase.PHASE_PLAY)
			{	
				PauseBtnSet.SetActive(true);
				isPause = true;
			}
		}
	}
	
	/// <summary>
	/// Same toggle for the Escape key, except that cash play never pauses.
	/// </summary>
	private void PauseGame()
	{
		if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			return;
		}
		
		if(isPause)
		{
			isPause = false;
			PauseBtnSet.SetActive(false);
		}
		else 
		{
			if(mGamePhase == GamebitPhase.PHASE_PLAY)
			{	
				PauseBtnSet.SetActive(true);
				isPause = true;
			}
		}
	}
	
	/// <summary>
	/// Starts the fade, then reloads the current scene 1 s later, which resets all state held here.
	/// </summary>
	private void onChooseRestart(UIButton button, params object[] args)
	{
		FadePlane.FadeIn(1f);
		CallWithDelay(goToBigDiceGame,1f);
	}
	
	private void onChooseResume(UIButton button, params object[] args)
	{
		PauseBtnSet.SetActive(false);
		isPause = false;
	}
	
	/// <summary>
	/// Loads the title scene at once, without the fade that onChooseTitle uses.
	/// </summary>
	private void onChooseQuit(UIButton button, params object[] args)
	{
		Application.LoadLevel("BigDiceTitle");
	}
	private void onChooseStart(UIButton button, params object[] args)
	{
		gamePhase = GamebitPhase.PHASE_READY;
		isPhaseTimeActive = true;
		ShowTable();
	}
	
	private void CutCombo()
	{
		ComboTimes = 0;
	}
	
	private void clearResultUI()
	{
		
	}
		
	/// <summary>
	/// Records the button from GameSetting.buttonDownTouched and enlarges it by 5 % over 0.05 s.
	/// </summary>
	private void OnTapBtn()
	{
		TapedButton = GameSetting.buttonDownTouched;
		TapedButton.smoothScale(new Vector3(1.05f,1.05f,1.05f),0.05f);
	}
	
	private void onChooseTitle(UIButton button, params object[] args)
	{
		FadePlane.FadeIn(1f);
		CallWithDelay(goToBigDiceTitle,1f);
	}
	
	private void goToBigDiceGame()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
	private void goToBigDiceTitle()
	{
		Application.LoadLevel("BigDiceTitle");
	}
	
	/// <summary>
	/// Shakes the main camera vertically for 0.7 s. isPunching stays true for 0.8 s, so Update
	/// keeps the MiddleCenter anchor matched to the camera for the whole shake.
	/// </summary>
	private void PunchCamera()
	{
		tk2dCamera camera = Camera.main.GetComponent<tk2dCamera>();
		iTween.ShakePosition(camera.gameObject, iTween.Hash("amount", new Vector3(0,15,0), "time", 0.7f, "islocal", true));
		isPunching = true;
		
		CallWithDelay(EndPunchCamera,0.8f);
	}
	
	private void EndPunchCamera()
	{
		isPunching = false;
		var anchor = GameObject.Find("MiddleCenter").GetComponent<tk2dCameraAnchor>();
	}
	
	private void OnGUI()
	{
	}
	
	
	/// <summary>
	/// In cash play, an app pause or quit forfeits the match with the tournament service; a resume
	/// does not.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause && GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			Cashplay.Client.ForfeitGame();
		}
	}
	
	void OnApplicationQuit()
	{
		if(GameSetting.gameMode == GameMode.BIG_CASHPLAY)
		{
			Cashplay.Client.ForfeitGame();
		}
	}
	
}
