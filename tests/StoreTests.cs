using Example;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void No_ads_purchase_removes_ads_only_when_the_store_pays(bool paid)
    {
        FirebaseController.InterstitialCooldown = 10;
        LaunchToReady();
        if (paid)
        {
            UnityPurchasing.PayNextPurchaseForTest();
        }
        Commands.Click("Purchaser.BuyNoAds");
        Assert.Equal(paid, Values.NoAds);
        Assert.Equal(!paid, MoPubAndroid.BannerShown);
        Assert.Equal(!paid, UiManager.instance.noAdsButton.activeSelf);
        Commands.Wait(6);
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(paid ? 0 : 1, MoPubAndroid.InterstitialsShown);
    }
}
