// Stand-in for the game's server: unlocks, skins, coin purchases, fuel, free coins and OneSignal records.
using System.Text.RegularExpressions;

namespace GameServer;

public static partial class Endpoints
{
    private static object Unlocked(Player p) => new { decals = p.Decals.Order().ToArray(), colors = p.Colors.Order().ToArray(), addons = p.Addons.Order().ToArray() };

    private static object Skins(Player p) => new { car_body = p.CarBody, wheels = p.Wheels, helmet = p.Helmet };

    private static IResult Unlock<T>(Call c, ISet<T> owned, T id)
    {
        var price = (uint)c.L("price");
        if (!owned.Contains(id))
        {
            if (c.Me.Coins < price)
            {
                return Code(402);
            }
            c.Me.Coins -= price;
            owned.Add(id);
        }
        return Code(201);
    }

    private static object Refuel(Call c, int amount) => new { fuel = new { amount = (sbyte)amount }, free_fuel_after = (ushort)Until(c, c.Me.FreeFuelAt) };

    private static void MapShop(WebApplication app, GameState s)
    {
        On(app, s, "UnlockTrack", c => Unlock(c, c.Me.Tracks, (int)c.L("trackId")));
        On(app, s, "UnlockDecal", c => Unlock(c, c.Me.Decals, (uint)c.L("decalId")));
        On(app, s, "UnlockColor", c => Unlock(c, c.Me.Colors, (uint)c.L("dyeId")));
        On(app, s, "UnlockAddon", c => Unlock(c, c.Me.Addons, (uint)c.L("addonId")));
        On(app, s, "UnlockedCustomizations", c => Json(200, Unlocked(c.Me)));
        On(app, s, "Skins", c => Json(200, Skins(c.Me)));
        On(app, s, "SaveSkins", c =>
        {
            var car = c.Obj<Skin>("carBody");
            var wheels = c.Obj<Skin>("wheels");
            var helmet = c.Obj<Skin>("helmet");
            if (car == null || wheels == null || helmet == null)
            {
                return Code(400);
            }
            (c.Me.CarBody, c.Me.Wheels, c.Me.Helmet) = (car, wheels, helmet);
            return Code(200);
        });
        On(app, s, "PurchaseCoins", c =>
        {
            var product = c.Str("productId");
            var transaction = c.Str("transactionId");
            if (transaction == "" || c.S.Transactions.TryGetValue(transaction, out var owner) && owner != c.Me.Id)
            {
                return Code(422);
            }
            if (c.S.Transactions.ContainsKey(transaction))
            {
                return Json(200, new { product });
            }
            var digits = Regex.Match(product, @"\d+");
            var coins = digits.Success ? uint.Parse(digits.Value) : (uint)c.L("coins");
            c.S.Transactions[transaction] = c.Me.Id;
            c.Me.Coins += coins;
            if (coins > 2000)
            {
                c.Me.ShowAdverts = false;
            }
            return Json(201, new { data = new { product } });
        });
        On(app, s, "InitFuel", c =>
        {
            if (c.Me.FuelInit)
            {
                return Code(200);
            }
            c.Me.FuelInit = true;
            return Json(201, Refuel(c, c.Me.Fuel));
        });
        On(app, s, "Fuel", c =>
        {
            var amount = (int)c.L("amount");
            if (c.Me.Fuel + amount > c.Me.FuelCapacity)
            {
                return Code(422);
            }
            if ((uint)c.L("source") == c.S.FuelTimerSource)
            {
                if (c.Now < c.Me.FreeFuelAt)
                {
                    return Code(429);
                }
                c.Me.FreeFuelAt = c.Now + c.S.FreeFuelCooldown;
            }
            c.Me.Fuel += amount;
            return Json(201, Refuel(c, amount));
        });
        On(app, s, "RewardFreeCoins", c =>
        {
            if (c.Now < c.Me.FreeCoinsAt)
            {
                return Code(422);
            }
            c.Me.FreeCoinsAt = c.Now + c.S.FreeCoinsCooldown;
            c.Me.Coins += c.S.FreeCoinsAmount;
            return Json(201, new { free_coins_amount = c.S.FreeCoinsAmount, free_coins_after = Until(c, c.Me.FreeCoinsAt) });
        });
        On(app, s, "SubscribeOneSignalUser", c =>
        {
            var record = new OneSignalRecord { id = c.S.NextOneSignalId++, osid = c.Str("oneSignalId") };
            c.Me.OneSignal.Add(record);
            return Json(201, record);
        });
        On(app, s, "UnsubscribeOneSignalUser", c =>
        {
            c.Me.OneSignal.RemoveAll(r => r.id == (uint)c.L("recordId"));
            return Code(200);
        });
    }
}
