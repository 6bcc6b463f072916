/*
 * Holds the player's profile in one ScriptableObject that is shared through a static instance. The
 * profile covers nickname, unlocked difficulties and customizations, points, race and win
 * counters, daily bonus data, trophies, skins and registration time. GetInstance lazily finds a
 * loaded asset. CreateFromServer replaces that instance with a new runtime object and fills it
 * through the same setters other code uses. Unlock lists are stored as List<uint> and handed out
 * as array copies. AddPoints and AddWin also raise the stored maxima, whereas the plain setters
 * overwrite values and leave the maxima alone.
 */
namespace NordaVel {
    using Customizations;
    using UnityEngine;
    using UnityEngine.Events;
    using System.Linq;
    using System.Collections.Generic;

    [CreateAssetMenu()]
    public class PlayerState : ScriptableObject {
        [SerializeField] private string nickname;
        [SerializeField] private List<uint> unlockedDifficulties = new List<uint>();
        [SerializeField] private Trophies trophies;
        [SerializeField] private List<uint> unlockedDecals = new List<uint>();
        [SerializeField] private List<uint> unlockedColors = new List<uint>();
        [SerializeField] private List<uint> unlockedAddons = new List<uint>();
        [SerializeField] private Customization skins;
        public SkinsTextures skinsTextures;
        [SerializeField] private int points;
        [SerializeField] private int maxPoints;
        [SerializeField] private uint multiplayerRaces;
        [SerializeField] private uint wins;
        [SerializeField] private uint winStreak;
        [SerializeField] private uint maxWinStreak;
        [SerializeField] private ulong registeredTime;
        [SerializeField] private float timeSinceStartup;
        [SerializeField] private ushort dailyBonusCount;
        [SerializeField] private uint dailyBonusReward;

        [HideInInspector] public UnityEvent OnMultiplayerRacesChange = new UnityEvent();

        /// <summary>
        /// Cached shared instance. GetInstance sets it lazily, and CreateFromServer replaces it
        /// outright.
        /// </summary>
        protected static PlayerState instance = null;

        protected PlayerState() {}

        public static PlayerState GetInstance()
        {
            if (null == instance) {
                // Takes the first PlayerState among all loaded objects, including assets that are
                // not in a scene. If none is loaded, the field stays null and the lookup repeats
                // on the next call.
                instance = Resources.FindObjectsOfTypeAll<PlayerState>().FirstOrDefault();
            }

            return instance;
        }

        public static void CreateFromServer
        (
            string nickname, uint[] unlockedDifficulties,
            int points, int maxPoints,
            uint multiplayerRaces, uint wins, uint winStreak, uint maxWinStreak,
            ushort dailyBonusCount, uint dailyBonusReward,
            Trophies trophies, 
            uint[] decals, uint[] colors, uint[] addons, Customization skins,
            ulong registered, float now
        ) {
            // The previous instance is dropped from the cache. Listeners on its
            // OnMultiplayerRacesChange are not moved, so they no longer hear about changes made on
            // the new object.
            instance = CreateInstance<PlayerState>();
            // DontSave keeps this runtime-created object out of saved scenes and assets and stops
            // Resources.UnloadUnusedAssets from unloading it.
            instance.hideFlags = HideFlags.DontSave;
            instance.SetNickname(nickname);
            instance.SetUnlockedDifficulties(unlockedDifficulties);
            instance.SetPoints(points);
            instance.SetMaxPoints(maxPoints);
            // This setter invokes OnMultiplayerRacesChange, but nothing has subscribed to the new
            // object yet.
            instance.SetMultiplayerRaces(multiplayerRaces);
            instance.SetWins(wins);
            instance.SetWinStreak(winStreak);
            instance.SetMaxWinStreak(maxWinStreak);
            instance.SetTrophies(trophies);
            instance.SetDailyBonusCount(dailyBonusCount);
            instance.SetDailyBonusReward(dailyBonusReward);
            instance.SetUnlockedDecals(decals);
            instance.SetUnlockedColors(colors);
            instance.SetUnlockedAddons(addons);
            instance.SetSkins(skins);
            instance.SetRegisteredTime(registered, now);
            // Skin textures are not among the server values, so each part starts with an empty
            // SkinTextures.
            instance.skinsTextures = new SkinsTextures();
            instance.skinsTextures.carBody = new SkinTextures();
            instance.skinsTextures.helmet = new SkinTextures();
            instance.skinsTextures.wheels = new SkinTextures();
        }
        /* Nickname */
        public string GetNickname()
        {
            return nickname;
        }
        
        public void SetNickname(string nickname)
        {
            this.nickname = nickname;
        }
        
        /* Difficulties */
        public uint[] GetUnlockedDifficulties()
        {
            // Returns a copy, so changing the array does not change the stored list.
            return this.unlockedDifficulties.ToArray();
        }
        
        public void SetUnlockedDifficulties(uint[] unlockedDifficulties)
        {
            // Replaces the contents in place and keeps the same serialized list. A null array
            // makes AddRange throw after the list has already been emptied.
            this.unlockedDifficulties.Clear();
            this.unlockedDifficulties.AddRange(unlockedDifficulties);
        }
        
        public void AddUnlockedDifficulty(uint difficulty)
        {
            // There is no duplicate check. Adding an existing value stores it twice, which
            // Contains ignores but the array from GetUnlockedDifficulties will show.
            this.unlockedDifficulties.Add(difficulty);
        }
        
        public bool HasUnlockedDifficulty(uint difficulty)
        {
            return this.unlockedDifficulties.Contains(difficulty);
        }
        
        /* Decals */
        public uint[] GetUnlockedDecals()
        {
            return this.unlockedDecals.ToArray();
        }
        
        public void SetUnlockedDecals(uint[] decals)
        {
            this.unlockedDecals.Clear();
            this.unlockedDecals.AddRange(decals);
        }
        
        public void AddUnlockedDecal(uint decal)
        {
            this.unlockedDecals.Add(decal);
        }
        
        public bool IsDecalUnlocked(uint decal)
        {
            return this.unlockedDecals.Contains(decal);
        }
        
        /* Colors */
        public uint[] GetUnlockedColors()
        {
            return this.unlockedColors.ToArray();
        }
        
        public void SetUnlockedColors(uint[] colors)
        {
            this.unlockedColors.Clear();
            this.unlockedColors.AddRange(colors);
        }
        
        public void AddUnlockedColor(uint color)
        {
            this.unlockedColors.Add(color);
        }
        
        public bool IsColorUnlocked(uint color)
        {
            return this.unlockedColors.Contains(color);
        }
        
        /* Addons */
        public uint[] GetUnlockedAddons()
        {
            return this.unlockedAddons.ToArray();
        }
        
        public void SetUnlockedAddons(uint[] addons)
        {
            this.unlockedAddons.Clear();
            this.unlockedAddons.AddRange(addons);
        }
        
        public void AddUnlockedAddon(uint addon)
        {
            this.unlockedAddons.Add(addon);
        }
        
        public bool IsAddonUnlocked(uint addon)
        {
            return this.unlockedAddons.Contains(addon);
        }
        
        public bool IsUnlockedCustomizationsLoaded()
        {
            // True only when decals, colors and addons each hold at least one entry. An empty list
            // in any of them counts as not loaded.
            return
                0 != this.unlockedDecals.Count &&
                0 != this.unlockedColors.Count &&
                0 != this.unlockedAddons.Count;
        }
        
        /* Skins */
        public Customization GetSkins()
        {
            return this.skins;
        }
        
        public void SetSkins(Customization skins)
        {
            this.skins = skins;
        }
        
        public bool IsCustomizationLoaded()
        {
            // A missing skin set, a missing car body or a car body decal of 0 all count as not
            // loaded.
            return
                null != this.skins &&
                null != this.skins.carBody &&
                0 != this.skins.carBody.decal;
        }
        
        /* Points */
        public int GetPoints()
        {
            return this.points;
        }
        
        public void SetPoints(int points)
        {
            // Unlike AddPoints, this does not update maxPoints.
            this.points = points;
        }
        
        public void AddPoints(int points)
        {
            // The result is clamped at zero, and maxPoints follows any new high. Example: with
            // points 30, AddPoints(-50) gives 0. With points 100 and maxPoints 90, AddPoints(20)
            // gives 120 and raises maxPoints to 120.
            this.points = Mathf.Max(this.points + points, 0);
            
            if (this.maxPoints < this.points) {
                this.maxPoints = this.points;
            }
        }
        
        public int GetMaxPoints()
        {
            return this.maxPoints;
        }
        
        public void SetMaxPoints(int maxPoints)
        {
            this.maxPoints = maxPoints;
        }
        
        /* Races */
        public uint GetMultiplayerRaces()
        {
            return this.multiplayerRaces;
        }
        
        public void SetMultiplayerRaces(uint multiplayerRaces)
        {
            this.multiplayerRaces = multiplayerRaces;
            // Invoked on every set, even when the value is unchanged.
            OnMultiplayerRacesChange.Invoke();
        }
        
        public bool DidFinishMultiplayerOnce()
        {
            // True once at least one multiplayer race has been counted.
            return 0 < this.multiplayerRaces;
        }
        
        public void AddMultiplayerRace()
        {
            this.multiplayerRaces += 1;
            OnMultiplayerRacesChange.Invoke();
        }
        
        /* Wins */
        public uint GetWins()
        {
            return this.wins;
        }
        
        public void SetWins(uint wins)
        {
            this.wins = wins;
        }
        
        public uint GetWinStreak()
        {
            return this.winStreak;
        }

        public void SetWinStreak(uint winStreak)
        {
            this.winStreak = winStreak;
        }
        
        public uint GetMaxWinStreak()
        {
            return this.maxWinStreak;
        }
        
        public void SetMaxWinStreak(uint maxWinStreak)
        {
            this.maxWinStreak = maxWinStreak;
        }
        
        public void AddWin()
        {
            this.wins += 1;
            this.winStreak += 1;
            
            // Example: with wins 4, streak 2 and max streak 2, AddWin makes wins 5, streak 3 and
            // max streak 3.
            if (this.maxWinStreak < this.winStreak) {
                this.maxWinStreak = this.winStreak;
            }           
        }
        
        public void AddLose()
        {
            // A loss resets only the current streak; wins and the best streak stay as they are.
            this.winStreak = 0;
        }
        
        /* Registration */
        public ulong GetRegisteredTime(float timeSinceStartup)
        {
            // Adds the whole units elapsed since the timestamp stored by SetRegisteredTime,
            // rounded down. Example: registeredTime 1000 stored at 10.0 and called with 75.6 gives
            // floor(65.6) = 65, so the result is 1065.
            return
                this.registeredTime +
                (uint)Mathf.FloorToInt(timeSinceStartup - this.timeSinceStartup);
        }
        
        public void SetRegisteredTime(ulong registeredTime, float timeSinceStartup)
        {
            // Pairs the registration value with a clock reading, so GetRegisteredTime can advance
            // it using later readings of the same clock.
            this.registeredTime = registeredTime;
            this.timeSinceStartup = timeSinceStartup;
        }
        
        /* Login */
        public bool IsGooglePlay()
        {
            // Reads the live authentication state of Unity's Social local user; no stored field is
            // involved.
            return Social.localUser.authenticated;    
        }
        
        /* Daily Bonus */
        public ushort GetDailyBonusCount()
        {
            return this.dailyBonusCount;
        }
        
        public void SetDailyBonusCount(ushort count)
        {
            this.dailyBonusCount = count;
        }
        
        public uint GetDailyBonusReward()
        {
            return this.dailyBonusReward;
        }
        
        public void SetDailyBonusReward(uint reward)
        {
            this.dailyBonusReward = reward;
        }
        
        /* Trophies */
        public Trophies GetTrophies()
        {
            return this.trophies;
        }
        
        public void SetTrophies(Trophies trophies)
        {
            this.trophies = trophies;
        }
    }
}
