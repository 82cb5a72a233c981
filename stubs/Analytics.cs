// Stand-in for the Facebook SDK (Facebook.Unity.FB), the GameAnalytics SDK
// (GameAnalyticsSDK.GameAnalytics) and the Adjust SDK (com.adjust.sdk), not the real SDKs: a plain
// stand-in with the members the game's analytics code calls. Nothing is sent anywhere; each call
// prints one "[analytics] ..." line on stdout and is kept in a public static list for tests.
// Stand-in-only members: FB.LoggedEvents, FB.AppActivations, FB.Reset();
// GameAnalytics.Initialized, GameAnalytics.DesignEvents, GameAnalytics.Reset();
// Adjust.TrackedEvents, Adjust.Reset().

using System;
using System.Collections.Generic;
using System.Globalization;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        /// <summary>Stand-in-only record: every LogAppEvent call (name, valueToSum).</summary>
        public static readonly List<(string Name, float? ValueToSum)> LoggedEvents = new List<(string Name, float? ValueToSum)>();

        /// <summary>Stand-in-only record: ActivateApp calls since the last Reset.</summary>
        public static int AppActivations;

        public static bool IsInitialized { get; private set; }

        /// <summary>Initialises at once and calls onInitComplete.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Console.WriteLine("[analytics] facebook initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            AppActivations++;
            Console.WriteLine("[analytics] facebook app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, valueToSum));
            string line = "[analytics] facebook event " + logEvent;
            if (valueToSum.HasValue)
            {
                line += " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
            }
            Console.WriteLine(line);
        }

        /// <summary>Stand-in-only: back to not initialised, records cleared.</summary>
        public static void Reset()
        {
            IsInitialized = false;
            AppActivations = 0;
            LoggedEvents.Clear();
        }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>Stand-in-only record: true once Initialize has been called.</summary>
        public static bool Initialized;

        /// <summary>Stand-in-only record: every NewDesignEvent call (name, value).</summary>
        public static readonly List<(string Name, float Value)> DesignEvents = new List<(string Name, float Value)>();

        public static void Initialize()
        {
            Initialized = true;
            Console.WriteLine("[analytics] gameanalytics initialized");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            DesignEvents.Add((eventName, eventValue));
            Console.WriteLine("[analytics] design event " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Stand-in-only: back to not initialised, records cleared.</summary>
        public static void Reset()
        {
            Initialized = false;
            DesignEvents.Clear();
        }
    }
}

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public string eventToken { get; private set; }
    }

    public static class Adjust
    {
        /// <summary>Stand-in-only record: the token of every tracked event.</summary>
        public static readonly List<string> TrackedEvents = new List<string>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            string token = adjustEvent != null ? adjustEvent.eventToken : null;
            TrackedEvents.Add(token);
            Console.WriteLine("[analytics] adjust event " + token);
        }

        /// <summary>Stand-in-only: records cleared.</summary>
        public static void Reset()
        {
            TrackedEvents.Clear();
        }
    }
}
