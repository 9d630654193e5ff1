// Stand-in for the iAd plug-in (AppleIAd and its event class AppleIAdAgent). No ad network is reachable here, so
// every load answers at once with the matching "failed to receive" event; hiding changes state only.
using UnityEngine;

public class AppleIAd
{
    static AppleIAd instance;
    public bool bannerHidden { get; private set; }

    public static AppleIAd Instance() { return instance ?? (instance = new AppleIAd()); }

    public void LoadInterstitialAd() { AppleIAdAgent.Raise(AppleIAdAgent.OnFailedToReceiveAdInterstitial, "no ad network"); }

    public void HideBannerAd() { bannerHidden = true; }
}

public class AppleIAdAgent : AdAgent<AppleIAdAgent>
{
}
