/*
 * Logs the AdMob banner and interstitial events that AdmobAdAgent raises and acts on a few of
 * them. In Cashplay mode a received banner is destroyed at once. Failed loads, and a dismissed or
 * left interstitial, hide the BigDice title stage's loading indicator. Awake registers this object
 * with the agent and calls AdmobAd.Instance(). OnEnable and OnDisable add and remove every handler
 * on the agent's static events as a matched pair. Each handler writes its log line only while
 * debug is true.
 */
using UnityEngine;

public class AdmobAdListener : MonoBehaviour {
          
    #region Runtime Initializations
    /// <summary>
    /// When false, every handler skips its log line but still does its other work.
    /// </summary>
    public bool debug = true;
    
    // Retain game object referenece and check for existance 
    static bool _instanceFound = false;
    
    /// <summary>
    /// The static flag is shared by every AdmobAdListener and passed by reference, so
    /// AdmobAdAgent.RetainGameObject can read and set it across instances.
    /// </summary>
    void Awake() {
        AdmobAdAgent.RetainGameObject(ref _instanceFound, gameObject);
        // Called only for its effect; the returned instance is not kept.
        AdmobAd admobAd = AdmobAd.Instance();
    }
    #endregion

    #region Event Assign & Release
    /// <summary>
    /// The agent's events are static, so each enable adds one more subscription. Without the
    /// matching removal in OnDisable, the handlers would run twice or on a disabled listener.
    /// </summary>
    void OnEnable (){
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;        
        AdmobAdAgent.OnPresentScreen += OnPresentScreen;
        AdmobAdAgent.OnDismissScreen += OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
        
        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;        
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
        
        AdmobAdAgent.OnAdShown += OnAdShown;
        AdmobAdAgent.OnAdHidden += OnAdHidden;
    }
    
    /// <summary>
    /// Must remove exactly the handlers OnEnable added, one for one, so the subscriptions stay
    /// balanced.
    /// </summary>
    void OnDisable (){
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;        
        AdmobAdAgent.OnPresentScreen -= OnPresentScreen;
        AdmobAdAgent.OnDismissScreen -= OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
        
        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;        
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
        
        AdmobAdAgent.OnAdShown -= OnAdShown;
        AdmobAdAgent.OnAdHidden -= OnAdHidden;
    }
    #endregion
    
    #region Event Handling    
    void OnReceiveAd(){
        if(debug){
            Debug.Log(GetType().ToString() + " - OnReceiveAd() Fired.");    
        }

        // In Cashplay mode no banner stays up: the ad is destroyed as soon as it arrives.
        if (GameSetting.isCashplay)
        {
            AdmobAd.Instance().DestroyBannerAd();
        }
    }
    
    void OnFailedToReceiveAd(string err){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnFailedToReceiveAd() Fired. Error: "+err);    
        }

        // A failed banner load ends the wait, so the title stage's loading indicator is hidden.
        BigDiceTitleStage.Instance().HideLoading();
    }    
    
    
    void OnPresentScreen(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnPresentScreen() Fired.");    
        }
    }

    void OnDismissScreen(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnDismissScreen() Fired.");    
        }
    }

    void OnLeaveApplication(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnLeaveApplication() Fired.");    
        }
    }

    void OnReceiveAdInterstitial(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnReceiveAdInterstitial() Fired.");    
        }
    }

    void OnFailedToReceiveAdInterstitial(string err){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnFailedToReceiveAdInterstitial() Fired. Error: "+err);    
        }

        BigDiceTitleStage.Instance().HideLoading();
    }

    void OnPresentScreenInterstitial(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnPresentScreenInterstitial() Fired.");    
        }
    }

    void OnDismissScreenInterstitial(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnDismissScreenInterstitial() Fired.");    
        }
        // Closing an interstitial ends the wait on the title stage, so its loading indicator is
        // hidden.
        BigDiceTitleStage.Instance().HideLoading();
    }

    void OnLeaveApplicationInterstitial(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnLeaveApplicationInterstitial() Fired.");    
        }
        BigDiceTitleStage.Instance().HideLoading();
    }
    
    void OnAdShown(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnAdShown() Fired.");    
        }
    }

    void OnAdHidden(){
        if(debug){
            Debug.Log( GetType().ToString() + 
                " - OnAdHidden() Fired.");    
        }
    }
    #endregion
}
