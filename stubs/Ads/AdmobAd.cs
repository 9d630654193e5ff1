// Stand-in for the AdMob plug-in (AdmobAd and its event class AdmobAdAgent). No ad network is reachable here, so
// every load answers at once with the matching "failed to receive" event; hiding and destroying change state only.
using System;
using UnityEngine;

public class AdmobAd
{
    public enum BannerAdType { SmartBanner }
    public enum AdLayout { BottomCenter }

    static AdmobAd instance;
    public bool bannerHidden { get; private set; }

    public static AdmobAd Instance() { return instance ?? (instance = new AdmobAd()); }

    public void LoadInterstitialAd() { AdmobAdAgent.Raise(AdmobAdAgent.OnFailedToReceiveAdInterstitial, "no ad network"); }

    public void LoadBannerAd(BannerAdType type, AdLayout layout) { AdmobAdAgent.Raise(AdmobAdAgent.OnFailedToReceiveAd, "no ad network"); }

    public void HideBannerAd() { bannerHidden = true; }
    public void DestroyBannerAd() { bannerHidden = true; }
}

public class AdmobAdAgent : AdAgent<AdmobAdAgent>
{
}

// The event class of an ad plug-in: its events, and the listener kept across scenes. Each plug-in has its own.
public class AdAgent<TPlugin> : MonoBehaviour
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
