/*
 * Drives one shop entry, a character or a road, through its lock states. Init sets the look for a
 * saved state. BuyWithCoin pays through MarketManager and records the purchase. SelectCharacter
 * and SelectRoad apply the item and report to MarketManager, which calls UnSelect on the item
 * being replaced. MarketManager owns the balance and the saved id strings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MarketItem : MonoBehaviour
{
    public int id;
    public LockState lockState;
    public UnlockType unlockType;
    public CharFireTypeEnum charFireTypeEnum;

    public Material roadMaterial;

    public Image characterImage;
    public Image bg;
    public GameObject selectedImage;

    public Text costTxt;
    public Color unlockableCostColor;
    public Color notUnlockableCostColor;
    public Color disAbleColor;
    public GameObject buyLayerBtn;
    public GameObject selectLayerBtn;

    public GameObject charModel;

    public int cost;
    /// <summary>
    /// Set only by Init and read by CloseAll and BuyWithCoin, so Init must run before any purchase.
    /// </summary>
    MarketItemType marketItemType;

    public void Init(LockState _lockState, MarketItemType itemType)
    {
        marketItemType = itemType;
        // CloseAll reads marketItemType, which is why that is assigned first. After this call the
        // item is greyed out, and each branch turns back on what its state needs.
        CloseAll();

        lockState = _lockState;
        if (lockState == LockState.locked)
        {
            // Locked items with any other unlock type stay greyed out with no button.
            if (unlockType == UnlockType.withCoin)
            {
                buyLayerBtn.SetActive(true);
                costTxt.text = cost.ToString();
                if (canBeUnlockedWithCoin())
                {
                    costTxt.color = unlockableCostColor;
                }
                else
                {
                    costTxt.color = notUnlockableCostColor;
                }
            }
        }
        else if (lockState == LockState.unLocked)
        {
            selectLayerBtn.SetActive(true);

            bg.color = Color.white;
            characterImage.color = Color.white;
        }
        else if (lockState == LockState.trying)
        {

        }
        else if (lockState == LockState.active)
        {
            if (itemType == MarketItemType.character)
            {
                SelectCharacter();
            }
            else
            {
                SelectRoad();
            }

        }
    }

    /// <summary>
    /// Resets to the greyed-out look; characterImage ends in disAbleColor because the later
    /// assignment wins. The model is only toggled for characters.
    /// </summary>
    void CloseAll()
    {
        selectedImage.SetActive(false);
        buyLayerBtn.SetActive(false);
        characterImage.color = Color.white;
        selectLayerBtn.SetActive(false);

        if (marketItemType == MarketItemType.character)
            charModel.SetActive(false);

        bg.color = disAbleColor;
        characterImage.color = disAbleColor;
    }


    /// <summary>
    /// A balance equal to the cost is enough.
    /// </summary>
    bool canBeUnlockedWithCoin()
    {
        if (MarketManager.instance.userCoinCount >= cost)
            return true;
        return false;
    }



    /// <summary>
    /// Recolours the cost label for the current balance and reports whether the item is both
    /// affordable and still locked; owned items are recoloured too but return false.
    /// </summary>
    public bool controlBuyableState()
    {
        if (canBeUnlockedWithCoin())
        {
            costTxt.color = unlockableCostColor;
            return lockState == LockState.locked;
        }
        else
        {
            costTxt.color = notUnlockableCostColor;
            return false;
        }
    }

    public void BuyWithCoin()
    {
        if (canBeUnlockedWithCoin())
        {
            // spendCoin recolours every item, this one included while it is still locked, before
            // the state changes below.
            MarketManager.instance.spendCoin(cost);
            CloseAll();
            lockState = LockState.active;
            if (marketItemType == MarketItemType.character)
            {
                // Records ownership as an _id_ token: id 3 turns _0_ into _0__3_. The underscores
                // on both sides stop _3_ from matching inside _13_.
                MarketManager.instance.UnlockedCharacterIDs += "_" + id.ToString() + "_";
                SelectCharacter();
            }
            else
            {
                MarketManager.instance.UnlockedRoadIDs += "_" + id.ToString() + "_";
                SelectRoad();
            }
            MarketManager.instance.updateProgress();
        }
        else
        {

        }
    }

    public void SelectCharacter()
    {
        selectedImage.SetActive(true);
        charModel.SetActive(true);
        MarketManager.instance.ChangeSelectedCharacter(this);

        bg.color = Color.white;
        characterImage.color = Color.white;
        // The enum's numeric value is used as the bullet skin index for both ball pools.
        Values.PLAYER_BULLET_INDEX = (int)charFireTypeEnum;
        BallPool.instance.ChangeSelectedSkin(Values.PLAYER_BULLET_INDEX);
        PBallPool.instance.ChangeSelectedSkin(Values.PLAYER_BULLET_INDEX);
    }

    public void SelectRoad()
    {
        // An item without a road material ignores selection, including a saved active state.
        if (roadMaterial != null)
        {
            selectedImage.SetActive(true);

            bg.color = Color.white;
            characterImage.color = Color.white;
            MarketManager.instance.ChangeSelectedRoad(this);
            ColorManager.instance.changeRoad(roadMaterial);
        }
    }

    /// <summary>
    /// Turns the item back into owned but not selected, with its select button showing again.
    /// </summary>
    public void UnSelect()
    {
        selectedImage.SetActive(false);
        selectLayerBtn.SetActive(true);

        if (marketItemType == MarketItemType.character)
            charModel.SetActive(false);
        lockState = LockState.unLocked;
    }


}
