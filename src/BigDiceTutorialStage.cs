/*
 * Shows a two-page tutorial whose page images come from the sprite collection that matches
 * LanguageSuffix. After 2 seconds the page buttons get their callbacks: tapping page 1 hides it
 * and shows page 2, and tapping page 2 fades out and returns to the title stage after 1 s. Each
 * frame Update polls joystick buttons the same way the title stage does, and buttons 0 and 2 open
 * the arcade or pad game-bit stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BigDiceTutorialStage : StageBase
{
    public UIButton P1Btn;

    public UIButton P2Btn;

    /// <summary>
    /// One sprite collection per supported language; Start picks one by LanguageSuffix.
    /// </summary>
    public tk2dSpriteCollectionData ColleCHT;

    public tk2dSpriteCollectionData ColleENG;

    public tk2dSpriteCollectionData ColleJPN;




    public UIButton TapedButton;

    public AudioSource source;
    public AudioClip titleBGM;

    public UIBase Desktop;

    void Start()
    {
        base.Start();
        Desktop.setScale(new Vector3(GameSetting.DesktopScale, 1, 1));
        FadePlane.FadeOut(1.0f);

        // The suffix chooses both the collection and the sprite name, so _JPN gives
        // "Tutorial-1_JPN" from ColleJPN. Any other suffix leaves the sprites the scene assigned.
        if (LanguageSuffix == "_CHT")
        {
            P1Btn.sprite.SetSprite(ColleCHT, "Tutorial-1" + LanguageSuffix);
            P2Btn.sprite.SetSprite(ColleCHT, "Tutorial-2" + LanguageSuffix);
        }
        else if (LanguageSuffix == "_JPN")
        {
            P1Btn.sprite.SetSprite(ColleJPN, "Tutorial-1" + LanguageSuffix);
            P2Btn.sprite.SetSprite(ColleJPN, "Tutorial-2" + LanguageSuffix);
        }
        else if (LanguageSuffix == "_ENG")
        {
            P1Btn.sprite.SetSprite(ColleENG, "Tutorial-1" + LanguageSuffix);
            P2Btn.sprite.SetSprite(ColleENG, "Tutorial-2" + LanguageSuffix);
        }

        // Callbacks are bound only after 2 s, so taps during the opening fade do nothing.
        Invoke("InitBtns", 2f);
        GameSetting.isCashplay = false;

        SoundSystem.PlayBGM(titleBGM, true);
    }

    void InitBtns()
    {
        P1Btn.setButtonUpCb(onChooseP1);
        P2Btn.setButtonUpCb(onChooseP2);

        P1Btn.setButtonDownCb(onTapTutorial);
        P2Btn.setButtonDownCb(onTapTutorial);

        // Page 2 stays hidden until page 1 is tapped. Until this runs, P2Btn keeps whatever active
        // state the scene gave it.
        P2Btn.gameObject.SetActive(false);
    }

    [Serializable]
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
    /// Cleared and refilled by Update each frame, so it holds only the current frame's joystick
    /// presses.
    /// </summary>
    public List<InputData> ID;
    public bool Pad = false;

    /// <summary>
    /// Same polling and folding as the title stage: buttons 15 to 19 become 0 to 4, joystick 5 from
    /// the first loop becomes 0, and every press goes to OnButtonClicked. This stage has no Escape
    /// handling.
    /// </summary>
    void Update()
    {
        base.Update();
        ID.Clear();
        for (int i = 1; i < 6; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (Input.GetButtonDown("J" + i + "B" + j) == true)
                {
                    int ButtonNum = j;
                    int JoystickNum = i;
                    if (j >= 15)
                    {
                        ButtonNum = j - 15;
                    }
                    if (i > 4)
                    {
                        JoystickNum -= i;
                    }
                    ID.Add(new InputData(JoystickNum, ButtonNum));
                }
            }
            for (int k = 15; k < 20; k++)
            {
                if (Input.GetButtonDown("J" + i + "B" + k) == true)
                {
                    int ButNum = k;
                    if (ButNum >= 15)
                    {
                        ButNum = k - 15;
                    }
                    ID.Add(new InputData(i, ButNum));
                    Debug.Log("J" + i + "B" + ButNum);
                }
            }
        }
        foreach (var item in ID)
        {
            OnButtonClicked(item.JoyStick - 1, item.Button);
        }
    }
    void onTapTutorial(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    /// <summary>
    /// These mode handlers are bound to no button in this class. They set gameMode and change stage
    /// after 0.8 s without a fade.
    /// </summary>
    void onChooseOneLife(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_ONELIFE;
        CallWithDelay(goToBigDiceStage, 0.8f);
    }

    void onChooseOneMin(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_ONEMIN;
        CallWithDelay(goToBigDiceStage, 0.8f);
    }

    void onChooseCashplay(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_CASHPLAY;
        CallWithDelay(goToBigDiceStage, 0.8f);
    }

    /// <summary>
    /// Moves to the second page; tapping that page ends the tutorial.
    /// </summary>
    void onChooseP1(UIButton button, params object[] args)
    {
        P1Btn.gameObject.SetActive(false);
        P2Btn.gameObject.SetActive(true);
    }

    void onChooseP2(UIButton button, params object[] args)
    {
        FadePlane.FadeIn(1.0f);
        CallWithDelay(goToTitleStage, 1f);
    }

    /// <summary>
    /// Joystick button 0 punches page 1 and button 2 punches page 2, and both open the game-bit
    /// stage after 0.8 s. There is no collider check, so this works from the first frame, before
    /// InitBtns runs.
    /// </summary>
    private void OnButtonClicked(int joystickNum, int buttonNum)
    {
        if (buttonNum == 0)
        {
            iTween.PunchScale(P1Btn.gameObject, Vector3.one * 0.2f, 1f);
            Invoke("goToGameBitStage", 0.8f);
        }
        else if (buttonNum == 2)
        {
            iTween.PunchScale(P2Btn.gameObject, Vector3.one * 0.2f, 1f);
            Invoke("goToGameBitStage", 0.8f);
        }
    }

    void goToTitleStage()
    {
        changeStage("BigDiceTitle");
    }

    void goToBigDiceStage()
    {
        changeStage("BigDiceStageTwo");
    }

    void goToTutorialStage()
    {
        changeStage("BigDiceTutorial");
    }

    /// <summary>
    /// Sets the game type to arcade and opens the pad stage when Pad is true, the arcade stage
    /// otherwise.
    /// </summary>
    void goToGameBitStage()
    {
        GameSetting.gameType = GameType.ARCADE;
        if (Pad == false)
        {
            changeStage(StageType.STAGE_ARCADEGAMEBIT);
        }
        else
        {
            changeStage(StageType.STAGE_PADGAMEBIT);
        }
    }
}
