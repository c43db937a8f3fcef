/*
 * Central game manager that outlives scene loads. The first instance adds the save, localization,
 * web, analytics, ads, shop, spread and audio components to its own object and publishes most of
 * them through static fields for other code. It tracks the selected category and level from
 * GameEvent notifications. It stores progress in save-manager prefs: a level counts as completed
 * when its pref equals 1, and each category has an unlock-progress pref that grows by
 * levelUnlockStep. It also keeps currency balances, opens screens under UICanvas and counts down
 * the ad-free time earned by a rewarded video. The settings properties just read the GameSettings
 * asset set in the inspector.
 */
using System;
using UnityEngine;

using TeltaNix.Utils;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Analytics;
using TeltaNix.Bridge;
using TeltaNix.Shop;
using TeltaNix.Spread;
using TeltaNix.Audio;
using TeltaNix.UI;

namespace TeltaNix.Manager
{
    public class DALDANOManager : Singleton<DALDANOManager>
    {
        #region Fields

        public GameSettings gameSettings;
        public Canvas UICanvas;

        /// <summary>
        /// Filled in Awake by the first instance and cleared in its OnDestroy, so code that reaches
        /// them before the manager wakes or after it is destroyed gets null.
        /// </summary>
        public static GameSaveManager gameSaveManager;
        public static LocalizationManager localizationManager;
        public static WebRequest webRequest;
        public static AnalyticsManager analyticsManager;
        public static AdsManager adsManager;
        public static ShopManager shopManager;
        public static SpreadManager spreadManager;

        /// <summary>
        /// category indexes gameCategory and level indexes that category's levels. They change only
        /// in the GameEvent handlers, FindNextLevel and ForwardLevel.
        /// </summary>
        public int category { get; private set; }
        public int level { get; private set; }
        /// <summary>
        /// Seconds left of the ad-free period earned by a rewarded video. It counts down in Update
        /// and stops at 0.
        /// </summary>
        public float noAdsTimer { get; private set; }

        #endregion

        #region Settings

        public string gameScene { get { return gameSettings.gameSceneName; } }
        public string gameId { get { return gameSettings.gameId; } }
        public string adsChannel { get { return gameSettings.adsChannel; } }
        public AdsConfig adsConfig { get { return gameSettings.adsConfig; } }
        public MarketInfo marketInfo { get { return gameSettings.marketInfo; } }
        public SpreadConfig spreadConfig { get { return gameSettings.spreadConfig; } }
        public Currency[] currencies { get { return gameSettings.currencies; } }
        public ItemCategory[] shopItems { get { return gameSettings.shopItems; } }
        public CategoryInfo[] gameCategory { get { return gameSettings.gameCategory; } }

        /// <summary>
        /// Picks the Chinese URL only when the localization manager exists and detected Chinese.
        /// Before Awake, or after OnDestroy, the English URL is returned.
        /// </summary>
        public string adsHostUrl
        {
            get { return localizationManager != null && localizationManager.isChinese ? gameSettings.adsHostZhUrl : gameSettings.adsHostEnUrl; }
        }

        public string spreadHostUrl
        {
            get { return localizationManager != null && localizationManager.isChinese ? gameSettings.spreadHostZhUrl : gameSettings.spreadHostEnUrl; }
        }

        public bool IsOn(SwitcherType type)
        {
            return gameSettings.IsSwitcherOn(type);
        }

        #endregion

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();
            // A later copy finds another object in instance and stops here, so the components and
            // statics come only from the first manager.
            if (instance != this)
            {
                return;
            }

            DontDestroyOnLoad(gameObject);
            // AddComponent runs each new component's Awake at once on an active object, so
            // settings are initialised before any of them. Each static field is assigned only
            // after its component's Awake returns, so a component reading these statics in its
            // Awake sees null for itself and for those added after it.
            gameSettings.Init();

            gameSaveManager = gameObject.AddComponent<GameSaveManager>();
            localizationManager = gameObject.AddComponent<LocalizationManager>();
            webRequest = gameObject.AddComponent<WebRequest>();
            analyticsManager = gameObject.AddComponent<AnalyticsManager>();
            adsManager = gameObject.AddComponent<AdsManager>();
            shopManager = gameObject.AddComponent<ShopManager>();
            spreadManager = gameObject.AddComponent<SpreadManager>();
            gameObject.AddComponent<AudioPlayer>();
        }

        private void OnEnable()
        {
            // Duplicates never subscribe, and OnDisable mirrors this check, so each GameEvent is
            // handled exactly once.
            if (instance != this)
            {
                return;
            }
            GameEvent.CategorySelected += OnCategorySelected;
            GameEvent.LevelSelected += OnLevelSelected;
            GameEvent.GameStarted += OnGameStarted;
            GameEvent.LevelFail += OnLevelFail;
            GameEvent.ToastPoped += OnToastPoped;
        }

        private void OnDisable()
        {
            if (instance != this)
            {
                return;
            }
            GameEvent.CategorySelected -= OnCategorySelected;
            GameEvent.LevelSelected -= OnLevelSelected;
            GameEvent.GameStarted -= OnGameStarted;
            GameEvent.LevelFail -= OnLevelFail;
            GameEvent.ToastPoped -= OnToastPoped;
        }

        private void Update()
        {
            if (noAdsTimer > 0f)
            {
                // Uses unscaled time, so the countdown continues while Time.timeScale is 0. With
                // 30 s left and a 0.5 s frame, 29.5 s remain; the result is clamped at 0.
                noAdsTimer = Mathf.Max(0f, noAdsTimer - Time.unscaledDeltaTime);
            }
        }

        protected override void OnDestroy()
        {
            // Only the primary instance clears the statics, so destroying a duplicate leaves the
            // live manager's references in place.
            if (instance == this)
            {
                gameSaveManager = null;
                localizationManager = null;
                webRequest = null;
                analyticsManager = null;
                adsManager = null;
                shopManager = null;
                spreadManager = null;
            }
            base.OnDestroy();
        }

        #endregion

        #region Levels

        public int progress
        {
            get { return CountCompletedLevels(category); }
        }

        /// <summary>
        /// Completed levels summed over every category: 3 in category 0 and 2 in category 1 give 5.
        /// </summary>
        public int stars
        {
            get
            {
                int count = 0;
                for (int c = 0; c < gameCategory.Length; c++)
                {
                    count += CountCompletedLevels(c);
                }
                return count;
            }
        }

        public void CompleteLevel()
        {
            // Sets the current level's pref to 1 and saves at once. Analytics is told only when
            // that component exists.
            gameSaveManager.GetUserPref(LevelId(category, level)).value = 1;
            gameSaveManager.SaveData();
            if (analyticsManager)
            {
                analyticsManager.MissionComplete(LevelId(category, level));
            }
        }

        /// <summary>
        /// Starts at 0 and steps past completed levels. In a limited category it stops at the last
        /// level even if that level is completed: with 5 levels all done, level becomes 4. With
        /// levels 0 and 1 done, it becomes 2. Unlimited categories have no upper bound.
        /// </summary>
        public void FindNextLevel()
        {
            CategoryInfo info = gameCategory[category];
            int next = 0;
            while (IsLevelCompleted(category, next) && (info.unlimitLevel || next < info.levelObjects.Length - 1))
            {
                next++;
            }
            level = next;
        }

        public void ForwardLevel()
        {
            CategoryInfo info = gameCategory[category];
            // At the last level of a limited category, level stays where it is.
            if (info.unlimitLevel || level < info.levelObjects.Length - 1)
            {
                level++;
            }
        }

        public bool IsLevelLocked(int level)
        {
            // Compares the argument, not the current-level property, with the category's unlock
            // progress: progress 10 locks level 10 and above.
            return level >= UnlockProgress(category).value;
        }

        public void ConfirmUnlockLevel(Action<bool> callback)
        {
            ConfirmCanvasController screen = Instantiate(gameSettings.confirmUnlockLevelScreenPrefab, UICanvas.transform);
            // On confirmation the unlock progress grows by levelUnlockStep (10 becomes 20 with a
            // step of 10) and is saved. The callback hears the answer either way.
            screen.Setup(confirmed =>
            {
                if (confirmed)
                {
                    UnlockProgress(category).value += gameCategory[category].levelUnlockStep;
                    gameSaveManager.SaveData();
                }
                if (callback != null)
                {
                    callback(confirmed);
                }
            });
        }

        #endregion

        #region Currency

        public int GetCurrency(int index)
        {
            return (int)CurrencyPref(index).value;
        }

        public void UpdateCurrency(int amount, int index)
        {
            // amount may be negative: a balance of 50 with amount -20 leaves 30. The manager saves
            // first, then tells CurrencyUpdated listeners the new balance and index.
            UserPref pref = CurrencyPref(index);
            pref.value += amount;
            gameSaveManager.SaveData();
            if (GameEvent.CurrencyUpdated != null)
            {
                GameEvent.CurrencyUpdated((int)pref.value, index);
            }
        }

        public void ConsumeCurrency(int cost, int index)
        {
            // Spends through UpdateCurrency with the cost negated, so saving and the event happen
            // exactly as for a gain.
            UpdateCurrency(-cost, index);
        }

        #endregion

        #region Screens

        public bool hasTutorialShown
        {
            // This flag lives in PlayerPrefs, not in the save manager. ShowTutorial sets it once
            // the tutorial screen reports back, whatever the result.
            get { return PlayerPrefs.GetInt(Constants.PREF_KEY_TUTORIAL_SHOWN, 0) == 1; }
        }

        public void ShowTutorial(Action<bool> callback = null)
        {
            TutorialController screen = Instantiate(gameSettings.tutorialScreenPrefab, UICanvas.transform);
            screen.Setup(result =>
            {
                PlayerPrefs.SetInt(Constants.PREF_KEY_TUTORIAL_SHOWN, 1);
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        public bool noAds
        {
            get { return gameSaveManager.noAds; }
        }

        public void ConfirmRemoveAds()
        {
            ConfirmCanvasController screen = Instantiate(gameSettings.confirmRemoveAdsScreenPrefab, UICanvas.transform);
            // Confirmed with no video ready gives only a no-video toast. Confirmed with a video
            // ready: a full view starts the ad-free timer and raises NoAdsWithVideo, while an
            // unfinished view shows a toast. Declining does nothing.
            screen.Setup(confirmed =>
            {
                if (confirmed && !adsManager.IsRewardedVideoAdReady())
                {
                    if (GameEvent.ToastPoped != null)
                    {
                        GameEvent.ToastPoped(localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_NO_VIDEO));
                    }
                }
                else if (confirmed)
                {
                    adsManager.ShowRewardedVideoAd(rewarded =>
                    {
                        if (rewarded)
                        {
                            noAdsTimer = Constants.NoAdsWithVideoDuration;
                            if (GameEvent.NoAdsWithVideo != null)
                            {
                                GameEvent.NoAdsWithVideo();
                            }
                        }
                        else if (GameEvent.ToastPoped != null)
                        {
                            GameEvent.ToastPoped(localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_VIDEO_NOT_FINISH));
                        }
                    });
                }
            });
        }

        public void ShowDailyReward()
        {
            Instantiate(gameSettings.dailyRewardScreenPrefab, UICanvas.transform).Open();
        }

        public void ShowSpinWheel()
        {
            Instantiate(gameSettings.spinWheelScreenPrefab, UICanvas.transform).Open();
        }

        public void ShowRewardScreen(Sprite sprite, int count, Action callback)
        {
            Instantiate(gameSettings.rewardScreenPrefab, UICanvas.transform).ShowReward(sprite, count, null, callback);
        }

        public void ShowRewardScreen(int currencyIndex, int count, Action callback)
        {
            Instantiate(gameSettings.rewardScreenPrefab, UICanvas.transform).ShowReward(currencyIndex, count, callback);
        }

        public void RateUs()
        {
            // Opens this app's store page by its identifier through the Android market scheme.
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        #endregion

        #region Private Event Methods

        private void OnCategorySelected(int index)
        {
            // Choosing a category also jumps to its first uncompleted level, so a LevelSelected
            // event must follow CategorySelected to pick a different level.
            category = index;
            FindNextLevel();
        }

        private void OnLevelSelected(int index)
        {
            level = index;
        }

        private void OnGameStarted()
        {
            if (analyticsManager)
            {
                analyticsManager.MissionBegin(LevelId(category, level));
            }
        }

        private void OnLevelFail(string reason)
        {
            if (analyticsManager)
            {
                analyticsManager.MissionFail(LevelId(category, level), reason);
            }
        }

        private void OnToastPoped(string text)
        {
            // Toasts are shown by calling the Java object's showToast method; when no object is
            // returned, nothing is shown.
            AndroidJavaObject activity = DALDANOUtils.GetAndroidJavaObject();
            if (activity != null)
            {
                activity.Call("showToast", text);
            }
        }

        #endregion

        #region Private Methods

        private string LevelId(int category, int level)
        {
            // The same formatted key serves as the completion pref key and as the analytics
            // mission id.
            return string.Format(Constants.SAVE_FORMAT_LEVEL, category, level);
        }

        private bool IsLevelCompleted(int category, int level)
        {
            return gameSaveManager.GetUserPref(LevelId(category, level)).value == 1;
        }

        private int CountCompletedLevels(int category)
        {
            CategoryInfo info = gameCategory[category];
            // An unlimited category counts up to the larger of its authored level count and its
            // unlock progress: 5 levels with progress 12 check levels 0 to 11. A limited category
            // checks only its authored levels.
            int levels = info.unlimitLevel ? Mathf.Max(info.levelObjects.Length, (int)UnlockProgress(category).value) : info.levelObjects.Length;
            int count = 0;
            for (int l = 0; l < levels; l++)
            {
                if (IsLevelCompleted(category, l))
                {
                    count++;
                }
            }
            return count;
        }

        private UserPref UnlockProgress(int category)
        {
            // Reads the category's unlock-progress pref, passing levelUnlockStep as the second
            // argument to GetUserPref.
            return gameSaveManager.GetUserPref(string.Format(Constants.SAVE_FORMAT_CATEGORY_UNLOCK_PROGRESS, category), gameCategory[category].levelUnlockStep);
        }

        private UserPref CurrencyPref(int index)
        {
            return gameSaveManager.GetUserPref(string.Format(Constants.SAVE_FORMAT_CURRENCY, index));
        }

        #endregion
    }
}
