using UnityEngine;

public class AdsManager : MonoBehaviour {

    public static AdsManager ADM;

    // Use this for initialization
    void Start() {
        ADM = this.gameObject.GetComponent<AdsManager>();
    }

    /// <summary>
    /// Ends the ad's loading overlay on the title.
    /// </summary>
    public void EndLoading() {
        BigDiceTitleStage.Instance().HideLoading();
    }

    /// <summary>
    /// Picks the ad network by exact, case-sensitive name; any other string shows nothing.
    /// </summary>
    public void CallAds(string adsName) {
        if (adsName == "Xplode") {
            XplodeManager.XM.PresentPromotion("intersitial");
        }
        else if (adsName == "Admob") {
            AdmobAd.Instance().LoadInterstitialAd();
        }
        else if (adsName == "iAd") {
            AppleIAd.Instance().LoadInterstitialAd();
        }
    }


    // Update is called once per frame
    void Update() {
	
    }

}
