// The economy: the coin shop and its purchases, sales and the special offer, free coins, fuel and adverts.
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using NordaVel;
using NordaVel.Adverts;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EconomyTests : GameTest
{
    const string Free = "Menu/Footer/ShopButtons/FreeCoins/";
    const string Fuel = "Menu/FuelPopup/";

    /// <summary>
    /// ApprovePurchases is set on the type and outlives the test, so it goes back to false before
    /// the base teardown.
    /// </summary>
    public override void Dispose()
    {
        UnityPurchasing.ApprovePurchases = false;
        base.Dispose();
    }

    static void OpenShop()
    {
        Start.Click("Menu/Content/MainMenu/Shop");
        Start.Until("Menu/Content/Shop/Products");
    }

    /// <summary>
    /// Collects every purchase tile under the product list, sale tiles included, since they are
    /// picked out with is SalePurchaseTileBehaviour.
    /// </summary>
    static PurchaseTileBehaviour[] Tiles() => TextScreen.Find("Menu/Content/Shop/Products").GetComponentsInChildren<PurchaseTileBehaviour>();

    static string Tile(PurchaseTileBehaviour tile, string text) => tile.transform.Find(text).GetComponent<Text>().text;

    /// <summary>
    /// Single throws unless exactly one tile shows the coin text, which uses a non-breaking space
    /// (U+00A0) as its thousands separator.
    /// </summary>
    static void Buy(string coins) => Tiles().Single(t => Tile(t, "Coins") == coins).GetComponent<Button>().onClick.Invoke();

    static uint ServerCoins(GameServer.GameState state)
    {
        lock (state.Lock) return state.Players[0].Coins;
    }

    /// <summary>
    /// Gives the client's balance as held by the menu's PlayerBehaviour, which is compared below
    /// with the server's balance.
    /// </summary>
    static uint Coins => TextScreen.Find("MenuServices").GetComponent<PlayerBehaviour>().currency;

    static string Message => Start.Text("Menu/PurchaseMessage/Message");

    [Fact]
    public void TheShopSellsAtTheStorePricesAndAnApprovedPackIsPaidOnceRemovesAdvertsAndEndsItsSale()
    {
        var state = StartServer();
        Start.ToMainMenu();
        OpenShop();
        // Non-breaking spaces become plain ones, and Trim drops the space left by an empty corner
        // label, so the first tile reads "2 000 $1.99".
        Assert.Equal(new[] { "2 000 $1.99", "6 000 $4.99", "15 000 $9.99 hot", "45 000 $24.99", "100 000 $49.99" },
            Tiles().Select(t => (Tile(t, "Coins") + " " + Tile(t, "Price") + " " + Tile(t, "Corner/Text")).Replace('\u00A0', ' ').Trim()));
        // With purchases not approved, the store declines and nothing is bought.
        Buy("6\u00A0000");
        Assert.Equal("Your payment was declined by Google Store.", Message);
        Start.Click("Menu/PurchaseMessage/Ok");

        UnityPurchasing.ApprovePurchases = true;
        var purchasing = Purchasing.GetInstance();
        PurchaseEventArgs delivered = null;
        var game = purchasing.Purchased;
        // The wrapper still calls the game's handler; the assignment inside the call keeps the
        // delivered arguments for the replays below.
        purchasing.Purchased = args => game(delivered = args);
        uint coins = Coins, server = ServerCoins(state);
        Buy("6\u00A0000");
        Start.Until("Menu/PurchaseMessage");
        Assert.False(Start.Shown("Menu/Purchasing"));
        Assert.Equal("Thank you! 6\u00A0000 coins were added.", Message);
        // One approved pack adds 6000 on both sides, is saved in the profile and turns adverts off
        // both locally and on the server.
        Assert.Equal((coins + 6000, server + 6000), (Coins, ServerCoins(state)));
        var saved = GameSettings.settings.load<Profile>(new Profile(""));
        Assert.Equal((coins + 6000, false), (saved.Currency, saved.ShowAdverts));
        lock (state.Lock) Assert.False(state.Players[0].ShowAdverts);
        Assert.Contains("Purchasing: confirmed coins6000 " + delivered.purchasedProduct.transactionID, Debug.Lines);

        // The store delivers the same receipt again: already paid (200), nothing added; redeemed by another account: refused (422).
        Start.Click("Menu/PurchaseMessage/Ok");
        purchasing.ProcessPurchase(delivered);
        Start.Until("Menu/PurchaseMessage");
        Assert.Equal(("Thank you! 6\u00A0000 coins were added.", coins + 6000, server + 6000), (Message, Coins, ServerCoins(state)));
        Start.Click("Menu/PurchaseMessage/Ok");
        lock (state.Lock) state.Transactions[delivered.purchasedProduct.transactionID] = 99;
        purchasing.ProcessPurchase(delivered);
        Start.Until("Menu/PurchaseMessage");
        Assert.Equal(("This purchase could not be verified.", coins + 6000, server + 6000), (Message, Coins, ServerCoins(state)));

        // A running sale puts its pack on a sale tile; buying the "_sale" product ends the sale.
        Sales.GetInstance().GenerateSale(15000);
        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
        OpenShop();
        var tile = Tiles().Single(t => t is SalePurchaseTileBehaviour);
        Assert.Equal(("15\u00A0000", "$7.99", "$9.99", "sale"), (Tile(tile, "Coins"), Tile(tile, "Price"), Tile(tile, "OriginalPrice"), Tile(tile, "Corner/Text")));
        // The countdown starts at 24:00:00; the pattern also allows up to ten minutes of elapsed
        // time, from 23:50:00 to 23:59:59.
        Assert.Matches("^(24:00:00|23:5[0-9]:[0-5][0-9])$", Tile(tile, "Timeout"));
        tile.GetComponent<Button>().onClick.Invoke();
        Start.Until(() => !Tiles().Any(t => t is SalePurchaseTileBehaviour));
        // 21000 is the earlier 6000 pack plus this 15000 sale pack; buying it leaves the active
        // sale empty.
        Assert.Equal(coins + 21000, Coins);
        Assert.True(Sales.GetInstance().GetActiveSale().IsEmpty());
        Assert.Contains("Analytics: sale RandomSale Bought 15000", Debug.Lines);
    }

    /// <summary>
    /// Wall-clock Unix seconds, the time base of the saved sale timestamps below.
    /// </summary>
    static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// <summary>
    /// Writes the sales file into the device-1 folder of the data path, for the next start to read.
    /// </summary>
    void SaveSales(SaleOffer sales)
    {
        Directory.CreateDirectory(Path.Combine(dataPath, "device-1"));
        File.WriteAllText(Path.Combine(dataPath, "device-1", "sales.dat"), JsonUtility.ToJson(sales));
    }

    /// <summary>
    /// Escape on the main menu and Yes to the confirm quit the game; callers then read the saved
    /// sales or restart.
    /// </summary>
    static void Quit()
    {
        Start.Until("Menu/Content/MainMenu");
        TextScreen.Execute("key Escape");
        Start.Click("Menu/Popups/Confirm/Yes");
    }

    [Fact]
    public void AShortfallBecomesACustomSaleShownWithALiveCountdownUntilItEndsAndTheSalesAreSaved()
    {
        // The server gets 300 starting coins and one-hour sales that may follow a shortfall after
        // 60 seconds.
        var state = StartServer();
        (state.StartCoins, state.SalesNextTierChance, state.SalesAfter, state.SalesDuration) = (300, 0f, 60, 3600);
        // Sales starts counting at the first start; one in the same second ignores shortfalls, so it was a minute ago.
        SaveSales(SaleOffer.Create(0, 0, 0, 0, Now - 60, SaleType.Random));
        Start.ToMainMenu();
        Start.Click("Menu/Content/MainMenu/Race");
        Start.Until("Menu/Content/Race/Tiles/Tile(Clone)");
        Start.Click("Menu/Content/Race/Tiles/Tile(Clone)");
        Start.Until("Menu/Content/Tracks/Tiles/LockedTile(Clone)");
        Start.Click("Menu/Content/Tracks/Tiles/LockedTile(Clone)");
        // Confirming the locked track with too few coins leads to the shop, and after the quit the
        // saved shortfall is 500.
        Start.Click("Menu/Popups/Confirm/Yes");
        Start.Until("Menu/Content/Shop/Products");
        Start.Click("Menu/Footer/Back");
        Quit();
        var sales = GameSettings.settings.loadFromJson<SaleOffer>(SaleOffer.CreateEmpty());
        Assert.Equal(500u, sales.funds.amount);

        // A minute later (the server's sales_after) the next start offers the pack that covers the shortfall.
        sales.funds.timestamp -= 61;
        GameSettings.settings.saveAsJson(sales);
        Start.Restart(dataPath);
        Start.DeviceAccount();
        Start.Until("Menu/SalePopup");
        // The 20% follows from the prices: 1.00 off 4.99 is about 20.04%.
        Assert.Equal(("6\u00A0000 pack", "$3.99", "$4.99", "20%"), (Start.Text("Menu/SalePopup/Title"), Start.Text("Menu/SalePopup/SalePrice"),
            Start.Text("Menu/SalePopup/OriginalPrice"), Start.Text("Menu/SalePopup/Percentage")));
        FrameLoop.Run(0.1f);
        // The text is parsed as minutes and seconds: one hour minus a fraction shows as 59:59 and
        // must fall between 3590 and 3599 seconds.
        var shown = TimeSpan.ParseExact(Start.Text("Menu/SalePopup/Timeout"), @"m\:ss", null);
        Assert.InRange(shown.TotalSeconds, 3590, 3599);
        FrameLoop.Run(2);
        // Two more seconds of frames lower the shown time by exactly two seconds, so the popup
        // counts down as the frames run.
        Assert.Equal((shown - TimeSpan.FromSeconds(2)).ToString(@"m\:ss"), Start.Text("Menu/SalePopup/Timeout"));
        Assert.Contains("Analytics: sale CustomSale Generated 6000", Debug.Lines);

        // The hour passes: the sale ends and its popup closes.
        var sale = Sales.GetInstance().GetActiveSale();
        Sales.GetInstance().SetSale(sale.amount, sale.duration, sale.timestamp - sale.duration, sale.type);
        Start.Until(() => !Start.Shown("Menu/SalePopup"), 1);
        Start.Do("quit");
        sales = GameSettings.settings.loadFromJson<SaleOffer>(SaleOffer.CreateEmpty());
        // Quitting saves the cleared shortfall and the ended custom sale of 6000 coins for 3600
        // seconds.
        Assert.Equal((0u, 6000u, 3600u, SaleType.Custom), (sales.funds.amount, sales.sale.amount, sales.sale.duration, sales.sale.type));
    }

    [Fact]
    public void AVideoEarnsTheServersFreeCoinsThenACountdownRunsAndAClaimTheServerFindsTooEarlyAddsNothing()
    {
        var state = StartServer();
        // With a 60-second cooldown, the timer reads 0:59 one second after a claim.
        state.FreeCoinsCooldown = 60;
        Start.ToMainMenu();
        OpenShop();
        Assert.Equal(("Watch a video for free coins", "+100"), (Start.Text(Free + "Claim/Label"), Start.Text(Free + "Claim/Amount")));
        uint coins = Coins, server = ServerCoins(state);
        int videos = RewardBasedVideoAd.ShownCount;
        Start.Click(Free + "Claim");
        Start.Until(Free + "Timer");
        FrameLoop.Run(1);
        // One claim plays one video, adds 100 coins on both sides and leaves the timer one second
        // into its minute.
        Assert.Equal(("0:59", coins + 100, server + 100, videos + 1), (Start.Text(Free + "Timer/Time"), Coins, ServerCoins(state), RewardBasedVideoAd.ShownCount));
        Assert.Equal(coins + 100, GameSettings.settings.load<Profile>(new Profile("")).Currency);

        // The countdown ends on the game's clock while the server's clock stands still: 422, no coins.
        Start.Until(Free + "Claim", 60);
        Start.Click(Free + "Claim");
        FrameLoop.Run(1);
        Assert.Equal((coins + 100, server + 100, true), (Coins, ServerCoins(state), Start.Shown(Free + "Claim")));
        // Moving the server's clock forward by the cooldown lets the same claim succeed and add
        // another 100.
        state.Clock.Advance(60);
        Start.Click(Free + "Claim");
        Start.Until(Free + "Timer");
        Assert.Equal((coins + 200, server + 200), (Coins, ServerCoins(state)));
    }

    [Fact]
    public void FuelIsSetUpAtStartTheCanisterPoursOnItsTimerAVideoRefuelsAboveTheShopsClaimAndAFullTankIsRefused()
    {
        var state = StartServer();
        state.FreeFuelCooldown = 60;
        Start.ToMainMenu();
        Assert.False(Start.Find<Button>("Menu/Header/FuelButton").interactable);
        // The fuel button starts disabled; after earnings and a race on the server and a restart,
        // the game sets up the tank, and the server then holds 5 fuel.
        lock (state.Lock) (state.Players[0].Earned[0], state.Players[0].Races) = (2, 1);
        Start.Restart(dataPath);
        Start.DeviceAccount();
        lock (state.Lock) Assert.Equal((true, 5), (state.Players[0].FuelInit, state.Players[0].Fuel));
        Assert.True(FuelState.GetInstance().IsInitialized());

        // The first look at the popup ends its tutorial and puts the free canister 10 s away.
        Start.Click("Menu/Header/FuelButton");
        Assert.Equal("5", Start.Text(Fuel + "Barrel"));
        Assert.True(GameSettings.settings.Profile.Tutorial.FuelPopup());
        // The timer appears within 0.1 s and the canister within 10.5 s, which is the ten seconds
        // plus a margin.
        Start.Until(Fuel + "FreeFuel/Timer/Time", 0.1f);
        Start.Until(Fuel + "FreeFuel/Pour", 10.5f);
        Start.Click(Fuel + "FreeFuel/Pour");
        Start.Until(Fuel + "FreeFuel/Timer");
        FrameLoop.Run(1);
        // Pouring adds 2 to the 5 in the barrel, giving 7 on screen, in the state and on the
        // server, and starts the 60 s timer.
        Assert.Equal(("7", "0:59", 7), (Start.Text(Fuel + "Barrel"), Start.Text(Fuel + "FreeFuel/Timer/Time"), (int)FuelState.GetInstance().GetAmount()));
        lock (state.Lock) Assert.Equal((7, "{\"amount\":2,\"source\":3}"), (state.Players[0].Fuel, state.Calls.Last(c => c.Endpoint == "Fuel").Body));

        // In the shop the claim button listens for videos; the open popup's video button is above it and gets this one.
        Start.Click(Fuel + "Close");
        OpenShop();
        Start.Click("Menu/Header/FuelButton");
        uint coins = ServerCoins(state);
        Start.Click(Fuel + "Video");
        // The video adds 1, giving 8, and costs the server no coins; the shop's claim still works
        // afterwards and adds 100.
        Start.Until(() => FuelState.GetInstance().GetAmount() == 8);
        lock (state.Lock) Assert.Equal((8, "{\"amount\":1,\"source\":2}"), (state.Players[0].Fuel, state.Calls.Last(c => c.Endpoint == "Fuel").Body));
        Assert.Equal(coins, ServerCoins(state));
        Start.Click(Fuel + "Close");
        Start.Click(Free + "Claim");
        Start.Until(Free + "Timer");
        Assert.Equal(coins + 100, ServerCoins(state));

        // Fuel won elsewhere filled the tank on the server: the video's refuel is refused (422) and nothing is added.
        lock (state.Lock) state.Players[0].Fuel = 10;
        Start.Click("Menu/Header/FuelButton");
        Start.Click(Fuel + "Video");
        // Waits for the third Fuel request (pour, first video, this one) before checking that the
        // amount stays 8 and no refueling shows.
        Start.Until(() => { lock (state.Lock) return state.Calls.Count(c => c.Endpoint == "Fuel") == 3; });
        FrameLoop.Step();
        Assert.Equal((8, false), (FuelState.GetInstance().GetAmount(), Start.Shown(Fuel + "Refueling")));
    }

    [Fact]
    public void AnInterstitialPlaysBeforeATrackLoadsAndNoneOnceAPackRemovedTheAdverts()
    {
        var state = StartServer();
        Start.ToMainMenu();
        var adverts = Singleton<AdManager>.GetInstance();
        // Marking the first lap done and starting the wait lets interstitials be shown before the
        // race list and the track.
        GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        adverts.StartWaiting();
        FrameLoop.Run(31);
        int shown = InterstitialAd.ShownCount;
        Start.Click("Menu/Content/MainMenu/Race");
        Start.Until("Menu/Content/Race/Tiles/Tile(Clone)");
        // Opening the race list shows one advert, and starting the track shows a second.
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        Start.Click("Menu/Content/Race/Tiles/Tile(Clone)");
        Start.Until("Menu/Content/Tracks/Tiles/TrackTile(Clone)");
        Start.Click("Menu/Content/Tracks/Tiles/TrackTile(Clone)");
        Start.Until("Menu/Content/Track/Start");
        FrameLoop.Run(31);
        Start.Click("Menu/Content/Track/Start");
        Assert.Equal(shown + 2, InterstitialAd.ShownCount);
        Start.Until(() => SceneManager.GetActiveScene().name == "track-1");

        // Back in the menu after a bought pack, waiting and then leaving the shop shows no further
        // advert.
        SceneManager.LoadScene("mainMenu");
        Start.Until("Menu/Content/MainMenu");
        OpenShop();
        UnityPurchasing.ApprovePurchases = true;
        Buy("6\u00A0000");
        Start.Until("Menu/PurchaseMessage");
        adverts.StartWaiting();
        FrameLoop.Run(31);
        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
        Assert.Equal(shown + 2, InterstitialAd.ShownCount);

        // The server keeps the choice: after a restart the player waits for no interstitial at all.
        Start.Restart(dataPath);
        Start.DeviceAccount();
        Assert.False(GameSettings.settings.Profile.ShowAdverts);
        GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        Singleton<AdManager>.GetInstance().StartWaiting();
        FrameLoop.Run(31);
        OpenShop();
        Assert.Equal(shown + 2, InterstitialAd.ShownCount);
    }

    [Fact]
    public void ARandomSaleWaitsForTheServersCooldownAfterTheLastSaleAndOffersAnotherPack()
    {
        var state = StartServer();
        (state.SalesDuration, state.SalesRandomCooldown) = (3600, 7200);
        Start.ToMainMenu();
        // The last sale ended endedAgo seconds ago (timestamp Now - 3600 - endedAgo plus its 3600
        // duration); 7100 is under the 7200 cooldown, so no popup appears, while 7300 is over it.
        foreach (var (endedAgo, offered) in new[] { (7100ul, false), (7300ul, true) })
        {
            Quit();
            SaveSales(SaleOffer.Create(0, 0, 6000, 3600, Now - 3600 - endedAgo, SaleType.Random));
            Start.Restart(dataPath);
            Start.DeviceAccount();
            FrameLoop.Run(1);
            Assert.Equal(offered, Start.Shown("Menu/SalePopup"));
        }
        var sale = Sales.GetInstance().GetActiveSale();
        // The new offer must be a pack other than the previous 6000 one.
        Assert.Contains(sale.amount, new[] { 15000u, 45000u, 100000u });
        Assert.Equal(string.Format(new NumberFormat().info, "{0:#,0} pack", sale.amount), Start.Text("Menu/SalePopup/Title"));
        Assert.Contains("Analytics: sale RandomSale Generated " + sale.amount, Debug.Lines);
    }

    [Fact]
    public void TheSpecialOfferFollowsARaceOncePerDayWithAnotherPackEachTime()
    {
        StartServer();
        Start.ToMainMenu();
        var shown = new System.Collections.Generic.List<string>();
        // A last opening two days ago brings the special offer, one 23 hours ago does not, and two
        // days ago brings it again.
        foreach (var (lastOpened, offered) in new[] { (DateTime.UtcNow.AddDays(-2), true), (DateTime.UtcNow.AddHours(-23), false), (DateTime.UtcNow.AddDays(-2), true) })
        {
            Assert.False(Start.Shown("Menu/SpecialOffer"));
            SceneManager.LoadScene("track-1");
            // Waits until the race sets the session's special-offer flag; showing the offer clears
            // the flag again.
            Start.Until(() => Session.GetInstance().GetSpecialOfferGameTime());
            new PlayerPreferences().SetString("SpecialOfferLastOpened", lastOpened.ToString());
            SceneManager.LoadScene("mainMenu");
            Start.Until("Menu/Content/MainMenu");
            FrameLoop.Step();
            Assert.Equal(offered, Start.Shown("Menu/SpecialOffer"));
            if (!offered) continue;
            var offer = new PlayerPreferences().GetString("SpecialOfferLastOffer", "");
            // Drops the first five and last five characters of the stored offer and expects one of
            // the three coin amounts below to remain.
            var coins = offer.Substring(5, offer.Length - 10);
            var prices = new[] { ("6000", "$3.99", "$4.99"), ("15000", "$7.99", "$9.99"), ("45000", "$17.99", "$24.99") }.Single(p => p.Item1 == coins);
            Assert.Equal((string.Format(new NumberFormat().info, "{0:#,0} pack", int.Parse(coins)), prices.Item2, prices.Item3),
                (Start.Text("Menu/SpecialOffer/Title"), Start.Text("Menu/SpecialOffer/SalePrice"), Start.Text("Menu/SpecialOffer/OriginalPrice")));
            Assert.False(Session.GetInstance().GetSpecialOfferGameTime());
            shown.Add(offer);
            Start.Click("Menu/SpecialOffer/Close");
        }
        // shown holds only the first and third rounds, since the second round offers nothing.
        Assert.NotEqual(shown[0], shown[1]);
    }

    [Fact]
    public void APurchaseTheServerCannotSaveOffersToQuitAndIsLogged()
    {
        StartServer();
        Start.ToMainMenu();
        OpenShop();
        // With the server gone, the approved purchase cannot be saved: the game offers to quit,
        // logs the failure and confirms nothing to the store.
        server.Dispose();
        server = null;
        UnityPurchasing.ApprovePurchases = true;
        Buy("2\u00A0000");
        Start.Until("Menu/Popups/Confirm");
        Assert.Equal("Your purchase could not be saved. Quit the game and try again later?", Start.Text("Menu/Popups/Confirm/Question"));
        Assert.Contains("Analytics: exception Failed to persist purchase on a server -1 fatal=False", Debug.Lines);
        Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Purchasing: confirmed"));
        Start.Click("Menu/Popups/Confirm/Yes");
        Assert.Equal(1, Application.QuitCount);
    }

    [Fact]
    public void TheFreeCoinsClaimSendsTheLocalTimeInTheServersFormatWhateverTheDevicesCulture()
    {
        var state = StartServer();
        Start.ToMainMenu();
        OpenShop();
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // Thai culture formats dates with the Thai Buddhist calendar by default, whose years run
        // 543 ahead, so a culture-dependent format would send the wrong year.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
        try
        {
            Start.Click(Free + "Claim");
            Start.Until(Free + "Timer");
        }
        finally
        {
            // The culture is restored in finally so that a failed wait cannot leave it changed for
            // later tests.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
        string body;
        lock (state.Lock) body = state.Calls.Last(c => c.Endpoint == "RewardFreeCoins").Body;
        var sent = System.Text.Json.JsonDocument.Parse(body).RootElement.GetProperty("localTime").GetString();
        // The sent time must be ISO 8601 with seconds and a numeric UTC offset, and within a
        // minute of the local clock.
        Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d[+-]\d\d:\d\d$", sent);
        Assert.InRange((DateTimeOffset.Parse(sent, System.Globalization.CultureInfo.InvariantCulture) - DateTimeOffset.Now).Duration().TotalMinutes, 0, 1);
    }
}
