/*
 * Runs the title screen: it starts two spinning title flashes, fades the scene in, stretches the
 * desktop by GameSetting.DesktopScale and plays the title music. Every third title visit it covers
 * the screen with a loading overlay, disables the buttons and requests an interstitial ad, and
 * HideLoading undoes that overlay. Touch buttons get press feedback on button-down and choose a
 * mode on button-up, but the choose callbacks are bound only after a 2 second delay. Each frame
 * Update also polls joystick buttons, and OnButtonClicked sends those presses to the arcade or pad
 * game-bit stage. State is shared through the static instance and the static GameSetting fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BigDiceTitleStage : StageBase
{

    /// <summary>
    /// Set in Start from this object's own component and returned by Instance. It stays null until
    /// a title stage's Start has run, and a later title instance overwrites it.
    /// </summary>
    private static BigDiceTitleStage BDT;

    public UIButton oneLifeBtn;

    public UIButton oneMinBtn;

    public UIButton tourBtn;

    public UIButton PlayCashBtn;

    public UIButton TutorialBtn;

    public UIButton MoreGamesBtn;

    /// <summary>
    /// Holds the button most recently pressed down. It is taken from GameSetting.buttonDownTouched,
    /// not from the callback's button argument, and is scaled to 1.05 as press feedback.
    /// </summary>
    public UIButton TapedButton;

    public AudioSource source;
    public AudioClip titleBGM;

    public UIBase titleFlash;

    public UIBase titleFlash2;

    public UIBase LoadText;

    public UIBase LoadingUI;

    public UIBase LoadingUI_Bot;

    public UIBase DeskTop;

    /// <summary>
    /// Puts the top and bottom loading panels at y = 319.5 and y = -319.5, shows the loading text
    /// and disables every button collider so no mode can be chosen while the ad loads.
    /// </summary>
    private void ShowLoading()
    {
        LoadText.show();
        LoadingUI.show();
        LoadingUI.transform.localPosition = new Vector3(0, 319.5f, 0);
        LoadingUI_Bot.show();
        LoadingUI_Bot.transform.localPosition = new Vector3(0, -319.5f, 0);
        DisableBtns();
    }

    /// <summary>
    /// Public and not called in this file. It hides the banner, fades the text out over 0.5 s and
    /// the panels over 1 s, and re-enables the buttons. After a 0.5 s delay it bounces the top
    /// panel to y = 319.9 and the bottom one to y = -319.9 over 0.5 s.
    /// </summary>
    public void HideLoading()
    {
        AdmobAd.Instance().HideBannerAd();
        LoadText.fade(1, 0, 0.5f);
        LoadingUI.fade(1, 0, 1);
        LoadingUI_Bot.fade(1, 0, 1);
        EnableBtns();

        Hashtable ht = new Hashtable();
        ht.Add("easetype", iTween.EaseType.easeOutBounce);
        ht.Add("time", 0.5f);
        ht.Add("y", 319.9f);
        ht.Add("islocal", true);
        ht.Add("delay", 0.5f);

        iTween.MoveTo(LoadingUI.gameObject, ht);
        // The second tween reuses the same table with only its y target replaced, so its ease,
        // time, delay and local space match the top panel.
        ht["y"] = -319.9;
        iTween.MoveTo(LoadingUI_Bot.gameObject, ht);
    }

    /// <summary>
    /// PlayCashBtn and MoreGamesBtn are tested first because Unity's object truth test is false
    /// when they are unassigned or destroyed. The other four buttons must be assigned.
    /// </summary>
    void EnableBtns()
    {
        oneLifeBtn.collider.enabled = true;
        oneMinBtn.collider.enabled = true;
        tourBtn.collider.enabled = true;
        if (PlayCashBtn)
        {
            PlayCashBtn.collider.enabled = true;
        }
        TutorialBtn.collider.enabled = true;
        if (MoreGamesBtn)
        {
            MoreGamesBtn.collider.enabled = true;
        }
    }

    void DisableBtns()
    {
        oneLifeBtn.collider.enabled = false;
        oneMinBtn.collider.enabled = false;
        tourBtn.collider.enabled = false;
        if (PlayCashBtn)
        {
            PlayCashBtn.collider.enabled = false;
        }
        TutorialBtn.collider.enabled = false;
        if (MoreGamesBtn)
        {
            MoreGamesBtn.collider.enabled = false;
        }
    }

    /// <summary>
    /// Returns null if no title stage has run Start yet.
    /// </summary>
    public static BigDiceTitleStage Instance()
    {
        return BDT;
    }

    protected override void Start()
    {
        titleFlash.startRotate(UnityEngine.Random.Range(35.0f, 45.0f));
        Debug.Log("tse1");
        BDT = GetComponent<BigDiceTitleStage>();
        Debug.Log("tse2");
        FadePlane.FadeOut(1.0f);
        Debug.Log("tse3");
        // Stretches the desktop on x only, by GameSetting.DesktopScale.
        DeskTop.setScale(new Vector3(GameSetting.DesktopScale, 1, 1));
        Debug.Log("tse4");
        base.Start();
        Debug.Log("tse5");

        Debug.Log("tse7");

        Debug.Log(((float)Screen.height) / ((float)Screen.width));

        GameSetting.isCashplay = false;
        Debug.Log("tse8");

        // Ad pacing: each title visit decrements the shared counter. Only when it reaches exactly
        // 0 is an ad requested and the counter reset to 3, so after a reset the next ad comes on
        // the third visit (3 → 2 → 1 → 0).
        GameSetting.AdsCountDown--;
        if (GameSetting.AdsCountDown == 0)
        {
            CallAds();
            GameSetting.AdsCountDown = 3;
        }
        Debug.Log("tse9");

        titleFlash2.startRotate(UnityEngine.Random.Range(-20.0f, -30.0f));

        // Moves the tutorial button and gives it press feedback now, before InitBtns binds its
        // choose callback; InitBtns repeats these same steps.
        TutorialBtn.transform.localPosition = new Vector3(0, -175, 450);
        TutorialBtn.setButtonDownCb(onTapMoreGame);
        if (PlayCashBtn)
        {
            // The cash play and more-games buttons are hidden on this screen. Their callbacks are
            // still bound, but an inactive object receives no taps.
            PlayCashBtn.gameObject.SetActive(false);
            PlayCashBtn.setButtonDownCb(onTapCashplay);
        }

        if (MoreGamesBtn)
        {
            MoreGamesBtn.gameObject.SetActive(false);
            MoreGamesBtn.setButtonDownCb(onTapMoreGame);
        }
        // Button-up (choose) callbacks are bound only after 2 seconds, so a release during the
        // opening fade starts nothing.
        Invoke("InitBtns", 2f);
        GameSetting.isCashplay = false;
        Debug.Log("tse10");
        
        SoundSystem.PlayBGM(titleBGM, true);
    }

    void CallAds()
    {
        ShowLoading();
        AdmobAd.Instance().LoadInterstitialAd();
    }

    /// <summary>
    /// Binds button-up callbacks that choose a mode and button-down callbacks that only scale the
    /// pressed button. The tour button reuses the one-life tap feedback.
    /// </summary>
    void InitBtns()
    {
        oneLifeBtn.setButtonUpCb(onChooseOneLife);
        oneMinBtn.setButtonUpCb(onChooseOneMin);
        if (PlayCashBtn)
        {
            PlayCashBtn.setButtonUpCb(onChooseCashplay);
            
        }
        TutorialBtn.setButtonUpCb(onChooseTutorial);
        if (MoreGamesBtn)
        {
            MoreGamesBtn.setButtonUpCb(onChooseMoreGame);
        }
        tourBtn.setButtonUpCb(onChooseTour);

        oneLifeBtn.setButtonDownCb(onTapOneLife);
        oneMinBtn.setButtonDownCb(onTapOneMin);
        TutorialBtn.transform.localPosition = new Vector3(0, -175, 450);
        TutorialBtn.setButtonDownCb(onTapMoreGame);
        if (PlayCashBtn)
        {
            PlayCashBtn.gameObject.SetActive(false);
            PlayCashBtn.setButtonDownCb(onTapCashplay);
        }

        if (MoreGamesBtn)
        {
            MoreGamesBtn.gameObject.SetActive(false);
            MoreGamesBtn.setButtonDownCb(onTapMoreGame);
        }
        tourBtn.setButtonDownCb(onTapOneLife);
    }
    /// <summary>
    /// One joystick button press captured in the current frame: a joystick number and a button
    /// number from 0 to 4.
    /// </summary>
    [Serializable]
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
    /// <summary>
    /// Cleared and refilled by Update every frame, so it holds only the current frame's presses.
    /// </summary>
    public List<InputData> ID;
    public String inp;
    /// <summary>
    /// Picks the stage goToGameBitStage opens: false for the arcade game-bit stage, true for the
    /// pad one.
    /// </summary>
    public Boolean Pad=false;
    /// <summary>
    /// Polls Input Manager buttons named J&lt;joystick&gt;B&lt;button&gt; for joysticks 1 to 5,
    /// with buttons 0 to 4 and 15 to 19. Buttons 15 to 19 fold onto 0 to 4, and each press is
    /// forwarded with a zero-based joystick. Example: pressing J2B17 gives InputData(2, 2), then
    /// OnButtonClicked(1, 2), which is the One Min button.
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
                    // For joystick 5, i is subtracted from itself, leaving 0, which reaches
                    // OnButtonClicked as -1. The 15 to 19 loop below keeps the value 5.
                    if (i > 4)
                    {
                        JoystickNum -= i;
                    }
                    ID.Add(new InputData(JoystickNum,ButtonNum));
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
                    ID.Add(new InputData(i,ButNum));
                    Debug.Log("J" + i + "B" + ButNum);
                }
            }
        }
        foreach (var item in ID)
        {
            OnButtonClicked(item.JoyStick - 1, item.Button);
        }

        // Escape, which Unity also reports for the Android back key, quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Every tap callback gives the same press feedback: the touched button scales to 1.05 over
    /// 0.05 s.
    /// </summary>
    void onTapOneLife(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    void onTapOneMin(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    void onTapCashplay(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    void onTapTutorial(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    void onTapMoreGame(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }

    /// <summary>
    /// Each mode choice writes the mode into the shared GameSetting and disables the buttons so a
    /// second choice cannot start during the 1 s fade. It loads the stage once the fade has covered
    /// the screen.
    /// </summary>
    void onChooseOneLife(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_ONELIFE;
        DisableBtns();
        FadePlane.FadeIn(1.0f);
        CallWithDelay(goToBigDiceStage, 1f);
    }

    void onChooseOneMin(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_ONEMIN;
        DisableBtns();
        FadePlane.FadeIn(1.0f);
        CallWithDelay(goToBigDiceStage, 1f);
    }

    void onChooseTour(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_TOUR;
        DisableBtns();
        FadePlane.FadeIn(1.0f);
        CallWithDelay(goToBigDiceStage, 1f);
    }

    void onChooseCashplay(UIButton button, params object[] args)
    {
        GameSetting.gameMode = GameMode.BIG_CASHPLAY;
        DisableBtns();
        FadePlane.FadeIn(1.0f);
        // Cash play loads no stage here; after the fade it calls Cashplay.Client.FindGame instead.
        CallWithDelay(CallCashplay, 1f);
    }

    void onChooseTutorial(UIButton button, params object[] args)
    {
        DisableBtns();
        FadePlane.FadeIn(1.0f);
        CallWithDelay(goToTutorialStage, 1f);
    }

    /// <summary>
    /// Unlike the other choices, this neither disables the buttons nor fades.
    /// </summary>
    void onChooseMoreGame(UIButton button, params object[] args)
    {
        XplodeManager.XM.CallMoreGame();
    }

    public void goToBigDiceStage()
    {
        // Loads the scene directly through Application.LoadLevel, not through the inherited
        // changeStage used by the other transitions.
        Application.LoadLevel("BigDiceStageTwo");
    }

    void goToTutorialStage()
    {
        changeStage("BigDiceTutorial");
    }

    void CallCashplay()
    {
        Cashplay.Client.FindGame();
    }

    /// <summary>
    /// Reached only from joystick presses. It sets the game type to arcade and leaves gameMode
    /// unchanged.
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

    // One Life, One Min, Cash play
    private void OnButtonClicked(int joystickNum, int buttonNum)
    {
        // Joystick buttons 0, 2 and 4 punch the matching button and switch stage after 0.8 s,
        // which is before the one-second punch ends. Other buttons do nothing, and joystickNum is
        // not read. Nothing is chosen while the ad overlay has the buttons disabled.
        if (!oneLifeBtn.collider.enabled)
            return;
        if (buttonNum == 0)
        {
            iTween.PunchScale(oneLifeBtn.gameObject, Vector3.one * 0.2f, 1f);
            // The joystick path sets no gameMode; only the touch choose callbacks write one.
            Invoke("goToGameBitStage", 0.8f);
        }
        else if (buttonNum == 2)
        {
            iTween.PunchScale(oneMinBtn.gameObject, Vector3.one * 0.2f, 1f);
            Invoke("goToGameBitStage", 0.8f);
        }
        else if (buttonNum == 4)
        {
            // The stage switch still runs when PlayCashBtn is absent; only the punch is skipped.
            if (PlayCashBtn)
                iTween.PunchScale(PlayCashBtn.gameObject, Vector3.one * 0.2f, 1f);
            Invoke("goToGameBitStage", 0.8f);
        }
    }
}
