/*
 * RateUsManager keeps a per-launch counter and the player's rating answer in PlayerPrefs.
 * showRateUs opens the popup, and rateUsClicked hides it and records the choice.
 */
using UnityEngine;

/// <summary>
/// Shows a rating popup at most once per session, on the first showRateUs call, unless the
/// player has already answered.
/// </summary>
public class RateUsManager : MonoBehaviour {
    public GameObject androidPopUp;
    private string androidUrl = string.Empty;
    private int GAME_OPEN_COUNT;
    private int showRequestCount;
    public bool isInShow;
    public static RateUsManager instance;

    // Use this for initialization
    private void Awake()
    {
        instance = this;
        // Store page address built from the running app's identifier.
        androidUrl = "https://play.google.com/store/apps/details?id=" + Application.identifier;
    }

    private void Start()
    {
        showRequestCount = 0;
        GAME_OPEN_COUNT = PlayerPrefs.GetInt("RATE_US_GAME_OPEN_COUNT", 0);
        GAME_OPEN_COUNT++;
        PlayerPrefs.SetInt("RATE_US_GAME_OPEN_COUNT", GAME_OPEN_COUNT);
    }

    public void showRateUs()
    {
        showRequestCount++;
        // Later requests in the same session are ignored, even if the first one found an answer
        // already stored.
        if (showRequestCount == 1)
        {
            if (PlayerPrefs.GetInt("HAS_RATED", 0) == 0)
            {
                isInShow = true;
                androidPopUp.SetActive(true);
            }
        }
    }

    public void rateUsClicked(int result)
    {
        androidPopUp.SetActive(false);
        isInShow = false;
        // -1 stores a refusal so the popup never shows again, 0 just closes it so the next session
        // can ask again, and 1 stores a rating and opens the store page.
        switch (result) {
            case -1:
                PlayerPrefs.SetInt("HAS_RATED", -1);
                break;
            case 0:
                break;
            case 1:
                PlayerPrefs.SetInt("HAS_RATED", 1);
                if (!string.IsNullOrEmpty(androidUrl))
                {
                    Application.OpenURL(androidUrl);
                }
                break;
            default:
                break;
        }
    }
}
