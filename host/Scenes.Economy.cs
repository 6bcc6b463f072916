// The main menu's economy: the coin shop and its purchases, sales and the special offer, free coins, the fuel popup.
using System.Linq;
using Formula;
using Formula.Tutorials;
using NordaVel;
using NordaVel.FreeCoins;
using NordaVel.Fuel;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MenuEconomy(MenuParts parts)
    {
        // The store singleton, placed before the offers so that it is ready when they start.
        Root("Purchasing").AddComponent<Purchasing>();
        var services = Root("ShopServices");
        var canvas = parts.canvas;
        var message = Add<ErrorPopupBehaviour>(canvas, "PurchaseMessage", false);
        message.message = Label(message.gameObject, "Message");
        Button(message.gameObject, "Ok", message.Close);
        var iap = services.AddComponent<IAPManager>();
        Serialized(iap, "player", parts.player);
        Serialized(iap, "popups", parts.popups);
        Serialized(iap, "error", message);
        Serialized(iap, "loader", parts.loader);
        Serialized(iap, "loading", Inactive(Label(canvas, "Purchasing", "Purchasing...")));
        Serialized(iap, "tracker", parts.tracker);
        Serialized(iap, "coins", new[] { CoinsPack(1, 2000, false, false), CoinsPack(2, 6000, true, false), CoinsPack(3, 15000, true, true), CoinsPack(4, 45000, true, false), CoinsPack(5, 100000, true, false) });
        iap.successMessage = "Thank you! {0:#,0} coins were added.";
        iap.fraudulentMessage = "This purchase could not be verified.";
        iap.failedMessage = "Your purchase could not be saved. Quit the game and try again later?";
        Serialized(services.AddComponent<SalesTracker>(), "tracker", parts.tracker);

        var shop = Add<ShopBehaviour>(parts.content, "Shop", false);
        Serialized(shop, "loading", Label(shop.gameObject, "Loading", "Loading the shop...").gameObject);
        Serialized(shop, "products", Child(shop.gameObject, "Products"));
        Serialized(shop, "purchasing", iap);
        Serialized(shop, "smallTilePrefab", ShopTile<PurchaseTileBehaviour>("SmallTile"));
        Serialized(shop, "largeTilePrefab", ShopTile<PurchaseTileBehaviour>("LargeTile"));
        var saleTile = ShopTile<SalePurchaseTileBehaviour>("SaleTile");
        Serialized(saleTile, "originalPrice", Label(saleTile.gameObject, "OriginalPrice"));
        Serialized(saleTile, "timeout", Label(saleTile.gameObject, "Timeout"));
        Serialized(saleTile, "countdown", saleTile.gameObject.AddComponent<SalesCountdownBehaviour>());
        Serialized(shop, "saleTilePrefab", saleTile);
        parts.Screen<ShopState>("Shop", "Shop", init: s => s.backButton = s.shopButtons = true);
        var open = Button(parts.mainButtons, "Shop", parts.machine.EnterShop);
        Serialized(open.gameObject.AddComponent<ShopTileBehaviour>(), "saleCorner", Label(open.gameObject, "Sale", "SALE").gameObject);

        var sale = Add<SalePopupBehaviour>(canvas, "SalePopup", false);
        OfferTexts(sale, iap);
        Serialized(sale, "percentage", Label(sale.gameObject, "Percentage"));
        Serialized(sale, "timeout", Label(sale.gameObject, "Timeout"));
        Serialized(sale, "countdown", sale.gameObject.AddComponent<SalesCountdownBehaviour>());
        Button(sale.gameObject, "Buy", sale.BuyPack);
        var rate = parts.player.GetComponent<RateOurGameBehaviour>();
        var saleOffer = services.AddComponent<SaleOfferBehaviour>();
        Serialized(saleOffer, "purchasing", iap);
        Serialized(saleOffer, "sale", sale);
        Serialized(saleOffer, "rate", rate);
        Serialized(saleOffer, "dailyBonus", parts.player.GetComponent<ShowDailyBonusBehaviour>());
        var special = Add<SpecialOfferPopupBehaviour>(canvas, "SpecialOffer", false);
        OfferTexts(special, iap);
        Button(special.gameObject, "Buy", special.BuyPack);
        var specialOffer = services.AddComponent<SpecialOfferBehaviour>();
        Serialized(specialOffer, "purchasing", iap);
        Serialized(specialOffer, "sale", special);
        Serialized(specialOffer, "rate", rate);
        Serialized(specialOffer, "timeLimit", 86400u);
        Serialized(specialOffer, "offers", new[] { 6000, 15000, 45000 }.Select(coins => new SpecialOffer { original = "coins" + coins, discounted = "coins" + coins + "_sale" }).ToArray());

        FreeCoinsButton(parts);
        FuelPopup(parts, services);
    }

    static GameObject Inactive(Component component)
    {
        component.gameObject.SetActive(false);
        return component.gameObject;
    }

    static CoinsProduct CoinsPack(byte id, uint amount, bool sale, bool hot)
    {
        var original = "coins" + amount;
        return new CoinsProduct(id, original, sale ? original + "_sale" : original, amount, new Sprite { name = "pack-" + amount }, 2000 < amount, hot);
    }

    /// <summary>A shop tile template (inactive, as the shop activates each copy after SetData).</summary>
    static T ShopTile<T>(string name) where T : PurchaseTileBehaviour
    {
        var go = GameObject.CreatePrefab(name, typeof(RectTransform), typeof(Image), typeof(Button));
        go.SetActive(false);
        var tile = go.AddComponent<T>();
        Serialized(tile, "rect", go.GetComponent<RectTransform>());
        Serialized(tile, "background", go.GetComponent<Image>());
        Serialized(tile, "noAdsSticker", Add<Image>(go, "NoAds"));
        var corner = Add<Image>(go, "Corner");
        Serialized(tile, "corner", corner);
        Serialized(tile, "highlight", Label(corner.gameObject, "Text"));
        Serialized(tile, "coins", Label(go, "Coins"));
        Serialized(tile, "price", Label(go, "Price"));
        go.GetComponent<Button>().onClick.AddPersistentListener(tile.OnClick);
        return tile;
    }

    /// <summary>The texts a sale or special offer popup shares, and its close button.</summary>
    static void OfferTexts(BasePopupBehaviour popup, IAPManager iap)
    {
        foreach (var text in new[] { "Title", "SalePrice", "OriginalPrice" })
            Serialized(popup, char.ToLower(text[0]) + text.Substring(1), Label(popup.gameObject, text));
        Serialized(popup, "purchasing", iap);
        Button(popup.gameObject, "Close", popup.Close);
    }

    /// <summary>Free coins in the shop's footer: the claim button (rewarded video) or the countdown to the next claim.</summary>
    static void FreeCoinsButton(MenuParts parts)
    {
        var free = Add<FreeCoinsButtonBehaviour>(parts.shopButtons, "FreeCoins");
        var claim = Add<ClaimButtonBehaviour>(free.gameObject, "Claim");
        claim.GetComponent<Button>().onClick.AddPersistentListener(claim.OnClick);
        Serialized(claim, "label", Label(claim.gameObject, "Label"));
        Serialized(claim, "claimText", "Watch a video for free coins");
        Serialized(claim, "loadingText", "Loading a video...");
        Serialized(claim, "server", free.gameObject.AddComponent<ServerFreeCoinsBehaviour>());
        Serialized(claim, "player", parts.player);
        Serialized(claim, "loading", Inactive(Label(free.gameObject, "Claiming", "Claiming...")));
        Serialized(claim, "maxReties", (byte)2);
        Serialized(claim, "retriesDelay", 2f);
        var amount = Add<FreeCoinsAmountBehaviour>(claim.gameObject, "Amount");
        Serialized(amount, "amount", amount.GetComponent<Text>());
        Serialized(amount, "format", "+{0}");
        Serialized(free, "claim", claim);
        Serialized(free, "timer", TimerButton(free.gameObject));
        Serialized(free, "countdown", free.gameObject.AddComponent<CountdownBehaviour>());
        Serialized(free, "container", parts.shopButtons.transform);
    }

    static TimerButtonBehaviour TimerButton(GameObject parent)
    {
        var timer = Add<TimerButtonBehaviour>(parent, "Timer");
        Serialized(timer, "timer", Label(timer.gameObject, "Time"));
        timer.GetComponent<Button>().onClick.AddPersistentListener(timer.OnClick);
        return timer;
    }

    /// <summary>The fuel button in the header (with its first-use tooltip) and the fuel popup: barrel, free canister, video.</summary>
    static void FuelPopup(MenuParts parts, GameObject services)
    {
        var sources = services.AddComponent<FuelSourceListBehaviour>();
        foreach (var (source, id) in new[] { ("newPlayer", 1u), ("rewardedVideo", 2u), ("timer", 3u), ("multiplayerStartup", 4u), ("multiplayerWin", 5u) })
            Serialized(sources, source, id);
        var popup = Add<FuelPopupBehaviour>(parts.canvas, "FuelPopup", false);
        var go = popup.gameObject;
        var loading = Inactive(Label(go, "Refueling", "Refueling..."));
        var barrel = Add<BarrelAmount>(go, "Barrel");
        Serialized(barrel, "animationLength", 0.5f);
        Serialized(barrel.GetComponent<RollingNumber>(), "text", barrel.GetComponent<Text>());
        Serialized(barrel.GetComponent<RollingNumber>(), "format", barrel.gameObject.AddComponent<RollingNumberFormat>());

        var free = Add<FreeFuelButtonBehaviour>(go, "FreeFuel");
        free.gameObject.AddComponent<FuelSystemBehaviour>();
        var pour = RefuelButton<PourButtonBehaviour>(free.gameObject, "Pour", "Pour the free canister", sources, loading);
        pour.GetComponent<Button>().onClick.AddPersistentListener(pour.OnClick);
        Serialized(pour, "amount", (byte)2);
        Serialized(free, "pour", pour);
        Serialized(free, "timer", TimerButton(free.gameObject));
        var video = RefuelButton<RewardedVideoButtonBehaviour>(go, "Video", "Watch a video for fuel", sources, loading);
        video.GetComponent<Button>().onClick.AddPersistentListener(video.OnClick);
        Serialized(video, "rewardAmount", (byte)1);
        Button(go, "Close", popup.Close);

        var button = Add<FuelHeaderButtonBehaviour>(parts.header, "FuelButton");
        button.GetComponent<Button>().onClick.AddPersistentListener(popup.Open);
        var tooltip = GameObject.CreatePrefab("Tooltip", typeof(RectTransform), typeof(Animator));
        tooltip.SetActive(false);
        Serialized(tooltip.AddComponent<TooltipBehaviour>(), "text", Label(tooltip, "Text"));
        var tutorial = button.gameObject.AddComponent<FuelPopupTutorialBehaviour>();
        tutorial.tooltipPrefab = tooltip.GetComponent<TooltipBehaviour>();
        tutorial.player = parts.player;
        tutorial.text = "Get fuel for multiplayer races here!";
        tutorial.tutorialCountdown = 10;
    }

    static T RefuelButton<T>(GameObject parent, string name, string label, FuelSourceListBehaviour sources, GameObject loading) where T : Component
    {
        var button = Add<T>(parent, name);
        Label(button.gameObject, "Label", label);
        Serialized(button.GetComponent<ServerRefuelingBehaviour>(), "fuelSourceList", sources);
        Serialized(button, "loading", loading);
        Serialized(button, "maxReties", (byte)2);
        Serialized(button, "retriesDelay", 2f);
        return button;
    }
}
