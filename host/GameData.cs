// The game data in its plainest form, as the Inspector holds it: tracks, difficulties, rewards, nationalities, dyes, decals.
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

    /// <summary>The default skins' dyes (1-3) on a DyesCollection.</summary>
    public static DyesCollection AddDyes(GameObject on)
    {
        var dyes = on.AddComponent<DyesCollection>();
        Scenes.Serialized(dyes, "colors", new[] { Dye(1, "Red", new Color(1, 0, 0, 1)), Dye(2, "White", Color.white), Dye(3, "Blue", new Color(0, 0, 1, 1)) });
        return dyes;
    }

    static DyeDefinition Dye(uint id, string name, Color color)
    {
        var dye = ScriptableObject.CreateInstance<DyeDefinition>();
        dye.name = name;
        dye.color = color;
        dye.order = (int)id;
        Scenes.Serialized(dye, "pricings", new[] { new DyePricing { id = id, part = Parts.CarBody, type = DyeTypes.Main, unlocked = true } });
        return dye;
    }

    /// <summary>The default skins' decals (1 car, 25 helmet, 27 wheels) on a DecalsCollection.</summary>
    public static DecalsCollection AddDecals(GameObject on)
    {
        var decals = on.AddComponent<DecalsCollection>();
        Scenes.Serialized(decals, "decals", new[] { Decal(1, Parts.CarBody, 2), Decal(25, Parts.Helmet, 3), Decal(27, Parts.Wheels, 2) });
        return decals;
    }

    static CarDecal Decal(uint id, Parts part, byte colors)
    {
        var decal = ScriptableObject.CreateInstance<CarDecal>();
        decal.id = id;
        decal.part = part;
        decal.shader = Shader.Find("Decal");
        Scenes.Serialized(decal, "colorsCount", colors);
        return decal;
    }
}
