/*
 * Runs the daily reward screen. Open fills the item row with one cell per entry of
 * rewardCurrencies and plays the canvas tween. When ultra rewards from shop items are on and a
 * locked item exists, the last cell shows that item instead. Claim does nothing while the player
 * log reports hasClaimed. Otherwise it grants that day's reward, saves and raises
 * DailyRewardClaimed. CloseDailyReward plays a click and tweens out, then runs the callback, sends
 * ScreenDismissed to parents and destroys the screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TeltaNix.Manager;
using TeltaNix.Audio;
using TeltaNix.GameSave;

namespace TeltaNix.UI
{
    public class DailyRewardController : MonoBehaviour
    {
        #region Fields

        public TweeningCanvas tweeningCanvas;
        public Transform itemRoot;
        public GameObject itemPrefab;

        private Action callback;

        private Shop.Item ultraRewardItem;

        #endregion

        #region Public Methods

        public void Open(Action callback = null)
        {
            this.callback = callback;

            SetupItems();

            if (tweeningCanvas != null)
            {
                tweeningCanvas.Open();
            }
        }

        public void CloseDailyReward()
        {
            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(UnityEngine.Random.Range(0.6f, 0.8f));
            }

            // Without a tweening canvas the screen stays open and the callback is not run.
            if (tweeningCanvas != null)
            {
                tweeningCanvas.Close(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }

                    SendMessageUpwards("ScreenDismissed", this);

                    Destroy(gameObject);
                });
            }
        }

        public void Claim()
        {
            PlayerLog playerLog = DALDANOManager.gameSaveManager.GetPlayerLog();
            if (playerLog.hasClaimed)
            {
                return;
            }

            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            DailyReward setting = DALDANOManager.instance.gameSettings.dailyRewardSetting;
            // Days cycle through the reward list: with 7 rewards, claimTimes 8 gives day 1.
            int day = playerLog.claimTimes % setting.rewardCurrencies.Length;

            // The last day gives the shop item chosen in SetupItems, so this branch depends on
            // Open having run first. When no item was found, that day's currency reward is given
            // as on any other day.
            if (day == setting.rewardCurrencies.Length - 1 && setting.ultraRewardFromShopItems && ultraRewardItem != null)
            {
                ultraRewardItem.SetEnable(true, false);
                playerLog.ClaimUltraRewardFromShop(ultraRewardItem.category, ultraRewardItem.id);

                DALDANOManager.instance.ShowRewardScreen(ultraRewardItem.sprite, 1, null);
            }
            else
            {
                RewardCurrency reward = setting.rewardCurrencies[day];

                DALDANOManager.instance.UpdateCurrency(reward.count, reward.currencyIndex);
                DALDANOManager.instance.ShowRewardScreen(reward.currencyIndex, reward.count, null);
                playerLog.Claim();
            }

            // Saved after both branches, so the recorded claim persists.
            DALDANOManager.gameSaveManager.SaveData();

            if (GameEvent.DailyRewardClaimed != null)
            {
                GameEvent.DailyRewardClaimed(day);
            }
        }

        #endregion

        #region Private Methods

        private void SetupItems()
        {
            DailyReward setting = DALDANOManager.instance.gameSettings.dailyRewardSetting;

            // Reset on every Open, so an item chosen by an earlier Open is not reused.
            ultraRewardItem = null;
            if (setting.ultraRewardFromShopItems && DALDANOManager.shopManager)
            {
                ultraRewardItem = DALDANOManager.shopManager.FindFirstLockedItem();
            }

            for (int i = 0; i < setting.rewardCurrencies.Length; i++)
            {
                GameObject item = Instantiate(itemPrefab, itemRoot);

                if (i == setting.rewardCurrencies.Length - 1 && ultraRewardItem != null)
                {
                    item.GetComponentInChildren<Image>().sprite = ultraRewardItem.sprite;
                    // The shop item is always granted as one piece.
                    item.GetComponentInChildren<Text>().text = "1";
                }
                else
                {
                    RewardCurrency reward = setting.rewardCurrencies[i];

                    item.GetComponentInChildren<Image>().sprite = DALDANOManager.instance.gameSettings.currencies[reward.currencyIndex].icon;
                    item.GetComponentInChildren<Text>().text = reward.count.ToString();
                }
            }
        }

        #endregion
    }
}
