/*
 * Keeps one persistent ad controller that starts the MoPub SDK in Start. Once the SDK reports it
 * is ready, it waits 0.1 seconds, grants consent, snapshots the consent state and requests a
 * rewarded video, plus an interstitial and a banner unless Values.NoAds is set. Static
 * availability flags are raised by the load callbacks and cleared by the failure, expiry and
 * consumption callbacks, most of which request the next ad at once. Interstitials are gated by a
 * cooldown measured from _lastInterstitialTime. A rewarded show stores a callback that the reward
 * event runs once, while closing the video without a reward hands control to UiManager.
 */
using System;
using System.Collections;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    // Interstitial cooldown
    public static float interstitialCooldown = 30;
    public static float defaultAdInterval = 30;
    public static float adIntervalChange = 0;


    // Remote Configs.
    public static int remoteInitialNoAd = 1;
    public static bool rewardedCompleted = false;
    /// <summary>
    /// Set true when showRewarded starts a video, and back to false when the video fails to play,
    /// is closed, or cannot be shown because none is loaded.
    /// </summary>
    public static bool rewardedOpened = false;


    //Rewarded video completion event.
    public event Action OnRewardedVideoWatched = () => { };

    public static AdManager instance;

    /// <summary>
    /// Availability is set by the loaded callbacks and cleared by the failure, expiry and
    /// consumption callbacks. The request methods check it so they do not ask for an ad while one
    /// is ready.
    /// </summary>
    private static bool _rewardedAvailable = false;
    private static bool _interstitialAvailable = false;
    /// <summary>
    /// Realtime value the cooldown is measured from; it is set at Init, when an interstitial is
    /// dismissed and when a rewarded video pays out, so an interstitial cannot follow straight
    /// after either.
    /// </summary>
    private static float _lastInterstitialTime;

    /// <summary>
    /// Consent snapshot written by UpdateConsentValues after SDK start and refreshed by
    /// ConsentStatusChanged when the SDK reports a change.
    /// </summary>
    MoPubBase.Consent.Status _currentConsentStatus;
    bool _canCollectPersonalInfo;
    bool _shouldShowConsentDialog;
    bool? _isGdprApplicable = false;

    // Array of Banner ad unit ids
    readonly string[] _bannerAdUnits = new string[1] {

        "YOUR_MOPUB_BANNER_AD_UNIT_ID",

    };

    // Interstitial ad unit ids
    readonly string[] _interstitialAdUnits = new string[1] {

        "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID",

    };

    readonly string[] _rewardedVideoAdUnits = new string[1]
    {

        "YOUR_MOPUB_REWARDED_VIDEO_AD_UNIT_ID"


    };


    /// <summary>
    /// The first instance becomes the static instance and survives scene loads; any later copy
    /// destroys its own GameObject, so it cannot replace the first.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Init()
    {
        // Starting the clock at launch means no interstitial can show during the first
        // interstitialCooldown seconds; realtimeSinceStartup keeps counting while Time.timeScale
        // is zero.
        _lastInterstitialTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// These subscriptions are to static events, which keep each handler alive. OnDisable must
    /// remove exactly this set, or the events would call into a destroyed object.
    /// </summary>
    void OnEnable()
    {
        // Listen to all impression-related events

        MoPubManager.OnSdkInitializedEvent += OnSdkInitializedEvent;
        MoPubManager.OnConsentStatusChangedEvent += OnConsentStatusChangedEvent;
        MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoadedEvent;
        MoPubManager.OnConsentDialogFailedEvent += OnConsentDialogFailedEvent;
        MoPubManager.OnConsentDialogShownEvent += OnConsentDialogShownEvent;

        MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
        MoPubManager.OnAdFailedEvent += OnAdFailedEvent;
        MoPubManager.OnAdClickedEvent += OnAdClickedEvent;
        MoPubManager.OnAdExpandedEvent += OnAdExpandedEvent;
        MoPubManager.OnAdCollapsedEvent += OnAdCollapsedEvent;
        MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
        MoPubManager.OnInterstitialClickedEvent += OnInterstitialClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

        MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplicationEvent;
    }

    void OnDisable()
    {
        // Remove event handlers when object is disabled / destroyed
        MoPubManager.OnSdkInitializedEvent -= OnSdkInitializedEvent;
        MoPubManager.OnConsentStatusChangedEvent -= OnConsentStatusChangedEvent;
        MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoadedEvent;
        MoPubManager.OnConsentDialogFailedEvent -= OnConsentDialogFailedEvent;
        MoPubManager.OnConsentDialogShownEvent -= OnConsentDialogShownEvent;

        MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
        MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;
        MoPubManager.OnAdClickedEvent -= OnAdClickedEvent;
        MoPubManager.OnAdExpandedEvent -= OnAdExpandedEvent;
        MoPubManager.OnAdCollapsedEvent -= OnAdCollapsedEvent;
        MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
        MoPubManager.OnInterstitialClickedEvent -= OnInterstitialClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

        MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnRewardedVideoLeavingApplicationEvent;
    }

    private void Start()
    {
        PresageLib.Presage.Initialize("YOUR_PRESAGE_API_KEY");

        // The interstitial unit serves as the unit for SDK initialization, and the plugin loads
        // for the banner, interstitial and rewarded units follow the init call.
        MoPubBase.SdkConfiguration config = new MoPubBase.SdkConfiguration
        {
            AdUnitId = _interstitialAdUnits[0],
            NetworksToInit = new[]
            {
                MoPubBase.RewardedNetwork.AdColony,
                MoPubBase.RewardedNetwork.Facebook,
                MoPubBase.RewardedNetwork.Unity,
                MoPubBase.RewardedNetwork.AdMob,
                MoPubBase.RewardedNetwork.AppLovin,
                MoPubBase.RewardedNetwork.Chartboost,
                MoPubBase.RewardedNetwork.IronSource,
                MoPubBase.RewardedNetwork.Tapjoy,
                MoPubBase.RewardedNetwork.Vungle
            }, // Enable more Ad Networks as desired
            AdvancedBidders = new[]
            {
                MoPubBase.AdvancedBidder.Facebook
            } // Enable more Advanced Bidders as desired

        };
        // Initialize the SDK
        MoPubAndroid.InitializeSdk(config);
        MoPubAndroid.LoadBannerPluginsForAdUnits(_bannerAdUnits);
        MoPubAndroid.LoadInterstitialPluginsForAdUnits(_interstitialAdUnits);
        MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_rewardedVideoAdUnits);
        // Restores the interval at every start, discarding any growth from adIntervalChange.
        interstitialCooldown = defaultAdInterval;
    }

    private void SdkInitialized()
    {
        // Consent is granted before UpdateConsentValues, so the snapshot is taken after the grant.
        // The rewarded request is made even when Values.NoAds is set, since only interstitials and
        // the banner are suppressed.
        MoPubAndroid.PartnerApi.GrantConsent();
        UpdateConsentValues();
        RequestRewarded();
        if (!Values.NoAds)
        {
            RequestInterstitial();
            RequestBanner();

        }

    }
    void OnSdkInitializedEvent(string adUnitId)
    {
        Debug.Log("OnSdkInitializedEvent: " + adUnitId);
        // Runs SdkInitialized 0.1 seconds later instead of inside the SDK callback; WaitForSeconds
        // uses scaled time, so the wait does not elapse while Time.timeScale is zero.
        StartCoroutine(SDKInitializeDelayed());
    }

    IEnumerator SDKInitializeDelayed()
    {
        yield return new WaitForSeconds(0.1f);
        SdkInitialized();
    }



    void OnConsentStatusChangedEvent(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
    {
        Debug.Log("OnConsetStatusChangedEvent: old=" + oldStatus + " new=" + newStatus + " personalInfoOk=" + canCollectPersonalInfo);
        ConsentStatusChanged(newStatus, canCollectPersonalInfo);
    }

    void OnConsentDialogLoadedEvent()
    {
        Debug.Log("OnConsentDialogLoadedEvent: dialog loaded");
    }

    void OnConsentDialogFailedEvent(string err)
    {
        Debug.Log("OnConsentDialogFailedEvent: " + err);
    }

    void OnConsentDialogShownEvent()
    {
        Debug.Log("OnConsentDialogShownEvent: dialog shown");
    }

    void OnAdLoadedEvent(string adUnitId, float height)
    {
        Debug.Log("OnAdLoadedEvent: " + adUnitId + " height: " + height);
    }

    void OnAdFailedEvent(string adUnitId, string error)
    {
        Debug.Log("OnAdFailedEvent: " + adUnitId);
    }

    void OnAdClickedEvent(string adUnitId)
    {
        Debug.Log("OnAdClickedEvent: " + adUnitId);
    }

    void OnAdExpandedEvent(string adUnitId)
    {
        Debug.Log("OnAdExpandedEvent: " + adUnitId);
    }

    void OnAdCollapsedEvent(string adUnitId)
    {
        Debug.Log("OnAdCollapsedEvent: " + adUnitId);
    }

    void OnInterstitialLoadedEvent(string adUnitId)
    {
        _interstitialAvailable = true;
        Debug.Log("OnInterstitialLoadedEvent: " + adUnitId);
    }

    /// <summary>
    /// A failed load clears the flag and asks again at once; RequestInterstitial waits 10 seconds
    /// only while the device is offline.
    /// </summary>
    void OnInterstitialFailedEvent(string adUnitId, string error)
    {
        _interstitialAvailable = false;
        RequestInterstitial();
    }

    void OnInterstitialShownEvent(string adUnitId)
    {
        Debug.Log("************INTERSTITIAL SUCCESS************");
        Tracker.TrackInterstitialsShown();
    }

    void OnInterstitialClickedEvent(string adUnitId)
    {
        Debug.Log("************ INTERSTITIAL CLICKED**********");
        Tracker.TrackInterstitialsClicked();
    }

    void OnInterstitialDismissedEvent(string adUnitId)
    {
        Debug.Log("************INTERSTITIAL CLOSED************");
        // Restarting the clock on dismissal makes the cooldown run from when the player closed the
        // ad rather than from when it appeared.
        _lastInterstitialTime = Time.realtimeSinceStartup;
        _interstitialAvailable = false;
        RequestInterstitial();

    }

    void OnInterstitialExpiredEvent(string adUnitId)
    {
        Debug.Log("OnInterstitialExpiredEvent: " + adUnitId);
        _interstitialAvailable = false;
        RequestInterstitial();

    }

    void OnRewardedVideoLoadedEvent(string adUnitId)
    {
        _rewardedAvailable = true;
        Debug.Log("*************REWARDED VIDEO READY********** :");

    }

    void OnRewardedVideoFailedEvent(string adUnitId, string error)
    {
        Debug.Log("************ FAILED TO LOAD REWARDED ; REASON " + error + " ***********");
        _rewardedAvailable = false;
        RequestRewarded();
    }

    void OnRewardedVideoExpiredEvent(string adUnitId)
    {
        _rewardedAvailable = false;
        RequestRewarded();
        Debug.Log("OnRewardedVideoExpiredEvent: " + adUnitId);
    }

    void OnRewardedVideoShownEvent(string adUnitId)
    {
        // Marks the rewarded video as used as soon as it shows. In the editor, the reward callback
        // runs here and is cleared, and a new video is requested without waiting for the reward
        // event.
        _rewardedAvailable = false;
        Debug.Log("*************REWARDED VIDEO ENDED**********");
        Tracker.TrackRewardedVideoShown();
        if (Application.isEditor)
        {
            if (OnRewardedVideoWatched != null)
            {
                OnRewardedVideoWatched();
                OnRewardedVideoWatched = null;
            }
            RequestRewarded();
        }
    }

    void OnRewardedVideoClickedEvent(string adUnitId)
    {
        Debug.Log("*************REWARDED VIDEO CLICKED**********");

        Tracker.TrackRewardedVideoClicked();

    }
    void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
    {
        rewardedOpened = false;
        _rewardedAvailable = false;
        RequestRewarded();


    }
    bool isRewardedGet = false;
    void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        // Paying out also restarts the interstitial cooldown. isRewardedGet tells the closed
        // handler that this show earned its reward, so it must be set before the close event
        // arrives; otherwise the close is treated as a skip.
        _lastInterstitialTime = Time.realtimeSinceStartup;
        isRewardedGet = true;
        if (OnRewardedVideoWatched != null)
        {
            OnRewardedVideoWatched();
            OnRewardedVideoWatched = null;
        }
        _rewardedAvailable = false;
        RequestRewarded();
        Debug.Log("*************REWARDED VIDEO REWARDED**********");
    }

    void OnRewardedVideoClosedEvent(string adUnitId)
    {
        rewardedOpened = false;
        _rewardedAvailable = false;
        RequestRewarded();
        // Without a reward, the stored showRewardedForBonus choice picks the fallback: continue
        // past the bonus level, or go straight to the game-over panel with no second chance. The
        // flag is then cleared for the next video.
        if (!isRewardedGet)
        {
            if (showRewardedForBonus)
            {
                UiManager.instance.continueAfterBonusLevelClicked();
            }
            else
            {
                UiManager.instance.showGameOverWithoutSecondChancePanel(); // if we do not watched and close the video, we will load the gameover screen
            }
        }
        isRewardedGet = false;
        Debug.Log("*************REWARDED VIDEO CLOSED**********");

    }

    void OnRewardedVideoLeavingApplicationEvent(string adUnitId)
    {
        Debug.Log("OnRewardedVideoLeavingApplicationEvent: " + adUnitId);
    }

    // Check if rewarded is ready to show  
    public bool isRewardedReady()
    {
        return _rewardedAvailable;
    }

    // show rewarded ad and pass in a reward action in its parameters which would be 
    // invoked upon completion of watching the video
    private bool showRewardedForBonus = false;
    /// <summary>
    /// Records whether this show is for the bonus level, which the closed handler later reads. If
    /// no video is loaded, the action is not stored and nothing is shown, only a new request is
    /// made, so callers should check isRewardedReady first.
    /// </summary>
    public void showRewarded(Action rewardAction, bool showRewardedForBonus)
    {
        this.showRewardedForBonus = showRewardedForBonus;
        if (_rewardedAvailable)
        {
            OnRewardedVideoWatched = rewardAction;
            Debug.Log("************ SHOWING REWARDED*************");
            rewardedOpened = true;

            MoPubAndroid.ShowRewardedVideo(_rewardedVideoAdUnits[0]);
        }
        else
        {
            RequestRewarded();
            rewardedOpened = false;
            Debug.Log("************ REWARDED NOT LOADED*************");
        }
    }

    public void showInterstitial()
    {
        if (Values.NoAds)
        {
            return;
        }
        Debug.Log("showInterstitial called");

        // Gates run in order: NoAds, then cooldown, then availability. For example, if the last
        // interstitial closed at 100 s with a 30 s cooldown, a call at 120 s sees a gap of 20,
        // which is under 30, so it returns.
        if (Time.realtimeSinceStartup - _lastInterstitialTime < interstitialCooldown)
        {
            Debug.Log("... but cooldown is not reached");
            return;
        }


        if (_interstitialAvailable)
        {
            Debug.Log("Do SHOW ADS");
            // The interval grows only when an interstitial is actually shown. When none is loaded,
            // the request goes straight to the SDK, skipping RequestInterstitial's offline check.
            interstitialCooldown += adIntervalChange;
            MoPubAndroid.ShowInterstitialAd(_interstitialAdUnits[0]);
        }
        else
        {
            Debug.Log("*******************INTERSTITIAL NOT READY*******************");
            MoPubAndroid.RequestInterstitialAd(_interstitialAdUnits[0]);
        }
    }

    /// <summary>
    /// Applies the same three gates as showInterstitial without showing, requesting or changing the
    /// cooldown.
    /// </summary>
    public bool canShowInterstitialAd()
    {
        if (Values.NoAds)
        {
            return false;
        }

        if (Time.realtimeSinceStartup - _lastInterstitialTime < interstitialCooldown)
        {
            return false;
        }

        if (_interstitialAvailable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void showRewardedForColor()
    {
    }


    public void RequestInterstitial()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // When offline, Invoke calls this method again by name after 10 seconds, repeating
            // until a connection appears; renaming the method would break the retry because the
            // string would no longer match.
            Invoke("RequestInterstitial", 10f);
        }
        else
        {
            if (!_interstitialAvailable)
            {
                MoPubAndroid.RequestInterstitialAd(_interstitialAdUnits[0]);
            }
        }
    }

    public void RequestRewarded()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Same offline retry and loaded check as RequestInterstitial, for the rewarded unit.
            Invoke("RequestRewarded", 10f);
        }
        else
        {
            if (!_rewardedAvailable)
            {
                MoPubAndroid.RequestRewardedVideo(_rewardedVideoAdUnits[0], null, null, null, 99999, 99999, null);
            }
        }
    }

    public void RequestBanner()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Invoke("RequestBanner", 10f);
        }
        else
        {
            MoPubAndroid.CreateBanner(_bannerAdUnits[0], MoPubBase.AdPosition.BottomCenter);
        }
    }

    // Update permission values
    private void UpdateConsentValues()
    {
        _canCollectPersonalInfo = MoPubAndroid.CanCollectPersonalInfo;
        _currentConsentStatus = MoPubAndroid.CurrentConsentStatus;
        _shouldShowConsentDialog = MoPubAndroid.ShouldShowConsentDialog;
        _isGdprApplicable = MoPubAndroid.IsGdprApplicable;
    }

    public void ConsentStatusChanged(MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
    {
        _canCollectPersonalInfo = canCollectPersonalInfo;
        _currentConsentStatus = newStatus;
        // The dialog flag is reread from the SDK because the event does not carry it.
        _shouldShowConsentDialog = MoPubAndroid.ShouldShowConsentDialog;
    }

    public void NoAdsBuy()
    {
        // Only the banner is removed here; interstitials are already skipped through the
        // Values.NoAds checks, and rewarded videos stay available.
        MoPubAndroid.DestroyBanner(_bannerAdUnits[0]);
    }
}
