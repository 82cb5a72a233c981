/*
 * Starts the Facebook SDK in Awake and GameAnalytics in Start. After a one-second wait, it logs a
 * first-launch event once and a second-launch event tagged with the current level, using counters
 * kept in PlayerPrefs. It also reports level try counts and, when the app is paused, the level
 * reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;
    private bool analyticInitialized;

    void Awake()
    {
        // Each Awake overwrites instance, so it refers to the most recently awakened copy.
        instance = this;
        // We link InitCallBack to our initialization method since in this example
        // We do not execute any code control flow in our game that depends on Facebook.
        // You may link this method to whatever suitable depending on your game.
        if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            Facebook.Unity.FB.ActivateApp();
        }
    }

    void InitCallback()
    {
        // Activation is sent only if Init succeeded; otherwise the failure is just logged.
        if (Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnHideUnity(bool isGameShown)
    {

    }

    IEnumerator Start()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();
        // Set before the wait, so pause events during that second are already reported.
        analyticInitialized = true;
        yield return new WaitForSeconds(1f);
        if (IS_FIRST_TIME_OPENED == 0)
        {
            IS_FIRST_TIME_OPENED = 1;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyEvents:FirstTimeOpened", 1f);

            Facebook.Unity.FB.LogAppEvent("FirstTimeOpened");
        }
        // GAME_OPEN_COUNT rises on every launch, but the event fires only when it is exactly 2.
        // Reading GameManager.instance.LEVEL needs GameManager to exist by then.
        GAME_OPEN_COUNT++;
        if (GAME_OPEN_COUNT == 2)
        {

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyEvents:SecondTimeOpenCurrentLevel_" + GameManager.instance.LEVEL, 1f);
            Facebook.Unity.FB.LogAppEvent("SecondTimeOpenCurrentLevel_" + GameManager.instance.LEVEL, 1, null);
        }


    }

    public void sendLevelTryCount(int completedLevel, int triedCount)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyEvents:LEVELCOMPLETEDTRYCOUNT_" + completedLevel, triedCount);
        Facebook.Unity.FB.LogAppEvent("LevelCompletedTryCount_" + completedLevel, triedCount, null);
    }

    public int IS_FIRST_TIME_OPENED
    {
        get
        {
            return PlayerPrefs.GetInt("IS_FIRST_TIME_OPENED", 0);
        }
        set
        {
            PlayerPrefs.SetInt("IS_FIRST_TIME_OPENED", value);
        }
    }

    public int GAME_OPEN_COUNT
    {
        get
        {
            return PlayerPrefs.GetInt("GAME_OPEN_COUNT", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GAME_OPEN_COUNT", value);
        }
    }


    private void OnApplicationPause(bool pauseStatus)
    {
        if (!analyticInitialized)
        {
            return;
        }

        // Only going to the background, when pauseStatus is true, sends an event.
        if (!pauseStatus)
        {
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyEvents:FIRST_GAME_LEFT_AT_LEVEL_" + GameManager.instance.LEVEL, 1f);
        }



    }




}
