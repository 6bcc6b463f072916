/*
 * Serializable startup reply that bundles the required game version, tracks, trophies, coins and
 * advert flag. It also carries daily bonus settings, customizations and skins, server timestamps,
 * fuel values, free coin timing, sales timing and push user records. IsGameVersionCurrent checks
 * the version against the running build.
 */
using System;
using NordaVel.Customizations;
using UnityEngine;

namespace NordaVel
{
    [Serializable]
    public class UserIntroResponseData
    {
        [Serializable]
        public class DailyBonusConfig
        {
            public uint day_1;
            public uint day_2;
            public uint day_3;
            public uint day_4;
            public uint day_5;
        }

        public string game_version;
        public UserIntroTracksResponseData[] tracks;
        public UserTrophiesResponseData trophies;
        public uint coins;
        public bool show_adverts;
        public DailyBonusConfig daily_bonus_config;
        public ushort daily_bonus_count;
        public uint daily_bonus_value;
        public UnlockedFetcher.ResponseData customizations;
        public CustomizationFetcher.ResponseData skins;
        /// <summary>
        /// Both timestamps are unsigned 64-bit values.
        /// </summary>
        public ulong now;
        public ulong registered;
        public bool fuel_init;
        public byte fuel_amount;
        public byte fuel_capacity;
        public ushort free_fuel_after;
        public ushort free_coins_amount;
        public uint free_coins_after;
        public uint sales_duration;
        public uint sales_after;
        public uint sales_custom_cooldown;
        public uint sales_random_cooldown;
        /// <summary>
        /// The only floating-point field in the reply.
        /// </summary>
        public float sales_next_tier_chance;
        public uint user_id;
        public OneSignalUser[] onesignal;

        // An empty version means the server does not require a particular client build.
        public bool IsGameVersionCurrent()
        {
            // Application.version is the version string set in the Unity player settings. The
            // comparison is exact, so "1.2" does not match "1.2.0".
            return string.IsNullOrEmpty(game_version) || game_version == Application.version;
        }
    }
}
