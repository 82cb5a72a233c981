/*
 * Buys locked characters and roads from a 10-coin balance and checks the coins, the progress text
 * and bar out of 6, the selection, and the market button marker after earning.
 */
using Xunit;

public class MarketTests : GameTest
{
    static MarketItem Item(string kind, int index)
    {
        MarketManager market = MarketManager.instance;
        // Any kind other than "character" reads the road list.
        return kind == "character" ? market.marketItemsCharacters[index] : market.marketItemsRoads[index];
    }

    [Theory]
    [InlineData("character", 1, true)]
    [InlineData("road", 1, true)]
    [InlineData("character", 2, false)]
    public void Locked_item_is_bought_and_selected_only_when_affordable(string kind, int index, bool affordable)
    {
        LaunchToReady();
        MarketManager market = MarketManager.instance;
        MarketItem item = Item(kind, index);
        item.BuyWithCoin();
        // An affordable buy deducts the item's cost and raises progress from 2/6 to 3/6; a failed
        // one leaves all 10 coins and the bar at about 0.333.
        Assert.Equal(affordable ? 10 - item.cost : 10, market.userCoinCount);
        Assert.Equal(affordable ? "3/6" : "2/6", market.progressText.text);
        Assert.Equal(affordable ? 0.5f : 2f / 6, market.progressBar.fillAmount, 3);
        Assert.Equal(affordable, item.selectedImage.activeSelf);
        Assert.Equal(affordable, (kind == "character" ? market.selectedCharacter : market.selectedRoad) == item);
    }

    [Theory]
    [InlineData("character1 +5", true)]
    [InlineData("road1 +1", false)]
    public void Marker_shows_when_earning_makes_a_locked_item_affordable(string steps, bool marker)
    {
        LaunchToReady();
        foreach (string step in steps.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (step.StartsWith("+"))
            {
                MarketManager.instance.earnCoin(int.Parse(step));
            }
            else
            {
                // A step such as "character1" splits into kind "character" and index 1 from its
                // last digit; a step such as "+5" goes through int.Parse as 5.
                Item(step.Substring(0, step.Length - 1), step[step.Length - 1] - '0').BuyWithCoin();
            }
        }
        Assert.Equal(marker, MarketManager.instance.marketButtonMarker.activeSelf);
    }
}
