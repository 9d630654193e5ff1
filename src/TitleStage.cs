/*
 * Drives the title screen: a horizontally swiped row of four game-mode buttons, a sub-menu for
 * single or duel play, a chip refill button and a lottery entry paid for with bonus. Mouse press
 * and release positions feed Swipe, which steps gameModeIndex and tweens the row into place. Every
 * button follows one pattern: its press callback enlarges the pressed button and remembers it in
 * TapedButton, and its release callback acts only when GameSetting reports the same button both
 * pressed and released. Choosing a mode stores it in GameSetting.gameMode and swaps in the
 * sub-menu, from which single or duel play moves on to the game stage.
 */
using UnityEngine;
using System;

public class TitleStage : StageBase
{
	public UIButton slipDiceButton;
    public UIButton pickDiceButton;
    public UIButton clickDiceButton;
	public UIButton LottoScratcherButton;
	public UIButton addchipButton;
	public UIButton singlePlayButton;
	public UIButton duelPlayButton;
	public UIButton onlinePlayButton;
	public UIButton backMenuButton;
    public UIButton indexUp;
    public UIButton indexDown;
	public UIBase chipTxt;
	public UIBase bonusTxt;
    public UIBase titleBG;
    public UIButton TapedButton;
    public AudioSource source;
    public AudioClip titleBGM;

	public UIBase JP1;
	public UIBase JP2;
	public UIBase JP3;

    /// <summary>
    /// Screen positions of the last mouse press and release; Swipe compares them to decide which
    /// way to step.
    /// </summary>
    Vector3 Alpha;
    Vector3 Omega;
    bool MovingUp = false;
    bool MovingDown = false;
    /// <summary>
    /// Range is -3..0 when hasSlipMode is true (-3..-1 when it is false): 0 shows the slip dice
    /// button, -1 click, -2 pick, -3 lotto. Stepping past either end wraps to the other.
    /// </summary>
    public int gameModeIndex = 0;
    public bool hasSlipMode = true;

    /// <summary>
    /// Tween duration in seconds for the button row; Start lowers it briefly so the row snaps into
    /// place.
    /// </summary>
    float swipeMoveCompleteTime = 0.5f;

    // Use this for initialization
    protected override void Start () {
		base.Start ();
        showMainMenu();
		setchip ();
		setBonus ();
		setJP ();
        if(!hasSlipMode)
        {
            swipeMoveCompleteTime = 0.1f;
            gameModeIndex = -1;
            Swipe();
            swipeMoveCompleteTime = 0.5f;
        }
        SoundSystem.PlayBGM(titleBGM, true);
	}

    protected override void Update()
    {
        base.Update();
        // Every press and release of the primary button runs Swipe, plain button taps included. A
        // release less than 50 units from the press changes no index and only re-tweens the row to
        // where it already is.
        if (Input.GetMouseButtonDown(0))
        {
            Alpha = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
        }
        if (Input.GetMouseButtonUp(0))
        {
            Omega = Input.mousePosition;
            Swipe();
        }
    }
    void Swipe()
    {
        // Distance is measured in full 3D, so a mostly vertical drag of 50 units or more still
        // steps by the sign of its x change: a rightward drag increments and a leftward drag
        // decrements.
        if (Alpha.x < Omega.x && Vector3.Distance(Alpha, Omega) >= 50f)
        {
            gameModeIndex++;
        }
        else if (Alpha.x > Omega.x && Vector3.Distance(Alpha, Omega) >= 50f)
        {
            gameModeIndex--;
        }
        // Example: at -3 (lotto), a left swipe gives -4, which wraps to 0, or to -1 without slip
        // mode.
        if (gameModeIndex < -3)
        {
            gameModeIndex = hasSlipMode ? 0 : -1;
        }
        // Going right from the first mode (0, or -1 without slip mode) wraps to lotto at -3.
        if (gameModeIndex > (hasSlipMode ? 0 : -1))
        {
            gameModeIndex = -3;
        }
        // The four buttons sit 1200 local units apart, and the whole row shifts by gameModeIndex *
        // 1200. At -2, slip sits at -2400, click at -1200, pick at 0 and lotto at 1200, so the
        // chosen button lands at x = 0.
        iTween.MoveTo(slipDiceButton.gameObject, iTween.Hash("x", gameModeIndex * 1200, "easeType", "easeInOutExpo", "time", swipeMoveCompleteTime, "islocal", true));
        iTween.MoveTo(clickDiceButton.gameObject, iTween.Hash("x", gameModeIndex * 1200 + 1200, "easeType", "easeInOutExpo", "time", swipeMoveCompleteTime, "islocal", true));
        iTween.MoveTo(pickDiceButton.gameObject, iTween.Hash("x", gameModeIndex * 1200 + 2400, "easeType", "easeInOutExpo", "time", swipeMoveCompleteTime, "islocal", true));
        iTween.MoveTo(LottoScratcherButton.gameObject, iTween.Hash("x", gameModeIndex * 1200 + 3600, "easeType", "easeInOutExpo", "time", swipeMoveCompleteTime, "islocal", true));
    }

    /// <summary>
    /// This runs again after a chip refill or a return from the sub-menu. It resets the background,
    /// shows the mode and arrow buttons, hides the sub-menu and registers the main menu's callbacks
    /// again.
    /// </summary>
    private void showMainMenu()
	{
		CommonFunc.setSprite (titleBG.sprite, "Title");
        slipDiceButton.gameObject.SetActive(true);
        pickDiceButton.gameObject.SetActive(true);
        clickDiceButton.gameObject.SetActive(true);
		addchipButton.gameObject.SetActive (true);
		LottoScratcherButton.gameObject.SetActive (true);
        // A lotto entry costs 10 bonus, so the button is drawn half transparent when the player
        // can't pay; a tap still reaches onChooseLotto, which checks the balance again.
        if(userData.bonus < 10)
        {
            LottoScratcherButton.setAlpha(0.5f);
        }
        slipDiceButton.setButtonDownCb (onTapSlipDice);
        pickDiceButton.setButtonDownCb(onTapPickDice);
        clickDiceButton.setButtonDownCb(onTapClickDice);
		LottoScratcherButton.setButtonDownCb (onTapLotto);
        slipDiceButton.setButtonUpCb(onChooseSlipDice);
        pickDiceButton.setButtonUpCb(onChoosePickDice);
        clickDiceButton.setButtonUpCb(onChooseClickDice);
        LottoScratcherButton.setButtonUpCb (onChooseLotto);
		singlePlayButton.gameObject.SetActive (false);
		duelPlayButton.gameObject.SetActive (false);
		onlinePlayButton.gameObject.SetActive (false);
		backMenuButton.gameObject.SetActive (false);

        indexUp.gameObject.SetActive(true);
        indexUp.setButtonUpCb(onChooseIndexUp);
        indexUp.setButtonDownCb(onTapIndexUp);
        indexDown.gameObject.SetActive(true);
        indexDown.setButtonUpCb(onChooseIndexDown);
        indexDown.setButtonDownCb(onTapIndexDown);
        // Refill is offered only when the player has no chips left; otherwise the button is dimmed
        // and its press and release do nothing.
        if (userData.chip > 0) {
			addchipButton.setAlpha (0.3f);
			addchipButton.setButtonDownCb(null);
			addchipButton.setButtonUpCb(null);
		} else {
			addchipButton.setAlpha (1);
			addchipButton.setButtonDownCb (onTapButton);
			addchipButton.setButtonUpCb (onAddchip);
		}
    }

    /// <summary>
    /// The press callbacks in this block all behave alike: each takes the pressed button from
    /// GameSetting rather than from its parameter, keeps it in TapedButton and grows it to 1.05
    /// over 0.05 s.
    /// </summary>
    private void onTapSlipDice(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    private void onTapPickDice(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    private void onTapClickDice(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    private void onTapLotto(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    private void onTapIndexUp(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    private void onTapIndexDown(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    /// <summary>
    /// Release callbacks act only when the press ended on the same button, and then shrink it back
    /// to normal size. The sub-menu is shown through Invoke by method name after 0.2 s, so renaming
    /// showSubMenu breaks this call.
    /// </summary>
    private void onChooseSlipDice(UIButton button, params System.Object[] args)
    {
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.buttonUpTouched.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            GameSetting.gameMode = GameMode.SLIP;
            Invoke("showSubMenu", 0.2f);
        }
    }
    private void onChoosePickDice(UIButton button, params System.Object[] args)
    {
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.buttonUpTouched.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            GameSetting.gameMode = GameMode.PICK;
            Invoke("showSubMenu", 0.2f);
        }
    }
    private void onChooseClickDice(UIButton button, params System.Object[] args)
    {
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.buttonUpTouched.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            GameSetting.gameMode = GameMode.CLICK;
            Invoke("showSubMenu", 0.2f);
        }
    }
    private void onChooseLotto(UIButton button, params System.Object[] args)
    {

        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.buttonUpTouched.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            // The entry is paid here: 10 bonus is deducted and the label refreshed before the
            // scene loads 0.2 s later.
            if (userData.bonus >= 10)
            {
                userData.bonus -= 10;
                CommonFunc.setText(bonusTxt.textMesh, userData.bonus.ToString(), false);
                Invoke("goToLottoStage", 0.2f);
            }
        }
    }
    private void onChooseIndexUp(UIButton button, params System.Object[] args)
    {
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.buttonUpTouched.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            // This acts as if the pointer had been released 500 units right of where it is. With
            // Alpha at the press point, Swipe sees a rightward drag and increments the index;
            // onChooseIndexDown mirrors this with a leftward offset.
            Omega = Input.mousePosition + new Vector3(500f, 0f, 0f);
            Swipe();
        }
    }
    private void onChooseIndexDown(UIButton button, params System.Object[] args)
    {
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.buttonUpTouched.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            Omega = Input.mousePosition - new Vector3(500f, 0f, 0f);
            Swipe();
        }
    }
    /// <summary>
    /// The background sprite is chosen by the selected mode's string value. Single play needs at
    /// least one chip and is dimmed and disabled otherwise, while duel play is always available.
    /// </summary>
    private void showSubMenu()
	{
		CommonFunc.setSprite (titleBG.sprite, GameSetting.gameMode.GetStringValue());
        slipDiceButton.gameObject.SetActive(false);
        pickDiceButton.gameObject.SetActive(false);
        clickDiceButton.gameObject.SetActive(false);
		addchipButton.gameObject.SetActive (false);
		LottoScratcherButton.gameObject.SetActive (false);
		singlePlayButton.gameObject.SetActive (true);
		duelPlayButton.gameObject.SetActive (true);
		onlinePlayButton.gameObject.SetActive (true);
		backMenuButton.gameObject.SetActive (true);	

		if (userData.chip > 0) {
			singlePlayButton.setAlpha (1);
			singlePlayButton.setButtonDownCb (onTapButton);
            singlePlayButton.setButtonUpCb(onSingleButtonUp);
		} else {
			singlePlayButton.setAlpha (0.3f);
			singlePlayButton.setButtonDownCb (null);
			singlePlayButton.setButtonUpCb (null);
		}
            duelPlayButton.setButtonDownCb(onTapButton);
            duelPlayButton.setButtonUpCb(onDuelButtonUp);

		// Online play is shown dimmed and has no press callback.
		onlinePlayButton.setAlpha (0.3f);
		onlinePlayButton.setButtonDownCb (null);
        backMenuButton.setButtonDownCb(onTapButton);
        backMenuButton.setButtonUpCb(onBackToMenu);
		indexDown.gameObject.SetActive(false);
        indexUp.gameObject.SetActive(false);
	}

    /// <summary>
    /// Shared press callback for the refill and sub-menu buttons. The release callbacks below scale
    /// TapedButton back down, so they depend on this having run first.
    /// </summary>
    private void onTapButton(UIButton button, params System.Object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

	private void onSingleButtonUp(UIButton button, params System.Object[] args)
	{
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.gameType = GameType.SINGLE;
            TapedButton.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            // Drops every pending Invoke on this component, such as a delayed showMainMenu from
            // the back button, so only the stage change fires.
            CancelInvoke();
            Invoke("goToGameBigStage", 0.3f);
        }
	}

	private void onDuelButtonUp(UIButton button, params System.Object[] args)
	{
        if (GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
        {
            GameSetting.gameType = GameType.DUEL;
            TapedButton.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
            CancelInvoke();
            Invoke("goToGameBigStage", 0.3f);
        }
	}

    private void onAddchip(UIButton button, params System.Object[] args)
    {
        // Adds GameSetting.defaultchip (1000) and counts the refill; this method doesn't call
        // saveData. The chip label is updated 0.3 s later through setchip.
        userData.addChip(GameSetting.defaultchip);
		userData.addChipTimes++;
        // With chips again, the menu dims the refill button and drops its callbacks.
        showMainMenu();
        TapedButton.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
        Invoke("setchip", 0.3f);
    }

    private void onBackToMenu(UIButton button, params System.Object[] args)
    {
        TapedButton.smoothScale(new Vector3(1f, 1f, 1f), 0.05f);
        Invoke ("showMainMenu",0.3f);
	}

	private void setchip()
	{
		CommonFunc.setText(chipTxt.textMesh, userData.chip.ToString(), true);
	}

	/// <summary>
	/// Each jackpot label shows "JP" on one line and its value on the next.
	/// </summary>
	private void setJP()
	{
		CommonFunc.setText(JP1.textMesh,"JP\n" + userData.jp1.ToString(), true);
		CommonFunc.setText(JP2.textMesh,"JP\n" + userData.jp2.ToString(), true);
		CommonFunc.setText(JP3.textMesh,"JP\n" + userData.jp3.ToString(), true);
	}
	private void setBonus()
	{
		CommonFunc.setText(bonusTxt.textMesh, userData.bonus.ToString(), true);
	}

	private void goToGameBigStage()
	{
		// Both play buttons end here after setting GameSetting.gameType.
		changeStage (StageType.STAGE_GAMEBIT);
	}

    private void goToLottoStage()
    {
        // Loads the scene by name, so a scene called LotteryStage must be included in the build.
        Application.LoadLevel("LotteryStage");
    }
}
