using System;
using UnityEngine;
using SeltaRia.Core;

namespace SeltaRia.Game
{
    /// <summary>
    /// Game-wide tuning: name length, skill colours, the weapon shop, and the first player profile.
    /// </summary>
    [CreateAssetMenu(menuName = "Settings/" + "Game Settings")]
    public class GameSettings : ScriptableObject, ISettings
    {
        public int NameMaxChars = 12;
        public Color SkillColorDisabled = Color.gray;

        public ShopTankGenerationSetting shopTankGenerationSetting = new ShopTankGenerationSetting();
        /// <summary>
        /// One entry per weapon shop slot, slot 1 first.
        /// </summary>
        public ShopTankSlotSetting[] shopTankSlotSettings;
        public int shopTankSlotUpdateTimeInSeconds = 3600;

        // First profile, written when no user file exists.
        public int startCoins;
        public int startGems;
        public int startSkillPoints;
        public int startRaiting;
        public int startIdLevel = 3;
        /// <summary>
        /// Level-0 weapons owned and equipped in the weapon slots, slot 0 first.
        /// </summary>
        public WeaponSetting[] startWeapons;
        /// <summary>
        /// Chests in the lobby slots, slot 0 first.
        /// </summary>
        public ChestSetting[] startChests;
        public StartItem[] startItems;

        [Serializable]
        public class StartItem
        {
            public ItemSetting item;
            public int count;
        }
    }
}
