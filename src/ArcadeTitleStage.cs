/*
 * Runs the arcade title menu, where the player picks one of four dice modes by touch or by
 * gamepad. Start spins the two flash images, plays the title music and attaches the button
 * callbacks two seconds later. Update polls joysticks 1 to 5 each frame and feeds each fresh
 * button press into OnButtonClicked. Both the touch and gamepad paths write GameSetting.gameMode
 * and reach goToGameBitStage after 0.8 seconds, which marks the game as arcade and changes to the
 * pad or the non-pad game stage depending on Pad.
 */
using UnityEngine;
using System.Collections.Generic;
public class ArcadeTitleStage : StageBase {
	public UIButton slipDiceButton;
    public UIButton pickDiceButton;
    public UIButton clickDiceButton;
    public UIButton ladderDiceButton;


    public UIButton TapedButton;

    public AudioSource source;
    public AudioClip titleBGM;

    public UIBase titleFlash;
    public UIBase titleFlash2;

    /// <summary>
    /// One fresh press seen this frame: the joystick number and the button index.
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
    /// Rebuilt from scratch every frame in Update, so it only ever holds presses whose
    /// GetButtonDown fired during that frame.
    /// </summary>
    public List<InputData> ID;
    public string inp;

    public bool Pad = false;
    void Start() {
        base.Start();
        titleFlash.startRotate(Random.Range(35f, 45f));
        titleFlash2.startRotate(Random.Range(-20f, -30f));

        // Invoke finds the method by its name, so renaming InitBtns breaks this without a compile
        // error; until it runs, no callbacks are attached to the four buttons here.
        Invoke("InitBtns", 2f);

        SoundSystem.PlayBGM(titleBGM, true);
        
	}

    void InitBtns()
    {
        slipDiceButton.setButtonUpCb(onChooseSlipDice);
        pickDiceButton.setButtonUpCb(onChoosePickDice);
        clickDiceButton.setButtonUpCb(onChooseClickDice);
        ladderDiceButton.setButtonUpCb(onChooseLadderDice);


        slipDiceButton.setButtonDownCb(onTapSlipDice);
        pickDiceButton.setButtonDownCb(onTapPickDice);
        clickDiceButton.setButtonDownCb(onTapClickDice);
        ladderDiceButton.setButtonDownCb(onTapLadderDice);
    }


    void Update()
    {
        base.Update();
        ID.Clear();

        // Button names follow the pattern J<joystick>B<button>, e.g. J2B3, and each one polled
        // must be defined in the input settings, since Input.GetButtonDown throws for an unknown
        // name.
        for (int JoystickNum = 1; JoystickNum < 6; JoystickNum++)
        {
            for (int ButtonNum = 0; ButtonNum < 5; ButtonNum++)
            {
                if (Input.GetButtonDown("J" + JoystickNum.ToString() + "B" + ButtonNum.ToString()))
                {
                    int Button = ButtonNum;
                    int joystick = JoystickNum;

                    if (ButtonNum >= 15)
                    {
                        Button -= 15;
                    }
                    if (JoystickNum > 4)
                    {
                        joystick = joystick - JoystickNum;
                    }
                    ID.Add(new InputData(joystick, Button));
                }
            }

            // Buttons 15 to 19 are folded onto 0 to 4 by subtracting 15, e.g. J1B19 is stored as
            // button 4, so they trigger the same actions as the low buttons.
            for (int HighButtonNum = 15; HighButtonNum < 20; HighButtonNum++)
            {
                if (Input.GetButtonDown("J" + JoystickNum.ToString() + "B" + HighButtonNum.ToString()))
                {
                    int Button = HighButtonNum;
                    if (Button >= 15)
                    {
                        Button -= 15;
                    }
                    ID.Add(new InputData(JoystickNum, Button));
                    Debug.Log("J" + JoystickNum.ToString() + "B" + Button.ToString());
                }
            }


        }




        foreach (var item in ID)
        {
            // The joystick number is passed one lower, e.g. 1 becomes 0; only the button index
            // decides what happens.
            OnButtonClicked(item.JoyStick - 1, item.Button);
        }

        

    }


    /// <summary>
    /// All four tap handlers do the same thing: they grow the button held in
    /// GameSetting.buttonDownTouched, not the button argument, to 1.05 scale over 0.05 seconds.
    /// </summary>
    void onTapSlipDice(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    void onTapPickDice(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    void onTapClickDice(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    void onTapLadderDice(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    void onChooseSlipDice(UIButton button, params object[] args)
    {
        // Release sets the mode at once, but the stage changes only 0.8 seconds later through
        // goToGameBitStage.
        GameSetting.gameMode = GameMode.SLIP;
        CallWithDelay(goToGameBitStage, 0.8f);
    }
    void onChoosePickDice(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.PICK;
        CallWithDelay(goToGameBitStage, 0.8f);
    }
    void onChooseClickDice(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.CLICK;
        CallWithDelay(goToGameBitStage, 0.8f);
    }
    void onChooseLadderDice(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.LADDER;
        CallWithDelay(goToGameBitStage, 0.8f);
    }
    void goToGameBitStage()
    {
        GameSetting.gameType = GameType.ARCADE;
        // Pad chooses between the two game stages and starts false in this class.
        if (!Pad)
        {
            changeStage(StageType.STAGE_ARCADEGAMEBIT);
        }
        else
        {
            changeStage(StageType.STAGE_PADGAMEBIT);
        }
        
    }

    void OnButtonClicked(int joystickNum, int buttonNum)
    {
        // Buttons 0, 2 and 4 select pick, click and slip, and other indices do nothing. Each one
        // punches the matching button's scale by 0.2 over one second and schedules
        // goToGameBitStage by name after 0.8 seconds.
        if (buttonNum == 0)
        {
            GameSetting.gameMode = GameMode.PICK;
            iTween.PunchScale(pickDiceButton.gameObject, Vector3.one * .2f, 1f);

            Invoke("goToGameBitStage", 0.8f);
        }


        if (buttonNum == 2)
        {

            GameSetting.gameMode = GameMode.CLICK;
            iTween.PunchScale(clickDiceButton.gameObject, Vector3.one * .2f, 1f);

           Invoke("goToGameBitStage", 0.8f);
        }

        if (buttonNum == 4)
        {
            GameSetting.gameMode = GameMode.SLIP;
            iTween.PunchScale(slipDiceButton.gameObject, Vector3.one * .2f, 1f);

            Invoke("goToGameBitStage", 0.8f);
        }

    }
    void OnGUI()
    {

        // Draws the inp string near the top left on every GUI pass.
        GUI.Label(new Rect(20, 20, 300, 40), inp);

    }
}
