/*
 * Starts the Cashplay client, routes its match events, and handles the Apple iAd events raised by
 * AppleIAdAgent. A started match seeds GameSetting.RanSeed from the match id. From the
 * BigDiceTitle scene it also turns on Cashplay mode and moves to the dice stage after a fade.
 * Finished, canceled and error events all reload BigDiceTitle. On the iAd side, a failed banner
 * falls back to an AdMob smart banner, a failed interstitial falls back to an XplodeManager
 * promotion, and a presented full screen hides the banners.
 */
using UnityEngine;
using Cashplay;

public class AppleIAdListener : MonoBehaviour
{
    // Retain game object referenece and check for existance 
    static bool _instanceFound = false;
    private bool _debug = true;

    void Awake()
    {
        // The static flag is shared by all instances and passed by reference so
        // AppleIAdAgent.RetainGameObject can read and set it. AppleIAd.Instance() is called only
        // for its effect.
        AppleIAdAgent.RetainGameObject(ref _instanceFound, gameObject);
        AppleIAd AI = AppleIAd.Instance();
    }

    void Start()
    {
        // All four handlers are registered before Client.Init() runs at the end of Start. Example
        // seed: for match id "ab", hash = 0*31+97 = 97, then 97*31+98 = 3105, so RanSeed is 3105.
        // Longer ids can wrap past the int range, which C# allows by default.
        Cashplay.Client.OnGameStarted += (matchId) =>
        {
            // The seed comes from a hash of the match id's characters (hash * 31 + char) that is the same
            // in every run, so the same match id gives the same seed.
            int hash = 0;
            foreach (char c in matchId) hash = hash * 31 + c;
            // Mathf.Abs keeps the value from being negative, except for int.MinValue.
            GameSetting.RanSeed = Mathf.Abs(hash);
            Debug.Log("Game started::MatchID : " + Mathf.Abs(hash).ToString() + " From " + matchId.ToString());
            // Outside the title scene only the seed is set. Cashplay mode and the stage change
            // happen only from BigDiceTitle, where the fade starts and goToBigDiceStage runs 1
            // second later through CallWithDelay.
            if(Application.loadedLevelName == "BigDiceTitle")
            {
                GameSetting.isCashplay = true;
                FadePlane.FadeIn(1);                
                BigDiceTitleStage.Instance().CallWithDelay(BigDiceTitleStage.Instance().goToBigDiceStage, 1);
            }
        };

        // Finishing, canceling and any error all return to the title scene, with no other cleanup
        // here.
        Cashplay.Client.OnGameFinished += (matchId) =>
        {
            Debug.Log("Game finished");
            Application.LoadLevel("BigDiceTitle");                  
        };

        Cashplay.Client.OnCanceled += () => {            
            Application.LoadLevel("BigDiceTitle");
        };

        Cashplay.Client.OnError += (Cashplay.ErrorCode error) => {
            Application.LoadLevel("BigDiceTitle");   
        };

        Cashplay.Client.Init();
    }

    #region Event Assign & Release
    void OnEnable()
    {
        AppleIAdAgent.OnReceiveAd += OnReceiveAd;
        AppleIAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
        AppleIAdAgent.OnPresentScreen += OnPresentScreen;
        AppleIAdAgent.OnDismissScreen += OnDismissScreen;
        AppleIAdAgent.OnLeaveApplication += OnLeaveApplication;

        AppleIAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AppleIAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AppleIAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AppleIAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AppleIAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;

        AppleIAdAgent.OnAdShown += OnAdShown;
        AppleIAdAgent.OnAdHidden += OnAdHidden;
    }

    void OnDisable()
    {
        AppleIAdAgent.OnReceiveAd -= OnReceiveAd;
        AppleIAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
        AppleIAdAgent.OnPresentScreen -= OnPresentScreen;
        AppleIAdAgent.OnDismissScreen -= OnDismissScreen;
        AppleIAdAgent.OnLeaveApplication -= OnLeaveApplication;

        AppleIAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AppleIAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AppleIAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AppleIAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AppleIAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;

        AppleIAdAgent.OnAdShown -= OnAdShown;
        AppleIAdAgent.OnAdHidden -= OnAdHidden;
    }

    
    #endregion

    #region Event Handling
    void OnReceiveAd()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() + " - OnReceiveAd() Fired.");
        }
    }

    void OnFailedToReceiveAd(string err)
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnFailedToReceiveAd() Fired. Error: " + err);
        }
        // With no iAd banner, an AdMob smart banner is requested at the bottom center instead.
        AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter);
    }


    void OnPresentScreen()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnPresentScreen() Fired.");
        }

        // While a full-screen iAd is up, the AdMob banner is always hidden, and the iAd banner is
        // hidden only in Cashplay mode.
        if (GameSetting.isCashplay)
        {
            AppleIAd.Instance().HideBannerAd();
        }
        AdmobAd.Instance().HideBannerAd();
    }

    void OnDismissScreen()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnDismissScreen() Fired.");
        }
    }

    void OnLeaveApplication()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnLeaveApplication() Fired.");
        }
    }

    void OnReceiveAdInterstitial()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnReceiveAdInterstitial() Fired.");
        }
    }

    void OnFailedToReceiveAdInterstitial(string err)
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
        }

        // A failed iAd interstitial is replaced by a promotion requested from XplodeManager under
        // the name "interstitial".
        XplodeManager.XM.PresentPromotion("interstitial");
    }

    void OnPresentScreenInterstitial()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnPresentScreenInterstitial() Fired.");
        }
    }

    void OnDismissScreenInterstitial()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnDismissScreenInterstitial() Fired.");
        }
        // The title stage's loading indicator is hidden once the interstitial closes.
        BigDiceTitleStage.Instance().HideLoading();
    }

    void OnLeaveApplicationInterstitial()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnLeaveApplicationInterstitial() Fired.");
        }
    }

    void OnAdShown()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnAdShown() Fired.");
        }
    }

    void OnAdHidden()
    {
        if (_debug)
        {
            Debug.Log(GetType().ToString() +
                " - OnAdHidden() Fired.");
        }
    }
    #endregion
}
