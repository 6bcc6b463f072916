// The garage ("customizer"): opening with the fetches, browsing previews, confirming and buying, saving the skins, adverts between steps.
using System;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using NordaVel;
using NordaVel.Adverts;
using NordaVel.Customizations;
using NordaVel.Engine;
using UnityEngine;
using Xunit;

public class CustomizerTests : GameTest
{
    /// <summary>
    /// Prefix of the garage's item list; Pick and the item paths checked below are built on it.
    /// </summary>
    const string Items = "Garage/Bar/Items/";
    /// <summary>
    /// Full-alpha primaries whose ToString form, RGBA(1.000, 0.000, 0.000, 1.000) for red, is
    /// joined into the expected paint text, so a painted colour must match to three decimals.
    /// </summary>
    static readonly Color red = new Color(1, 0, 0, 1), blue = new Color(0, 0, 1, 1), green = new Color(0, 1, 0, 1);

    /// <summary>Opens the garage from the menu; the sales' cooldown (a first start's offer is dated now, on the wall clock) is over.</summary>
    static void ToGarage()
    {
        Singleton<Sales>.GetInstance().SetSaleOffer(SaleOffer.CreateEmpty());
        Start.Click("Menu/Content/MainMenu/Garage");
        // Waiting for the Body tile lets callers Pick at once; the first test also finds the
        // loading overlay gone by then.
        Start.Until(Items + "Body");
    }

    /// <summary>Clicks each path, a frame after each (tiles take their names and old ones go at the frame's end).</summary>
    static void Tap(params string[] paths)
    {
        // Each path is looked up only after the previous click's frame, so a later path may name a
        // tile that the earlier click created.
        foreach (var path in paths)
        {
            Start.Click(path);
            FrameLoop.Step();
        }
    }

    /// <summary>
    /// For example, Pick("Body", "2") clicks Garage/Bar/Items/Body and then Garage/Bar/Items/2, a
    /// frame apart.
    /// </summary>
    static void Pick(params string[] items) => Tap(items.Select(item => Items + item).ToArray());

    /// <summary>
    /// Returns the console's answer to the paint command for a car part; tests search it for
    /// _DecalTex, _AddonsTex and _Color entries.
    /// </summary>
    static string Paint(string part) => TextScreen.Execute("paint Car/" + part);

    static Skin SkinOf(string part) => Start.Find<FormulaSkin>("Car/" + part).GetSkin();

    /// <summary>
    /// Every caller here holds state.Lock while it reads or writes the returned player.
    /// </summary>
    static GameServer.Player Me(GameServer.GameState state) => state.Players[0];

    [Fact]
    public void OpeningTheGarageMarksTheTutorialStepAndAppliesTheUnlocksAndSkinsFetchedFromTheServer()
    {
        var state = StartServer();
        Start.ToMainMenu();
        lock (state.Lock)
        {
            // These values exist on the server only: decal 2 is owned, and the body skin uses it
            // with colours 3 then 1 and add-on 1, which the car must show once the garage has
            // opened.
            Me(state).Decals.Add(2);
            Me(state).CarBody = new GameServer.Skin { decal = 2, colors = [3, 1], addon = 1 };
        }
        // Nothing cached from the intro (no add-ons, no skins): the garage fetches both.
        PlayerState.GetInstance().SetUnlockedAddons(new uint[0]);
        PlayerState.GetInstance().SetSkins(null);
        // The customization tutorial step is unset before the garage and set by opening it.
        Assert.False(GameSettings.settings.Profile.Tutorial.Customization());
        ToGarage();
        Assert.True(GameSettings.settings.Profile.Tutorial.Customization());
        Assert.Contains(state.Calls, call => call.Endpoint == "UnlockedCustomizations");
        Assert.Contains(state.Calls, call => call.Endpoint == "Skins");
        Assert.Equal((2u, 1u), (SkinOf("Body").decal, SkinOf("Body").addon));
        Assert.Equal(new uint[] { 3, 1 }, SkinOf("Body").colors);
        Assert.False(Start.Shown("Garage/Overlay/Loading"));
        Pick("Body", "2");
        Assert.Equal("Arrow", Start.Text(Items + "Arrow/Title"));
        Assert.Empty(FrameLoop.Exceptions);

        // Three Backs walk from the decal page out to the main menu.
        Tap("Garage/Back", "Garage/Back", "Garage/Back");
        Start.Until("Menu/Content/MainMenu");
        // The cached add-ons are emptied again and the server's players removed, so the next
        // opening must end on FetchFailed with neither the overlay nor the item list showing.
        PlayerState.GetInstance().SetUnlockedAddons(new uint[0]);
        lock (state.Lock) state.Players.Clear();
        Start.Click("Menu/Content/MainMenu/Garage");
        Start.Until("Garage/FetchFailed");
        Assert.False(Start.Shown("Garage/Overlay/Loading"));
        Assert.False(Start.Shown(Items + "Body"));
    }

    [Fact]
    public void DecalsColoursAndAddonsArePreviewedOnTheirPartAndLeavingAListPutsTheAppliedOneBack()
    {
        StartServer();
        Start.ToMainMenu();
        ToGarage();
        Assert.Contains("_DecalTex=formula_decalA_R _AddonsTex=formula_add-onsA _Color=" + red, Paint("Body"));
        // Flames is only a preview: it costs 800 and is painted on the body before anything is
        // bought.
        Pick("Body", "3", "Flames");
        Assert.Equal("buy for 800", Start.Text("Garage/Accept/Label"));
        Assert.Contains("_DecalTex=formula_decalA_RG ", Paint("Body"));
        Tap("Garage/Back");
        // The trailing space keeps formula_decalA_R from matching the previewed formula_decalA_RG,
        // so this checks that Back put the applied decal back.
        Assert.Contains("_DecalTex=formula_decalA_R ", Paint("Body"));
        Assert.True(Start.Shown(Items + "4"));

        Tap("Garage/Back");
        Pick("Wheels", "Spiral");
        Assert.Contains("_DecalTex=tyreB ", Paint("Wheels"));
        // Rim needs no purchase, so Accept reads confirm instead of a price.
        Pick("Rim");
        Assert.Equal("confirm", Start.Text("Garage/Accept/Label"));
        Tap("Garage/Accept");
        // Confirming opens the rim's own list of colour slots and add-ons.
        Assert.Equal(("main color", "color A", "addons"), (Start.Text(Items + "main-color/Title"), Start.Text(Items + "color-A/Title"), Start.Text(Items + "addons/Title")));
        Pick("main-color", "Green");
        Assert.Equal("buy for 300", Start.Text("Garage/Accept/Label"));
        Assert.Contains("_Color=" + green, Paint("Wheels"));
        Tap("Garage/Back");
        Assert.Contains("_Color=" + red, Paint("Wheels"));

        Tap("Garage/Back", "Garage/Back");
        Pick("Helmet");
        Tap("Garage/Accept");
        Pick("addons", "Horns");
        Assert.Equal("buy for 250", Start.Text("Garage/Accept/Label"));
        // The Horns preview changes only the helmet; the body keeps its add-ons A texture.
        Assert.Contains("_AddonsTex=driver_helmet_add-ons_B ", Paint("Helmet"));
        Assert.Contains("_AddonsTex=formula_add-onsA ", Paint("Body"));
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void AnOwnedItemIsConfirmedAndOneForSaleIsBoughtWithCoinsThroughTheServer()
    {
        var state = StartServer();
        Start.ToMainMenu();
        ToGarage();
        // Both the client and server balances are read before buying, so the 500-coin price can be
        // checked on each side.
        uint coins = GameSettings.settings.Profile.Currency, serverCoins;
        lock (state.Lock) serverCoins = Me(state).Coins;
        Pick("Body", "2", "Arrow");
        Tap("Garage/Accept");
        // The purchase goes through the server, so the test waits for the colour list that follows
        // it.
        Start.Until(Items + "main-color");
        lock (state.Lock) Assert.Equal((serverCoins - 500, true), (Me(state).Coins, Me(state).Decals.Contains(2)));
        Assert.Equal(coins - 500, GameSettings.settings.Profile.Currency);
        Assert.Equal(2u, SkinOf("Body").decal);

        // One more frame lets the tiles replaced after the purchase go before the next Pick looks
        // them up.
        FrameLoop.Step();
        Pick("color-A", "Blue");
        Tap("Garage/Accept");
        // Colour A is the second entry, so confirming Blue (colour 3) there gives colours 1 then 3
        // and keeps main colour 1.
        Assert.Equal(new uint[] { 1, 3 }, SkinOf("Body").colors);

        // Only the server balance drops, to 100; the recorded shortfall is then 300 rather than
        // the 200 difference, and the unlocked colours still lack 4.
        lock (state.Lock) Me(state).Coins = 100;
        Pick("color-A", "Green");
        Tap("Garage/Accept");
        Start.Until("Garage/Error");
        Assert.Equal("You don't have enough coins to purchase this customization.", Start.Text("Garage/Error/Message"));
        Assert.Equal(300u, Singleton<Sales>.GetInstance().GetInsufficientFunds());
        Assert.DoesNotContain(4u, PlayerState.GetInstance().GetUnlockedColors());

        Tap("Garage/Error/Close");
        // With the server's players gone, the purchase fails with the retry message and the body
        // keeps colours 1 then 3.
        lock (state.Lock) state.Players.Clear();
        Tap("Garage/Accept");
        Start.Until("Garage/Error");
        Assert.Equal("Failed to process your purchase. Please try again after few seconds.", Start.Text("Garage/Error/Message"));
        Assert.Equal(new uint[] { 1, 3 }, SkinOf("Body").colors);
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void TheSavedSkinIsPaintedOnTheMenuCarAndAgainAtTheNextStart()
    {
        var state = StartServer();
        Start.ToMainMenu();
        ToGarage();
        Pick("Helmet");
        Tap("Garage/Accept");
        Pick("main-color", "Blue");
        // The last Back leaves the garage, and the server then holds the helmet colours as 3, 2,
        // 3.
        Tap("Garage/Accept", "Garage/Back", "Garage/Back", "Garage/Back");
        Start.Until("Menu/Content/MainMenu");
        lock (state.Lock) Assert.Equal(new uint[] { 3, 2, 3 }, Me(state).Helmet.colors);
        Assert.Contains("_DecalTex=driver_helmet_RG_A _AddonsTex=driver_helmet_add-ons_A _Color=" + blue, Paint("Helmet"));

        // A restart on the same data folder and device account must paint the saved blue helmet
        // again while the body keeps its red.
        Start.Restart(dataPath);
        Start.DeviceAccount();
        Assert.Contains("_Color=" + blue, Paint("Helmet"));
        Assert.Contains("_Color=" + red, Paint("Body"));
    }

    [Fact]
    public void OnceAnInterstitialHasLoadedTheNextStepFollowsItsClose()
    {
        StartServer();
        Start.ToMainMenu();
        ToGarage();
        int shown = InterstitialAd.ShownCount;
        Pick("Body");
        // The first pick shows no advert; after the frames run, the next pick shows exactly one,
        // and its step still happens, with the Stripe item listed.
        Assert.Equal(shown, InterstitialAd.ShownCount);
        FrameLoop.Run(31);
        Pick("2");
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        Assert.True(Start.Shown(Items + "Stripe"));
        Pick("Arrow");
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        Assert.Contains("_DecalTex=formula_decalB_R ", Paint("Body"));
    }

    [Fact]
    public void AnInterstitialLoadedAgainFromItsFailedLoadIsShownAtTheNextStep()
    {
        StartServer();
        Start.ToMainMenu();
        ToGarage();
        var ad = Singleton<AdManager>.GetInstance().GetComponent<AdMobInterstitial>();
        // Subscribing LoadAd to the failure event makes a reported failure start a new load, and
        // the next pick is expected to show that ad.
        ad.OnAdFailedToLoad += ad.LoadAd;
        FrameLoop.Run(31);
        // The SDK reports the load as failed.
        var loaded = typeof(AdMobInterstitial).GetField("interstitial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ad);
        var failed = (EventHandler<AdFailedToLoadEventArgs>)typeof(InterstitialAd).GetField("OnAdFailedToLoad", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loaded);
        failed(loaded, new AdFailedToLoadEventArgs());
        int shown = InterstitialAd.ShownCount;
        Pick("Body");
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        Assert.True(Start.Shown(Items + "2"));
    }

    [Fact]
    public void ATexturePickedBeforeTheLastOneArrivedIsPreviewedAndCachedUnderItsOwnItem()
    {
        StartServer();
        Start.ToMainMenu();
        ToGarage();
        Pick("Body");
        // Two clicks fall in one frame: the second item's texture (decal B) must win the preview.
        Start.Click(Items + "2");
        Start.Click(Items + "Arrow");
        FrameLoop.Step();
        Assert.Contains("_DecalTex=formula_decalB_R ", Paint("Body"));
        // Reopening page 2 shows the applied decal A again, not the texture left by the earlier
        // clicks.
        Tap("Garage/Back", Items + "2");
        Assert.Contains("_DecalTex=formula_decalA_R ", Paint("Body"));

        Tap(Items + "Stripe", "Garage/Accept");
        // Add-ons get the same check: Spoiler, clicked in the same frame as addons, is the one
        // painted.
        Start.Click(Items + "addons");
        Start.Click(Items + "Spoiler");
        FrameLoop.Step();
        Assert.Contains("_AddonsTex=formula_add-onsB ", Paint("Body"));
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void ConfirmingBeforeThePreviewsTextureArrivedSelectsItsTexture()
    {
        StartServer();
        Start.ToMainMenu();
        ToGarage();
        Pick("Body");
        // Accept in the same frame as the pick must still apply that item's texture, first for the
        // decal and then for the add-ons.
        Start.Click(Items + "2");
        Start.Click("Garage/Accept");
        FrameLoop.Step();
        Assert.Equal("formula_decalA_R", Start.Find<FormulaSkin>("Car/Body").decalTexture.name);
        Start.Click(Items + "addons");
        Start.Click("Garage/Accept");
        FrameLoop.Step();
        Assert.Equal("formula_add-onsA", Start.Find<FormulaSkin>("Car/Body").addonTexture.name);
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void WithoutEnoughCoinsTheGarageAsksNoServerAndRecordsTheShortfall()
    {
        var state = StartServer();
        Start.ToMainMenu();
        ToGarage();
        // Chequer costs more than the player holds, so 1200 is recorded as the shortfall and no
        // UnlockDecal request is made.
        Pick("Body", "4", "Chequer");
        Tap("Garage/Accept");
        Assert.Equal("You don't have enough coins to purchase this customization.", Start.Text("Garage/Error/Message"));
        Assert.Equal(1200u, Singleton<Sales>.GetInstance().GetInsufficientFunds());
        lock (state.Lock) Assert.DoesNotContain(state.Calls, call => call.Endpoint == "UnlockDecal");
    }

    [Fact]
    public void AddonsAreBoughtThroughTheServerAndTheirShortfallIsTheirPrice()
    {
        var state = StartServer();
        Start.ToMainMenu();
        ToGarage();
        uint coins;
        lock (state.Lock) coins = Me(state).Coins;
        Pick("Helmet");
        Tap("Garage/Accept");
        // Horns is add-on 8; buying it takes 250 coins on the server and puts it on the helmet.
        Pick("addons", "Horns");
        Tap("Garage/Accept");
        Start.Until(Items + "addons");
        lock (state.Lock) Assert.Equal((coins - 250, true), (Me(state).Coins, Me(state).Addons.Contains(8)));
        Assert.Equal(8u, SkinOf("Helmet").addon);

        Tap("Garage/Back", "Garage/Back");
        Pick("Body", "2", "Stripe");
        Tap("Garage/Accept");
        // With no server coins, Spoiler fails, its price of 700 is recorded as the shortfall, and
        // the body keeps add-on 1.
        lock (state.Lock) Me(state).Coins = 0;
        Pick("addons", "Spoiler");
        Tap("Garage/Accept");
        Start.Until("Garage/Error");
        Assert.Equal(700u, Singleton<Sales>.GetInstance().GetInsufficientFunds());
        Assert.Equal(1u, SkinOf("Body").addon);
    }

    [Fact]
    public void LeavingSavesOnlyAfterAConfirmAndAFailedSaveKeepsThePlayerInTheGarage()
    {
        var state = StartServer();
        Start.ToMainMenu();
        ToGarage();
        // Leaving without a confirm sends no SaveSkins request.
        Tap("Garage/Back");
        Start.Until("Menu/Content/MainMenu");
        lock (state.Lock) Assert.DoesNotContain(state.Calls, call => call.Endpoint == "SaveSkins");

        ToGarage();
        Pick("Wheels");
        Tap("Garage/Accept", "Garage/Back", "Garage/Back");
        // After a confirm, the save made on leaving meets an empty server: SaveFailed shows and
        // the customizer scene stays active.
        lock (state.Lock) state.Players.Clear();
        Tap("Garage/Back");
        Start.Until("Garage/SaveFailed");
        Assert.Equal("customizer", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Start.Shown("Menu/Content/MainMenu"));
    }
}
