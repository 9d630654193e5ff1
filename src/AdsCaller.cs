using UnityEngine;

public class AdsCaller : MonoBehaviour {
    // Use this for initialization
    void Start() {
    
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
