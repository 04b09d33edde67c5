/*
 * Checks redeem codes, promo codes, the sponsored video, store purchases and the web and video
 * promos against a running game. PromoServerFixture starts one local promo server for the whole
 * class, with a fixed set of codes. Its URL is placed in http_proxy, so the game's requests reach
 * it. The tests send commands and then check keys, gems, news flashes and labels.
 * Store.Billing.SetPaid and Engine's recorded URLs and movies stand in for real purchases and
 * playback.
 */
extern alias promo;
using System;
using System.Linq;
using Dragons.Definitions;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// One promo server for the class: HttpWebRequest reads http_proxy once per process, so it is set before any request.
public class PromoServerFixture : IDisposable
{
    readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");
    /// <summary>
    /// The codes argument lists one code per entry, each with its kind after the "=". "--port 0" is
    /// passed, and the address the server actually uses is read from Urls after it starts.
    /// </summary>
    readonly WebApplication server = promo::PromoServer.Program.Build(new[] { "--port", "0", "--codes",
        "R_KEYS=keys:5,R_MORE=keys:2,R_USED=used,R_OFF=disabled,P_KEYS=keys:2,P_DRG=dragon:2,P_UPG=upgrade:101" });

    public PromoServerFixture()
    {
        server.StartAsync().GetAwaiter().GetResult();
        Environment.SetEnvironmentVariable("http_proxy", server.Urls.First());
    }

    public void Dispose()
    {
        // Puts back the previous proxy value before the server is disposed.
        Environment.SetEnvironmentVariable("http_proxy", oldProxy);
        server.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
}

public class ServiceTests : GameTest, IClassFixture<PromoServerFixture>
{
    const string News = "UI Root/NewsFlash/LabelNewsFlash", Redeem = "UI Root/PanelOptions/PanelRedeemCode", Status = "UI Root/PanelOptions/RedeemStatus", Special = "UI Root/PanelShopSpecial/", Purchase = "UI Root/PanelModalPurchase/";

    /// <summary>
    /// The fixture is not kept; the tests depend only on the proxy it sets up.
    /// </summary>
    public ServiceTests(PromoServerFixture server) { }

    [Fact]
    public void RedeemCodeAddsKeysOnceAndNamesEachRefusal()
    {
        Start();
        Run("click UI Root/PanelOptions/ButtonRedeemCode");
        // Each refused code sets its own status text and adds no keys.
        foreach (string[] refused in new[] { new[] { "NOPE", "Code Not Found" }, new[] { "R_USED", "Code already Used" }, new[] { "R_OFF", "Code is Disabled" } })
        {
            Run("type " + Redeem + "/Input " + refused[0], "click " + Redeem + "/Submit");
            Assert.Equal(refused[1], Text(Status));
        }
        Assert.Equal(0f, DataManager.player.TotalKeys);

        Run("type " + Redeem + "/Input R_KEYS", "click " + Redeem + "/Submit", "wait 1");
        Assert.Equal("Success!", Text(Status));
        Assert.False(Shown(Redeem));
        // The redeem panel closes on success, and reopening it clears the status.
        Assert.Equal("Added 5Keys!", Text(News));
        Run("click UI Root/PanelOptions/ButtonRedeemCode");
        Assert.Equal("", Text(Status));
        // R_KEYS is sent again straight to PromoManager. The total of 7 is 5 + 2, so the used code
        // adds nothing.
        Run("type " + Redeem + "/Input R_MORE", "click " + Redeem + "/Submit", "send PromoManager CheckCode R_KEYS", "wait 1");
        Assert.Equal("Success!", Text(Status));
        Assert.Equal(7f, DataManager.player.TotalKeys);
    }

    [Fact]
    public void CheckCodeConsumesCodeAndGivesKeysUpgradeOrDragon()
    {
        Start();
        // P_UPG grants upgrade 101 (1 GPS). P_KEYS is sent twice but gives 2 keys only once.
        Run("send PromoManager CheckCode P_UPG", "wait 1", "send PromoManager CheckCode P_KEYS", "wait 1", "send PromoManager CheckCode P_KEYS", "wait 1");
        Assert.Equal("1 Per Second", Text("UI Root/HUD/SmallGemLabel"));
        Assert.Equal(2f, DataManager.player.TotalKeys);

        // P_DRG unlocks dragon 2 and switches to it without spending keys.
        Run("send PromoManager CheckCode P_DRG", "wait 1");
        Assert.Equal("Ember", Text("UI Root/PanelShopUpgrade/Title"));
        Assert.Equal("You are now the proud owner of, Ember, the Fire dragon!", Text(News));
        Assert.Equal(2f, DataManager.player.TotalKeys);
    }

    [Fact]
    public void SponsoredVideoNamesRewardThenAddsGems()
    {
        Start();
        Run("click UI Root/MenuButtons/ButtonBuySpecial");
        Assert.Equal("Earn 600 Green Gems by watching a sponsored video!", Text(Special + "ButtonWatchVideo/Description"));
        Run("click " + Special + "ButtonWatchVideo", "wait 1");
        Assert.Equal("600", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Equal("Added 600 Gems!", Text(News));
    }

    [Fact]
    public void StoreGrantsNothingUnpaidAndWhatTheTestPaidFor()
    {
        Start();
        // Without SetPaid the key-pack purchase fails. Restoring then grants no keys, no founder
        // status and no extra dragon.
        Run("click UI Root/MenuButtons/ButtonBuySpecial", "click " + Special + "ButtonTradeKeys", "click " + Purchase + "ButtonKEY_PACK", "wait 1");
        Assert.Equal("Your purchase did not complete.", Text(News));
        Run("click " + Purchase + "ButtonRESTORE");
        Assert.Equal(0f, DataManager.player.TotalKeys);
        Assert.False(DataManager.Options.isFounder);
        Assert.Single(DataManager.player.DragonsOwned);

        // Marking the product as paid lets the next click grant 10 keys and turn off ads.
        Store.Billing.SetPaid(StoreProducts.Map[ProductType.KEY_PACK]);
        Run("click " + Purchase + "ButtonKEY_PACK");
        Assert.Equal(10f, DataManager.player.TotalKeys);
        Assert.False(DataManager.Options.ShowAds);

        Store.Billing.SetPaid(StoreProducts.Map[ProductType.FOUNDER_PACK]);
        Run("click " + Purchase + "ButtonFOUNDER_PACK", "wait 1");
        // The founder pack adds dragon 13 and sets the founder flag.
        Assert.Equal("You unlocked Krumblor, The Cookie Dragon!", Text(News));
        Assert.Contains(DataManager.player.DragonsOwned, d => d.ID == 13);
        Assert.True(DataManager.Options.isFounder);
    }

    [Fact]
    public void WebPromoOpensLinkAndAddsKeysOnce()
    {
        Start();
        Run("click UI Root/MenuButtons/ButtonBuySpecial", "click " + Special + "ButtonWebPromo");
        // The first click opens the page once and marks the button Done. After the second click 5
        // keys are held, so the reward is given once.
        Assert.Equal(new[] { "https://www.example.com/dragons" }, Engine.OpenedUrls);
        Assert.Equal("Visit our web site (Done!)", Text(Special + "ButtonWebPromo/Label"));
        Run("click " + Special + "ButtonWebPromo");
        Assert.Equal(5f, DataManager.player.TotalKeys);
    }

    [Fact]
    public void YoutubePromoPlaysVideoAndAndroidReturnAddsKeysOnce()
    {
        Start();
        Run("click UI Root/MenuButtons/ButtonBuySpecial", "click " + Special + "ButtonYoutubePromo", "wait 1");
        Assert.Equal("https://www.youtube.com/embed/dragons01?autoplay=1&vq=hd720", Engine.PlayedMovies.Last());
        // The pause and resume stand for coming back from the video. That return opens the store
        // page, adds 3 keys, hides the loader and saves the keys.
        Run("pause", "resume", "wait 1");
        Assert.Equal(new[] { "https://play.example/store/apps/details?id=com.example.dragons" }, Engine.OpenedUrls);
        Assert.Equal("Added 3 Keys!", Text(News));
        Assert.Equal("Watch our trailer (Done!)", Text(Special + "ButtonYoutubePromo/Label"));
        Assert.False(Shown("UI Root/PanelModalLoader"));
        Assert.Equal(3.0, Rows("select TotalKeys from CorePlayerDefinition")[0][0]);

        Run("click " + Special + "ButtonYoutubePromo", "wait 1", "pause", "resume", "wait 1");
        // The count of 3 is the intro played at Start plus the two trailer plays. The second
        // return adds no keys.
        Assert.Equal(3, Engine.PlayedMovies.Count);
        Assert.Equal(3f, DataManager.player.TotalKeys);
    }
}
