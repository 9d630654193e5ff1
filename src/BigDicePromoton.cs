/*
 * Drives a promotion screen whose content depends on GameSetting.PromotionType. Each frame, Update
 * reattaches the button callbacks and hides and disables all three buttons. It then shows and
 * enables only the buttons that fit the current type, so setting the type to NONE hides every
 * button from the next frame on. Gamepad presses on buttons 0, 2 or 4 move to the arcade game
 * stage after 0.8 seconds. The touch choices open an external page, start a game search after a
 * fade, or fade back to the title scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigDicePromoton : StageBase
{

    public GameObject UpgradePromo;
    public GameObject HighscorePromo;
    public GameObject CashplayPromo;
    public UIButton CashplayBtn;
    public UIButton UpgradeBtn;
    public UIButton BackBtn;
    
    public UIButton TapedButton;

    public AudioSource source;
    public AudioClip titleBGM;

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
    public List<InputData> ID;
    public string inp;



    protected override void Start()
    {

        FadePlane.FadeOut(1f);
        base.Start();
       
    }


    void Update()
    {
        base.Update();
        // This runs every frame, so the callbacks are attached again on each Update.
        CashplayBtn.setButtonTouchCb(onTapBtn);
        UpgradeBtn.setButtonTouchCb(onTapBtn);
        BackBtn.setButtonTouchCb(onTapBtn);
        
        
      

        CashplayBtn.setButtonUpCb(onChooseCashplay);
        UpgradeBtn.setButtonUpCb(onChooseUpgrade);
        BackBtn.setButtonUpCb(onChoosePromoEnd);

        
        
        // Everything is hidden and disabled first and then shown again below in the same frame, so
        // only the buttons for the current promotion type stay visible and clickable; with NONE or
        // any other unlisted type, none of them do.
        BackBtn.collider.enabled = false;
        UpgradeBtn.collider.enabled = false;
        CashplayBtn.collider.enabled = false;
        
        BackBtn.hide();
        UpgradeBtn.hide();
        CashplayBtn.hide();

        ID.Clear();

        // Same polling as on the title stage: joysticks 1 to 5, buttons 0 to 4 and 15 to 19, with
        // 15 to 19 folded onto 0 to 4, e.g. J3B17 becomes button 2.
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
            OnButtonClicked(item.JoyStick - 1, item.Button);
        }




        // Cashplay and HighScore both offer the Back and Cashplay buttons, and Upgrade offers only
        // the Upgrade button. The promo objects are switched on here but never switched off in
        // this class, so an earlier panel stays active if the type changes.
        if (GameSetting.PromotionType == PromoType.Cashplay)
        {
            CashplayPromo.SetActive(true);
            BackBtn.show();
            CashplayBtn.show();
            BackBtn.collider.enabled = true;
            CashplayBtn.collider.enabled = true;
        }
        else if (GameSetting.PromotionType == PromoType.HighScore)
        {
            HighscorePromo.SetActive(true);
            BackBtn.show();
            CashplayBtn.show();
            BackBtn.collider.enabled = true;
            CashplayBtn.collider.enabled = true;
        }
        else if (GameSetting.PromotionType == PromoType.Upgrade)
        {
            UpgradePromo.SetActive(true);
            UpgradeBtn.collider.enabled = true;
            UpgradeBtn.show();

        }
    }


    


    /// <summary>
    /// Shared press handler for all three buttons: it grows the button held in
    /// GameSetting.buttonDownTouched to 1.05 scale over 0.05 seconds.
    /// </summary>
    void onTapBtn(UIButton button, params object[] args)
    {
        TapedButton = GameSetting.buttonDownTouched;
        TapedButton.smoothScale(new Vector3(1.05f, 1.05f, 1.05f), 0.05f);
    }
    void onChooseUpgrade(UIButton button, params object[] args)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Evdator.BigDice");
    }

    void onChooseCashplay(UIButton button, params object[] args)
    {

        // The fade and the delay are both one second, so FindGame runs once the screen is covered.
        // Setting the type to NONE makes the next Update hide and disable all buttons again,
        // including the colliders enabled here.
        FadePlane.FadeIn(1f);
        CallWithDelay(Cashplay.Client.FindGame, 1f);
        BackBtn.collider.enabled = true;
        CashplayBtn.collider.enabled = true;
        GameSetting.PromotionType = PromoType.NONE;

    }


    /// <summary>
    /// Back: fade out, then return to the title scene.
    /// </summary>
    void onChoosePromoEnd(UIButton button, params object[] args)
    {
        // Uses the same one-second timing as the cashplay choice, so the scene load waits until
        // the fade is done.
        FadePlane.FadeIn(1f);
        CallWithDelay(goToBigDiceTitle, 1f);
        BackBtn.collider.enabled = true;
        CashplayBtn.collider.enabled = true;
        GameSetting.PromotionType = PromoType.NONE;
    }


    void onChooseMoreGame(UIButton button, params object[] args)
    {
        FadePlane.FadeIn(1f);
        CallWithDelay(goToBigDiceTitle, 1f);
        GameSetting.PromotionType = PromoType.NONE;
    }

    void goToBigDiceTitle()
    {
        // Loads the scene by name, so a scene called BigDiceTitle must be included in the build.
        Application.LoadLevel("BigDiceTitle");
    }

    void goToGameBitStage()
    {
        GameSetting.gameType = GameType.ARCADE;
        changeStage(StageType.STAGE_ARCADEGAMEBIT);
    }

    /// <summary>
    /// Buttons 0, 2 and 4 all schedule goToGameBitStage by name after 0.8 seconds, and several
    /// presses in one frame schedule it several times.
    /// </summary>
    void OnButtonClicked(int joystickNum, int buttonNum)
    {
        if (buttonNum == 0)
        {
            Invoke("goToGameBitStage", 0.8f);
        }


        if (buttonNum == 2)
        {
            Invoke("goToGameBitStage", 0.8f);
        }

        if (buttonNum == 4)
        {
            Invoke("goToGameBitStage", 0.8f);
        }

    }
}
