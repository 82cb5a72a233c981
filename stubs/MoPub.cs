// Stand-in for the MoPub ads SDK (MoPubBase, MoPubManager, MoPubAndroid) and the Presage ads SDK
// (PresageLib.Presage), not the real SDKs: a plain stand-in with the members the game's ad manager
// calls. No ads are fetched or shown; each call a person would notice prints one "[ads] ..." line on
// stdout, and the SDK events are raised at once, inside the call:
// - InitializeSdk raises OnSdkInitializedEvent(adUnitId);
// - RequestInterstitialAd raises OnInterstitialLoadedEvent; RequestRewardedVideo raises
//   OnRewardedVideoLoadedEvent;
// - ShowInterstitialAd raises shown, then dismissed;
// - ShowRewardedVideo raises shown, received-reward, closed; after the stand-in-only switch
//   MoPubAndroid.CloseNextVideoUnrewarded is set, the next video raises shown and closed only, and
//   the switch resets;
// - after the stand-in-only switch MoPubAndroid.ClickNextAd is set (the person taps the ad), the
//   next ad shown also raises its clicked event, and the switch resets.
// Stand-in-only members for tests: MoPubAndroid.CloseNextVideoUnrewarded, ClickNextAd, BannerShown,
// InterstitialsShown, RewardedVideosShown, RewardsGranted, Reset() (also clears every
// MoPubManager event subscription).

using System;

public class MoPubBase
{
    public enum AdPosition
    {
        BottomCenter
    }

    public static class Consent
    {
        public enum Status
        {
            Unknown,
            Consented
        }
    }

    public enum RewardedNetwork
    {
        AdColony,
        AdMob,
        AppLovin,
        Chartboost,
        Facebook,
        IronSource,
        Tapjoy,
        Unity,
        Vungle
    }

    public enum AdvancedBidder
    {
        Facebook
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
        public RewardedNetwork[] NetworksToInit;
        public AdvancedBidder[] AdvancedBidders;
    }
}

/// <summary>Holds the SDK's static events.</summary>
public class MoPubManager
{
    public static event Action<string> OnSdkInitializedEvent;
    public static event Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action<string> OnConsentDialogFailedEvent;
    public static event Action OnConsentDialogShownEvent;

    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnAdClickedEvent;
    public static event Action<string> OnAdExpandedEvent;
    public static event Action<string> OnAdCollapsedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;

    internal static void RaiseSdkInitialized(string adUnitId)
    {
        OnSdkInitializedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseConsentStatusChanged(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
    {
        OnConsentStatusChangedEvent?.Invoke(oldStatus, newStatus, canCollectPersonalInfo);
    }

    internal static void RaiseAdLoaded(string adUnitId, float height)
    {
        OnAdLoadedEvent?.Invoke(adUnitId, height);
    }

    internal static void RaiseInterstitialLoaded(string adUnitId)
    {
        OnInterstitialLoadedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseInterstitialShown(string adUnitId)
    {
        OnInterstitialShownEvent?.Invoke(adUnitId);
    }

    internal static void RaiseInterstitialClicked(string adUnitId)
    {
        OnInterstitialClickedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseRewardedVideoClicked(string adUnitId)
    {
        OnRewardedVideoClickedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseInterstitialDismissed(string adUnitId)
    {
        OnInterstitialDismissedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseRewardedVideoLoaded(string adUnitId)
    {
        OnRewardedVideoLoadedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseRewardedVideoShown(string adUnitId)
    {
        OnRewardedVideoShownEvent?.Invoke(adUnitId);
    }

    internal static void RaiseRewardedVideoReceivedReward(string adUnitId, string label, float amount)
    {
        OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, label, amount);
    }

    internal static void RaiseRewardedVideoClosed(string adUnitId)
    {
        OnRewardedVideoClosedEvent?.Invoke(adUnitId);
    }

    /// <summary>Stand-in-only: drops every subscription (MoPubAndroid.Reset calls this).</summary>
    internal static void ClearSubscriptions()
    {
        OnSdkInitializedEvent = null;
        OnConsentStatusChangedEvent = null;
        OnConsentDialogLoadedEvent = null;
        OnConsentDialogFailedEvent = null;
        OnConsentDialogShownEvent = null;
        OnAdLoadedEvent = null;
        OnAdFailedEvent = null;
        OnAdClickedEvent = null;
        OnAdExpandedEvent = null;
        OnAdCollapsedEvent = null;
        OnInterstitialLoadedEvent = null;
        OnInterstitialFailedEvent = null;
        OnInterstitialShownEvent = null;
        OnInterstitialClickedEvent = null;
        OnInterstitialDismissedEvent = null;
        OnInterstitialExpiredEvent = null;
        OnRewardedVideoLoadedEvent = null;
        OnRewardedVideoFailedEvent = null;
        OnRewardedVideoExpiredEvent = null;
        OnRewardedVideoShownEvent = null;
        OnRewardedVideoClickedEvent = null;
        OnRewardedVideoFailedToPlayEvent = null;
        OnRewardedVideoReceivedRewardEvent = null;
        OnRewardedVideoClosedEvent = null;
        OnRewardedVideoLeavingApplicationEvent = null;
    }
}

/// <summary>The SDK's calls on Android.</summary>
public class MoPubAndroid : MoPubBase
{
    static Consent.Status consentStatus = Consent.Status.Unknown;

    /// <summary>Stand-in-only switch: the next ShowRewardedVideo closes without the reward, then
    /// the switch resets.</summary>
    public static bool CloseNextVideoUnrewarded;

    /// <summary>Stand-in-only switch: the person taps the next ad shown, then the switch resets.</summary>
    public static bool ClickNextAd;

    /// <summary>Stand-in-only record: true while a banner is up.</summary>
    public static bool BannerShown;

    /// <summary>Stand-in-only record: interstitials shown since the last Reset.</summary>
    public static int InterstitialsShown;

    /// <summary>Stand-in-only record: rewarded videos shown since the last Reset.</summary>
    public static int RewardedVideosShown;

    /// <summary>Stand-in-only record: rewards granted since the last Reset.</summary>
    public static int RewardsGranted;

    /// <summary>Stand-in-only: clears the records, the switch, the consent state and every
    /// MoPubManager event subscription.</summary>
    public static void Reset()
    {
        CloseNextVideoUnrewarded = false;
        ClickNextAd = false;
        BannerShown = false;
        InterstitialsShown = 0;
        RewardedVideosShown = 0;
        RewardsGranted = 0;
        consentStatus = Consent.Status.Unknown;
        MoPubManager.ClearSubscriptions();
    }

    public static void InitializeSdk(SdkConfiguration sdkConfiguration)
    {
        string adUnitId = sdkConfiguration != null ? sdkConfiguration.AdUnitId : null;
        Console.WriteLine("[ads] sdk initialized");
        MoPubManager.RaiseSdkInitialized(adUnitId);
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static class PartnerApi
    {
        public static void GrantConsent()
        {
            Console.WriteLine("[ads] consent granted");
            Consent.Status old = consentStatus;
            consentStatus = Consent.Status.Consented;
            if (old != consentStatus)
            {
                MoPubManager.RaiseConsentStatusChanged(old, consentStatus, true);
            }
        }
    }

    public static bool CanCollectPersonalInfo
    {
        get { return consentStatus == Consent.Status.Consented; }
    }

    public static Consent.Status CurrentConsentStatus
    {
        get { return consentStatus; }
    }

    public static bool ShouldShowConsentDialog
    {
        get { return false; }
    }

    public static bool? IsGdprApplicable
    {
        get { return false; }
    }

    public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
    {
        Console.WriteLine("[ads] interstitial loaded");
        MoPubManager.RaiseInterstitialLoaded(adUnitId);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        InterstitialsShown++;
        Console.WriteLine("[ads] interstitial shown");
        MoPubManager.RaiseInterstitialShown(adUnitId);
        if (ClickNextAd)
        {
            ClickNextAd = false;
            Console.WriteLine("[ads] interstitial clicked");
            MoPubManager.RaiseInterstitialClicked(adUnitId);
        }
        Console.WriteLine("[ads] interstitial dismissed");
        MoPubManager.RaiseInterstitialDismissed(adUnitId);
    }

    /// <summary>mediationSettings, the keywords and customerId are ignored; the coordinates are
    /// doubles, so int literals such as 99999 fit.</summary>
    public static void RequestRewardedVideo(string adUnitId, object mediationSettings = null, string keywords = null,
        string userDataKeywords = null, double latitude = 99999, double longitude = 99999, string customerId = null)
    {
        Console.WriteLine("[ads] rewarded video loaded");
        MoPubManager.RaiseRewardedVideoLoaded(adUnitId);
    }

    public static void ShowRewardedVideo(string adUnitId, string customData = null)
    {
        bool unrewarded = CloseNextVideoUnrewarded;
        CloseNextVideoUnrewarded = false;
        RewardedVideosShown++;
        Console.WriteLine("[ads] rewarded video shown");
        MoPubManager.RaiseRewardedVideoShown(adUnitId);
        if (ClickNextAd)
        {
            ClickNextAd = false;
            Console.WriteLine("[ads] rewarded video clicked");
            MoPubManager.RaiseRewardedVideoClicked(adUnitId);
        }
        if (unrewarded)
        {
            Console.WriteLine("[ads] rewarded video closed without reward");
            MoPubManager.RaiseRewardedVideoClosed(adUnitId);
            return;
        }
        RewardsGranted++;
        Console.WriteLine("[ads] rewarded video reward granted");
        MoPubManager.RaiseRewardedVideoReceivedReward(adUnitId, "", 1f);
        Console.WriteLine("[ads] rewarded video closed");
        MoPubManager.RaiseRewardedVideoClosed(adUnitId);
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        BannerShown = true;
        Console.WriteLine("[ads] banner shown at " + position);
        MoPubManager.RaiseAdLoaded(adUnitId, 50f);
    }

    public static void DestroyBanner(string adUnitId)
    {
        BannerShown = false;
        Console.WriteLine("[ads] banner removed");
    }
}

namespace PresageLib
{
    public static class Presage
    {
        public static void Initialize(string apiKey)
        {
            Console.WriteLine("[ads] presage initialized");
        }
    }
}
