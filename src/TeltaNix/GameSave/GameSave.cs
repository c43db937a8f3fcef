/*
 * Holds all persistent player state as one object that JsonUtility can turn to and from JSON.
 * Prefs, items and achievements live in private dictionaries for keyed lookup, but JsonUtility
 * does not serialize dictionaries. So OnBeforeSerialize copies their values into the public lists,
 * and OnAfterDeserialize rebuilds the dictionaries from those lists. Each Get method returns the
 * existing entry for a key or creates, registers and returns a new one, so an entry exists only
 * once something has asked for it. PlayerLog tracks a daily login count and reward claims by
 * comparing date strings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TeltaNix.GameSave
{
    [System.Serializable]
    public class UltraRewardClaimHistory
    {
        public bool isShopItem;
        public string shopCategoryName = string.Empty;
        public string shopItemId = string.Empty;
        public int customizeItemIndex = -1;
    }

    [System.Serializable]
    public class PlayerLog
    {
        public string logDate;
        public int logTimes;

        public string claimDate;
        public int claimTimes;

        /// <summary>
        /// Appended to by both ultra-reward claim methods and never trimmed here.
        /// </summary>
        public List<UltraRewardClaimHistory> ultraRewardClaimHistories;

        /// <summary>
        /// Uses the current culture's short date format, so logDate and claimDate hold whatever
        /// string that culture produced and are compared only as text.
        /// </summary>
        public string today {
            get {
                return DateTime.Now.ToShortDateString();
            }
        }

        private bool hasSigned {
            get { return today.Equals(logDate); }
        }

        public bool hasClaimed {
            get { return today.Equals(claimDate); }
        }

        public PlayerLog(){
            logDate = string.Empty;
            logTimes = 0;

            claimDate = string.Empty;
            claimTimes = 0;

            ultraRewardClaimHistories = new List<UltraRewardClaimHistory>();
        }

        /// <summary>
        /// Counts at most one login per calendar day, because a second call on the same date finds
        /// hasSigned true and changes nothing. Example: logDate "" and logTimes 0 become today's
        /// string and 1, and a later call that day leaves them as they are.
        /// </summary>
        public void Log()
        {
            if (!hasSigned)
            {
                logDate = today;
                logTimes += 1;
            }
        }

        /// <summary>
        /// Records unconditionally, so a second claim on one day still adds to claimTimes;
        /// hasClaimed is how a caller can tell a claim already happened today.
        /// </summary>
        public void Claim()
        {
            claimDate = today;
            claimTimes += 1;
        }

        /// <summary>
        /// The index string is stored as shopItemId, and customizeItemIndex keeps its default of -1
        /// on shop records.
        /// </summary>
        public void ClaimUltraRewardFromShop(string category, string index)
        {
            claimDate = today;
            claimTimes += 1;

            UltraRewardClaimHistory record = new UltraRewardClaimHistory();

            record.isShopItem = true;
            record.shopCategoryName = category;
            record.shopItemId = index;
            ultraRewardClaimHistories.Add(record);
        }

        public void ClaimUltraRewardFromCustomize(int index)
        {
            claimDate = today;
            claimTimes += 1;

            UltraRewardClaimHistory record = new UltraRewardClaimHistory();
            record.isShopItem = false;
            record.customizeItemIndex = index;
            ultraRewardClaimHistories.Add(record);
        }
    }

    [System.Serializable]
    public class UserPref
    {
        public string key;
        public float value;

        public UserPref(string key, float value)
        {
            this.key = key;
            this.value = value;
        }
    }

    [System.Serializable]
    public class ItemSave
    {
        public string id;
        public bool active;
        public bool unlocked;
        public bool notable;
        public int level = 1;

        public ItemSave(string id)
        {
            this.id = id;
            this.active = false;
            this.level = 1;
            this.unlocked = false;
            notable = true;
        }
    }

    [System.Serializable]
    public class GameSave : ISerializationCallbackReceiver
    {
        public string _playerId;
        public bool _noAds;
        public PlayerLog _playerLog;

        public List<UserPref> prefs;

        private Dictionary<string, UserPref> prefDictionary;

        public List<ItemSave> items;

        private Dictionary<string, ItemSave> itemDictionary;

        public List<AchievementSave> achievements;
        private Dictionary<string, AchievementSave> achievementDictionary;

        /// <summary>
        /// Pref keys whose value of exactly 1 marks ads as removed; the noAds getter checks them in
        /// this order.
        /// </summary>
        private string[] noAdsProducts = { "noads", "package1", "package2" };

        public string playerId
        {
            get { return _playerId; }
            set
            {
                _playerId = value;
            }
        }

        public bool noAds
        {
            // Once _noAds is true, every later read returns true. Otherwise each product pref is
            // fetched with default 0, which also creates and stores any missing one, and the first
            // pref equal to 1 caches true. Setting false does not reset those prefs, so a later
            // read can turn it back to true.
            get {
                if (_noAds)
                {
                    return _noAds;
                }
                else
                {
                    foreach (var product in noAdsProducts)
                    {
                        var pref = GetUserPref(product, 0);

                        if (pref.value == 1)
                        {
                            _noAds = true;
                            break;
                        }
                    }

                    return _noAds;
                }
            }
            set
            {
                _noAds = value;
            }
        }

        public PlayerLog playerLog {
            get { return _playerLog; }
            set{ _playerLog = value; }
        }

        public GameSave()
        {
            this.playerId = String.Empty;
            this.noAds = false;
            this.playerLog = new PlayerLog();
            prefDictionary = new Dictionary<string, UserPref>();
            itemDictionary = new Dictionary<string, ItemSave>();
            achievementDictionary = new Dictionary<string, AchievementSave>();
        }

        public PlayerLog GetPlayerLog() {
            return this.playerLog;
        }

        /// <summary>
        /// The value argument is only the default for a new key; an existing pref comes back
        /// unchanged. Example: GetUserPref("a", 5) then GetUserPref("a", 9) both return the same
        /// object, with value 5.
        /// </summary>
        public UserPref GetUserPref(string key, float value)
        {
            UserPref userPref;

            if (!prefDictionary.TryGetValue(key, out userPref))
            {
                userPref = new UserPref(key, value);
                prefDictionary.Add(key, userPref);
            }

            return userPref;
        }

        public ItemSave GetItemSave(string id)
        {
            ItemSave itemSave;

            if (!itemDictionary.TryGetValue(id, out itemSave))
            {
                itemSave = new ItemSave(id);
                itemDictionary.Add(id, itemSave);
            }

            return itemSave;
        }

        public AchievementSave GetAchievementSave(string id)
        {
            AchievementSave achievementSave;

            if (!achievementDictionary.TryGetValue(id, out achievementSave))
            {
                achievementSave = new AchievementSave(id);

                achievementDictionary.Add(id, achievementSave);
            }

            return achievementSave;
        }

        public void OnBeforeSerialize()
        {
            LevelDataSerialize();
        }

        public void OnAfterDeserialize()
        {
            LevelDataDeserialize();
        }

        private void LevelDataSerialize()
        {
            // ToList builds fresh lists, but the UserPref, ItemSave and AchievementSave objects in
            // them are the same ones the dictionaries hold.
            this.prefs = prefDictionary.Values.ToList();
            this.items = itemDictionary.Values.ToList();
            this.achievements = achievementDictionary.Values.ToList();
        }

        /// <summary>
        /// ToDictionary throws on a repeated key, so lists loaded from JSON must have unique keys
        /// and ids. The lists are then cleared, leaving the dictionaries as the only working copy
        /// until the next serialize.
        /// </summary>
        private void LevelDataDeserialize()
        {
            this.prefDictionary = this.prefs.ToDictionary(e => e.key);
            this.prefs.Clear();

            this.itemDictionary = this.items.ToDictionary(e => e.id);
            this.items.Clear();

            this.achievementDictionary = this.achievements.ToDictionary(e => e.id);
            this.achievements.Clear();
        }
    }
}
