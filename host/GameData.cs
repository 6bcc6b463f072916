// The game data in its plainest form, as the Inspector holds it: tracks, difficulties, rewards, nationalities, dyes, decals, add-ons, parts.
using System.Linq;
using NordaVel.Customizations;
using UnityEngine;

public static class GameData
{
    static GameObject prefab;

    /// <summary>The data prefab (PlayerBehaviour + the lists), as GameSettings.player and scene fields point at it.</summary>
    public static GameObject Prefab
    {
        get
        {
            if (!prefab) prefab = Build();
            return prefab;
        }
    }

    public static PlayerBehaviour Player => Prefab.GetComponent<PlayerBehaviour>();
    public static TracksListBehaviour Tracks => Prefab.GetComponent<TracksListBehaviour>();
    public static NationalitiesListBehaviour Nationalities => Prefab.GetComponent<NationalitiesListBehaviour>();
    public static DifficultiesBehaviour Difficulties => Prefab.GetComponent<DifficultiesBehaviour>();
    public static RewardsListBehaviour Rewards => Prefab.GetComponent<RewardsListBehaviour>();

    static GameObject Build()
    {
        var data = GameObject.CreatePrefab("GameData", typeof(PlayerBehaviour), typeof(TracksListBehaviour), typeof(NationalitiesListBehaviour),
            typeof(DifficultiesBehaviour), typeof(RewardsListBehaviour));
        var tracks = data.GetComponent<TracksListBehaviour>();
        tracks.tracks = new[]
        {
            Track(1, "Harbour", 1, true, 90, 80, 70, 60),
            Track(2, "Forest", 1, false, 100, 90, 80, 70),
            Track(3, "Desert", 2, false, 95, 85, 75, 65),
            Track(4, "Mountain", 2, false, 110, 100, 90, 80),
        };
        var nations = data.GetComponent<NationalitiesListBehaviour>();
        nations.nationalities = new[] { Nation(1, "United Kingdom", "GB"), Nation(2, "Germany", "DE"), Nation(3, "France", "FR"), Nation(4, "Spain", "ES") };
        nations.blankNationalityFlag = new Sprite { name = "flag-blank" };
        data.GetComponent<DifficultiesBehaviour>().difficulties = new[]
        {
            new Difficulty { id = 1, name = "Amateur", background = new Sprite(), pressed = new Sprite(), trophyRequirement = 0, trackPrice = 500 },
            new Difficulty { id = 2, name = "Pro", background = new Sprite(), pressed = new Sprite(), trophyRequirement = 4, difficultyPrice = 2000, trackPrice = 1000 },
        };
        data.GetComponent<RewardsListBehaviour>().rewards = new uint[] { 1, 2 }.SelectMany(difficulty => new[] { 50u, 100u, 200u, 400u }
            .Select((coins, tier) => new RewardDefinition { difficultyId = difficulty, type = (TrophyType)tier, currency = coins * difficulty, trophies = 1 })).ToArray();
        var player = data.GetComponent<PlayerBehaviour>();
        player.tracksList = tracks;
        player.nationalities = nations;
        return data;
    }

    static TrackData Track(int id, string name, uint difficulty, bool unlocked, float bronze, float silver, float gold, float platinum)
    {
        return new TrackData
        {
            id = id, name = name, difficultyId = difficulty, scene = "track-" + id, enabled = true, unlocked = unlocked,
            preview = new Sprite { name = name }, tile = new Sprite { name = name }, pressedTile = new Sprite { name = name },
            requiredTimeForUpload = bronze * 2, trophyTimes = new TrackTrophyTimes(bronze, silver, gold, platinum), leaderboardId = "board-track-" + id,
        };
    }

    static Nationality Nation(uint id, string name, string code)
    {
        return new Nationality(id, name, code, new Sprite { name = "flag-" + code });
    }

    /// <summary>The dyes on a DyesCollection: 1-3 owned from the start, 4-5 for sale; each for every part and slot.</summary>
    public static DyesCollection AddDyes(GameObject on)
    {
        var dyes = on.AddComponent<DyesCollection>();
        Scenes.Serialized(dyes, "colors", new[]
        {
            Dye(1, "Red", new Color(1, 0, 0, 1), 0), Dye(2, "White", Color.white, 0), Dye(3, "Blue", new Color(0, 0, 1, 1), 0),
            Dye(4, "Green", new Color(0, 1, 0, 1), 300), Dye(5, "Gold", new Color(1, 0.8f, 0, 1), 600),
        });
        return dyes;
    }

    static DyeDefinition Dye(uint id, string name, Color color, uint price)
    {
        var dye = ScriptableObject.CreateInstance<DyeDefinition>();
        dye.name = name;
        dye.color = color;
        dye.order = (int)id;
        var pricings = from part in new[] { Parts.CarBody, Parts.Wheels, Parts.Helmet }
                       from type in new[] { DyeTypes.Main, DyeTypes.Additional }
                       select new DyePricing { id = id, part = part, type = type, price = price, unlocked = price == 0 };
        Scenes.Serialized(dye, "pricings", pricings.ToArray());
        return dye;
    }

    /// <summary>Every decal on a DecalsCollection (the shaders of the saved skins).</summary>
    public static DecalsCollection AddDecals(GameObject on)
    {
        var decals = on.AddComponent<DecalsCollection>();
        Scenes.Serialized(decals, "decals", Decals());
        return decals;
    }

    /// <summary>The decals: 1, 25 and 27 owned from the start; colours counts the main colour (2 = R, 3 = RG, 4 = RGB).</summary>
    public static CarDecal[] Decals()
    {
        return new[]
        {
            Decal(1, "Stripe", Parts.CarBody, 2, 0), Decal(2, "Arrow", Parts.CarBody, 2, 500), Decal(8, "Flames", Parts.CarBody, 3, 800),
            Decal(18, "Chequer", Parts.CarBody, 4, 1200), Decal(25, "Visor", Parts.Helmet, 3, 0), Decal(26, "Star", Parts.Helmet, 3, 400),
            Decal(27, "Rim", Parts.Wheels, 2, 0), Decal(28, "Spiral", Parts.Wheels, 2, 300),
        };
    }

    static CarDecal Decal(uint id, string name, Parts part, byte colors, uint price)
    {
        var decal = ScriptableObject.CreateInstance<CarDecal>();
        decal.name = name;
        decal.id = id;
        decal.part = part;
        decal.price = price;
        decal.shader = Shader.Find("Decal");
        Scenes.Serialized(decal, "colorsCount", colors);
        return decal;
    }

    /// <summary>The add-ons: 1, 7 and 11 owned from the start.</summary>
    public static Addon[] Addons()
    {
        return new[] { Addon(1, "Wing", Parts.CarBody, 0), Addon(2, "Spoiler", Parts.CarBody, 700), Addon(7, "Plain", Parts.Helmet, 0), Addon(8, "Horns", Parts.Helmet, 250), Addon(11, "Caps", Parts.Wheels, 0) };
    }

    static Addon Addon(uint id, string name, Parts part, uint price)
    {
        var addon = ScriptableObject.CreateInstance<Addon>();
        addon.name = name;
        addon.id = id;
        addon.part = part;
        addon.price = price;
        return addon;
    }

    /// <summary>The garage's parts: four colour slots each, and a decal-colour step with an add-ons entry.</summary>
    public static Part[] CarParts()
    {
        return new[] { Parts.CarBody, Parts.Wheels, Parts.Helmet }.Select(type =>
        {
            var part = ScriptableObject.CreateInstance<Part>();
            part.name = type == Parts.CarBody ? "Body" : type.ToString();
            part.type = type;
            part.sprite = new Sprite { name = part.name };
            part.colors = new[] { CarColors.Main, CarColors.Primary, CarColors.Secondary, CarColors.Tertiary };
            part.decalColorButtons = new[] { CarColors.Main, CarColors.Primary, CarColors.Secondary, CarColors.Tertiary, CarColors.Addons };
            return part;
        }).ToArray();
    }
}
