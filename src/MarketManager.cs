/*
 * Runs the shop. At start it rebuilds each item's state from saved data, and it keeps one selected
 * character and one selected road. Coins, owned ids and selections live in PlayerPrefs behind the
 * properties at the end, so every read and write goes to stored preferences. Items call back into
 * it for purchases and selections, and each change to the balance rechecks which items are
 * affordable.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MarketManager : MonoBehaviour
{
    //normal fields part
    public List<MarketItem> marketItemsCharacters;
    public MarketItem selectedCharacter;
    public List<MarketItem> marketItemsRoads;
    public MarketItem selectedRoad;

    public Text progressText;
    public Image progressBar;
    public Text goldText;

    public GameObject marketButtonMarker;

    public static MarketManager instance;

    void Awake()
    {
        // Set in Awake so items can use instance when Start runs their Init.
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < marketItemsCharacters.Count; i++)
        {
            // An id is owned when its _id_ token appears in the saved string. Owned items that
            // match the saved selection start active, other owned ones unlocked, and the rest
            // locked.
            if (UnlockedCharacterIDs.Contains("_" + marketItemsCharacters[i].id.ToString() + "_"))
            {
                if (lastSelectedCharacterID == marketItemsCharacters[i].id)
                {
                    // Init with active calls SelectCharacter, which reports back here.
                    // selectedCharacter is still null for the first match, so nothing is
                    // unselected.
                    marketItemsCharacters[i].Init(LockState.active, MarketItemType.character);
                    selectedCharacter = marketItemsCharacters[i];
                }
                else
                {
                    marketItemsCharacters[i].Init(LockState.unLocked, MarketItemType.character);
                }
            }
            else
            {
                marketItemsCharacters[i].Init(LockState.locked, MarketItemType.character);
            }
        }

        for (int i = 0; i < marketItemsRoads.Count; i++)
        {
            if (UnlockedRoadIDs.Contains("_" + marketItemsRoads[i].id.ToString() + "_"))
            {
                if (lastSelectedRoadID == marketItemsRoads[i].id)
                {
                    marketItemsRoads[i].Init(LockState.active, MarketItemType.road);
                    selectedRoad = marketItemsRoads[i];
                }
                else
                {
                    marketItemsRoads[i].Init(LockState.unLocked, MarketItemType.road);
                }
            }
            else
            {
                marketItemsRoads[i].Init(LockState.locked, MarketItemType.road);
            }
        }
        updateProgress();
        updateGoldText();
    }

    void updateGoldText()
    {
        // N0 groups thousands with no decimals; in an English culture, 12345 shows as 12,345.
        goldText.text = (string.Empty + userCoinCount.ToString("N0"));
    }

    public void updateProgress()
    {
        // Each _id_ token holds two underscores, so half the count is the number owned: _0__3_ has
        // four, giving 2.
        int numberOfUnlockedCharacters = System.Text.RegularExpressions.Regex.Matches(UnlockedCharacterIDs, "_").Count / 2;
        int numberOfUnlockedRoads = System.Text.RegularExpressions.Regex.Matches(UnlockedRoadIDs, "_").Count / 2;
        progressText.text = (numberOfUnlockedCharacters + numberOfUnlockedRoads).ToString() + "/" + (marketItemsRoads.Count +marketItemsCharacters.Count).ToString();
        // The 1f factor makes the division floating point; integer division would stay 0 until
        // everything is owned.
        progressBar.fillAmount = 1f * (numberOfUnlockedCharacters + numberOfUnlockedRoads) / (marketItemsRoads.Count + marketItemsCharacters.Count);
    }


    /// <summary>
    /// Unselects the old item only when the saved id changes, so reselecting the current item
    /// leaves it selected. The new id is saved at once.
    /// </summary>
    public void ChangeSelectedCharacter(MarketItem item)
    {
        if (selectedCharacter != null && lastSelectedCharacterID != item.id)
        {
            selectedCharacter.UnSelect();
        }
        selectedCharacter = item;
        lastSelectedCharacterID = item.id;
    }

    /// <summary>
    /// Selects the current character again, which pushes its skin to the ball pools again; a
    /// selected character must exist.
    /// </summary>
    public void reLoadLastSelectedChar()
    {
        selectedCharacter.SelectCharacter();
    }

    public void ChangeSelectedRoad(MarketItem item)
    {
        if (selectedRoad != null && lastSelectedRoadID != item.id)
        {
            selectedRoad.UnSelect();
        }
        selectedRoad = item;
        lastSelectedRoadID = item.id;
    }





    public void earnCoin(int amount)
    {
        userCoinCount += amount;
        updateGoldText();

        // The marker is only switched on here, when some item is affordable and still locked.
        foreach (MarketItem item in marketItemsCharacters)
        {
            if (item.controlBuyableState())
            {
                marketButtonMarker.SetActive(true);
            }
        }

        foreach (MarketItem item in marketItemsRoads)
        {
            if (item.controlBuyableState())
            {
                marketButtonMarker.SetActive(true);
            }
        }
    }

    public void spendCoin(int amount)
    {
        userCoinCount -= amount;
        updateGoldText();

        // Rechecks every item so the cost colours match the lower balance.
        foreach (MarketItem item in marketItemsCharacters)
        {
            item.controlBuyableState();
        }
        foreach (MarketItem item in marketItemsRoads)
        {
            item.controlBuyableState();
        }
    }

    /// <summary>
    /// Uses the saved id as a list index, so the material is right only while each road's id equals
    /// its position in marketItemsRoads.
    /// </summary>
    public Material getLastSelectedRoadMaterial()
    {
        return marketItemsRoads[lastSelectedRoadID].roadMaterial;
    }

    #region DATAS

    public int userCoinCount
    {
        set { PlayerPrefs.SetInt("userCoinCount", value); }
        // Defaults to 10 coins when nothing is saved.
        get { return PlayerPrefs.GetInt("userCoinCount", 10); }
    }

    public string UnlockedCharacterIDs
    {
        set { PlayerPrefs.SetString("UnlockedCharacterIDs", value); }
        // With nothing saved, only item 0 is owned.
        get { return PlayerPrefs.GetString("UnlockedCharacterIDs", "_0_"); }
    }

    public string UnlockedRoadIDs
    {
        set { PlayerPrefs.SetString("UnlockedRoadIDs", value); }
        get { return PlayerPrefs.GetString("UnlockedRoadIDs", "_0_"); }//each road items are seperated by special symbol _
    }

    public int lastSelectedCharacterID
    {
        set { PlayerPrefs.SetInt("lastSelectedCharacterID", value); }
        // Both selections default to id 0, the item owned by default.
        get { return PlayerPrefs.GetInt("lastSelectedCharacterID", 0); }
    }
    public int lastSelectedRoadID
    {
        set { PlayerPrefs.SetInt("lastSelectedRoadID", value); }
        get { return PlayerPrefs.GetInt("lastSelectedRoadID", 0); }
    }

    public void resetCoin()
    {
          // Spends the whole balance, leaving 0 and refreshing every cost label.
          spendCoin(userCoinCount); 
    }
    #endregion
}
