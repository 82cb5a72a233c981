// Shared set-up for the tests: each test starts from a fresh engine, fresh statics (as a new
// process would have) and its own PlayerPrefs file, and builds the scene with the example's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "ringgame-test-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        ResetStatics();
        Host.Reset();
    }

    /// <summary>Starts the game as the example's start does.</summary>
    protected void Launch()
    {
        Commands.Launch(PrefsPath);
    }

    /// <summary>Starts the game and waits until level 1 has fanned in.</summary>
    protected void LaunchToReady()
    {
        Launch();
        Commands.Wait(5);
    }

    /// <summary>Quits and starts the game again: fresh statics, the same PlayerPrefs file.</summary>
    protected void Relaunch()
    {
        ResetStatics();
        Launch();
    }

    /// <summary>What the stand-ins print while the action runs (sounds, vibration, opened URLs).</summary>
    protected static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public void Dispose()
    {
        Host.Reset();
        File.Delete(PrefsPath);
    }

    static readonly Dictionary<FieldInfo, object> StartingStatics = new Dictionary<FieldInfo, object>();

    /// <summary>
    /// Gives every static field of the game and the SDK stand-ins the value it had before the first
    /// test ran; the stand-ins' recorded lists are cleared by their own Reset, and the engine
    /// stand-in clears itself in Host.Reset.
    /// </summary>
    static void ResetStatics()
    {
        if (StartingStatics.Count == 0)
        {
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                string space = type.Namespace ?? string.Empty;
                if (type.ContainsGenericParameters || space == "TMPro" || space == "DG.Tweening"
                    || (space.StartsWith("UnityEngine") && space != "UnityEngine.Purchasing"))
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        StartingStatics[field] = field.GetValue(null);
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> field in StartingStatics)
        {
            field.Key.SetValue(null, field.Value);
        }
        MoPubAndroid.Reset();
        UnityPurchasing.Reset();
        Facebook.Unity.FB.Reset();
        GameAnalyticsSDK.GameAnalytics.Reset();
        com.adjust.sdk.Adjust.Reset();
    }
}
