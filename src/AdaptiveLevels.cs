/*
 * Persists adaptive-difficulty counters in PlayerPrefs behind a lazily created singleton. GameOver
 * counts failures from level 10 on. LevelSuccess, at each multiple of 4 from 12 while
 * Values.AdaptiveActiveStatus is on, reads and resets that count to suggest a difficulty change.
 */
using UnityEngine;

public class AdaptiveLevels
{

    private AdaptiveLevels() { }

    static AdaptiveLevels instance = null;
    public static AdaptiveLevels Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdaptiveLevels();
            }
            return instance;
        }
    }

    int GameOverCount
    {
        get
        {
            return PlayerPrefs.GetInt("LevelGameOverCount", 0);
        }

        set
        {
            PlayerPrefs.SetInt("LevelGameOverCount", value);
        }
    }


    int LastAdaptiveLevel
    {
        get
        {
            return PlayerPrefs.GetInt("LastAdaptiveLevel", 0);
        }

        set
        {
            PlayerPrefs.SetInt("LastAdaptiveLevel", value);
        }
    }

    public int CurrentAdaptiveIndex
    {
        get
        {
            return PlayerPrefs.GetInt("CurrentAdaptiveIndex", 0);
        }

        set
        {
            // Stored values are clamped to 0–6, so setting 7 stores 6 and setting -1 stores 0.
            PlayerPrefs.SetInt("CurrentAdaptiveIndex", Mathf.Clamp(value, 0, 6));
        }
    }

    public void GameOver(int level)
    {
        if (level < 10)
            return;
        GameOverCount++;
    }

    public AdaptiveStatus LevelSuccess(int level)
    {
        Debug.Log(level + " level: " + GameOverCount);
        if (!Values.AdaptiveActiveStatus)
        {
            return AdaptiveStatus.None;
        }
        // LastAdaptiveLevel keeps a replayed level from being judged twice and from resetting the
        // failure count again.
        if (LastAdaptiveLevel == level)
        {
            //Same level, we can not change result
            return AdaptiveStatus.None;
        }
        if (level < 10)
            return AdaptiveStatus.None;

        Debug.Log("CHECK FOR ADAPTIVE: " + level);
        if (level % 4 != 0)
            return AdaptiveStatus.None;

        if (level % 4 == 0)
        {
            int failedCount = GameOverCount;
            GameOverCount = 0;
            LastAdaptiveLevel = level;
            // Failures since the last check decide the result: 0 or 1 gives Increase, 2 or 3 gives
            // None, and 4 or more gives Decrease.
            if (failedCount > 1 && failedCount <= 3)
            {
                return AdaptiveStatus.None;
            }
            else if (failedCount <= 1)
            {
                return AdaptiveStatus.Increase;
            }
            else if (failedCount > 3)
            {
                return AdaptiveStatus.Decrease;
            }
        }
        return AdaptiveStatus.None;
    }

}
