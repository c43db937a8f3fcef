/*
 * Declares the serializable data shapes edited in the Inspector and a GameSettings asset that
 * groups them. The asset holds scene names, remote host settings, screen prefabs, categories,
 * switchers, currencies, shop items and reward setups. Its one runtime behaviour is switcher
 * lookup: Init copies the switchers array into a dictionary keyed by type, and IsSwitcherOn reads
 * from it, so Init must run before the first lookup.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using TeltaNix.UI;
using TeltaNix.Shop;
using TeltaNix.Spread;
using TeltaNix.Bridge;

namespace TeltaNix.Manager
{
    [System.Serializable]
    public class CategoryInfo
    {
        public string categoryName;
        public GameObject[] levelObjects;

        public bool unlimitLevel;
        public int levelUnlockStep = 5; // 5 levels per step
    }

    [System.Serializable]
    public class Switcher
    {
        public SwitcherType type;
        public bool value;
    }

    [System.Serializable]
    public class Currency
    {
        public string name;
        public Sprite icon;
    }

    [System.Serializable]
    public class RewardCurrency
    {
        public int currencyIndex;
        public int count;
    }

    [System.Serializable]
    public class SpinRewardCurrency : RewardCurrency
    {
        public int weight;
    }

    [System.Serializable]
    public class SpecialItem
    {
        public Sprite icon;
        public string name;
    }

    [System.Serializable]
    public class DailyReward
    {
        public RewardCurrency[] rewardCurrencies;
        public bool ultraRewardFromShopItems;
        public SpecialItem[] specialItems;
    }

    [System.Serializable]
    public class SpinWheel
    {
        public SpinRewardCurrency[] rewardCurrencies;
        public bool ultraRewardFromShopItems;
        public SpecialItem[] specialItems;
    }

    /// <summary>
    /// CreateAssetMenu adds a TeltaNix/GameSettings entry to the editor's Create menu for making
    /// instances of this asset.
    /// </summary>
    [CreateAssetMenu(menuName = "TeltaNix/GameSettings")]
    public class GameSettings : ScriptableObject
    {
        /// <summary>
        /// Header only labels the Inspector groups and changes no data.
        /// </summary>
        [Header("Game Info")] 
        public string gameId = "";
        public string mainSceneName = "Main";
        public string gameSceneName = "Game";

        [Header("Ads Config")]
        public string adsHostZhUrl = "http://www.adhost.example/ads/update.php";
        public string adsHostEnUrl = "http://www.adhost.example/ads/update.php";
        public string adsChannel = "";

        [Header("Spread Config")]
        public string spreadHostZhUrl = "http://www.adhost.example/spread/update.php";
        public string spreadHostEnUrl = "http://www.adhost.example/spread/update.php";

        [Header("Game Screens")]
        public ConfirmCanvasController confirmUnlockLevelScreenPrefab;
        public ConfirmCanvasController confirmRemoveAdsScreenPrefab;
        public DailyRewardController dailyRewardScreenPrefab;
        public ConfirmCanvasController confirmSpinWheelScreenPrefab;
        public SpinWheelController spinWheelScreenPrefab;   
        public RewardScreenController rewardScreenPrefab;      
        public SpreadViewController spreadViewScreenPrefab;
        public TutorialController tutorialScreenPrefab;

        [Header("Category Setting")]
        public CategoryInfo[] gameCategory;

        [Header("Game Switchers")]
        public Switcher[] switchers;

        [Header("Game Currencies")]
        public Currency[] currencies;

        [Header("Shop Items")]
        public ItemCategory[] shopItems;

        [Header("Daily Reward Setting")]
        public DailyReward dailyRewardSetting;

        [Header("Spin Wheel Setting")]
        public SpinWheel spinWheelSetting;

        public AdsConfig adsConfig;
        public MarketInfo marketInfo;
        public SpreadConfig spreadConfig;

        /// <summary>
        /// Private and unmarked, so Unity leaves it out of the asset, and it stays null until Init
        /// runs.
        /// </summary>
        Dictionary<SwitcherType, Switcher> switcherDictionary;

        /// <summary>
        /// Dictionary.Add throws on a second switcher with the same type, so each type may appear
        /// only once in the array. Calling Init again rebuilds the dictionary from scratch.
        /// </summary>
        public void Init()
        {
            switcherDictionary = new Dictionary<SwitcherType, Switcher>();

            foreach (var pair in switchers)
            {
                switcherDictionary.Add(pair.type, pair);
            }
        }

        /// <summary>
        /// A type with no entry in the switchers array reads as off. Example: if switchers holds
        /// only one type, set to true, that type returns true and every other type returns false.
        /// </summary>
        public bool IsSwitcherOn(SwitcherType type)
        {
            Switcher s;
            if(switcherDictionary.TryGetValue(type, out s))
            {
                return s.value;
            }

            return false;
        }
    }
}
