// Stand-in for the iAd plug-in (AppleIAd and its event class AppleIAdAgent). No ad network is reachable here, so
// every load answers at once with the matching "failed to receive" event; hiding changes state only.
using System;
using UnityEngine;

public class AppleIAd
{
    static AppleIAd instance;
    public bool bannerHidden { get; private set; }

    public static AppleIAd Instance() { return instance ?? (instance = new AppleIAd()); }

    public void LoadInterstitialAd() { AppleIAdAgent.Raise(AppleIAdAgent.OnFailedToReceiveAdInterstitial, "no ad network"); }

    public void HideBannerAd() { bannerHidden = true; }
}

public class AppleIAdAgent : MonoBehaviour
{
    public static Action OnReceiveAd, OnPresentScreen, OnDismissScreen, OnLeaveApplication;
    public static Action<string> OnFailedToReceiveAd;
    public static Action OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial, OnLeaveApplicationInterstitial;
    public static Action<string> OnFailedToReceiveAdInterstitial;
    public static Action OnAdShown, OnAdHidden;

    internal static void Raise(Action<string> e, string error) { if (e != null) e(error); }

    // The first listener is kept across scenes; a second one is destroyed.
    public static void RetainGameObject(ref bool instanceFound, GameObject go)
    {
        if (instanceFound) { Destroy(go); return; }
        instanceFound = true;
        DontDestroyOnLoad(go);
    }
}
