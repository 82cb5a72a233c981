/*
 * Reports ad events to the Adjust SDK: each static method builds one AdjustEvent from its own
 * fixed token string and sends it at once, covering shows and clicks of interstitials and rewarded
 * videos.
 */
using com.adjust.sdk;
using UnityEngine;

public class Tracker
{
    public static void TrackInterstitialsShown() {
        AdjustEvent adjustEvent = new AdjustEvent("INTERSTITIAL_SHOWN_EVENT_TOKEN");
        Adjust.trackEvent(adjustEvent);
    }
    
    public static void TrackInterstitialsClicked() {
        AdjustEvent adjustEvent = new AdjustEvent("INTERSTITIAL_CLICKED_EVENT_TOKEN");
        Adjust.trackEvent(adjustEvent);
    }
    
    public static void TrackRewardedVideoShown() {
        AdjustEvent adjustEvent = new AdjustEvent("REWARDED_SHOWN_EVENT_TOKEN");
        Adjust.trackEvent(adjustEvent);
    }
    
    public static void TrackRewardedVideoClicked() {
        AdjustEvent adjustEvent = new AdjustEvent("REWARDED_CLICKED_EVENT_TOKEN");
        Adjust.trackEvent(adjustEvent);
    }
}
