/*
 * Runs a prize wheel: it labels each slot from the spin wheel settings, picks a slot by weighted
 * chance, rotates wheelRoot so that slot lands, and then pays out either a currency reward or a
 * locked shop item placed on the last slot. Open stores a callback and fills the wheel, Spin
 * spends one ticket before DoSpin, and CloseSpinWheel runs the callback, notifies ancestors and
 * destroys the object once the canvas has closed. CurrencyUpdated events for the ticket currency
 * swap between the ticket button and the video button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using TeltaNix.Manager;
using TeltaNix.Audio;
using TeltaNix.Currency;

namespace TeltaNix.UI
{
    public class SpinWheelController : MonoBehaviour
    {
        #region Fields

        public int ticketCurrencyIndex = 1;

        public TweeningCanvas tweeningCanvas;
        public Transform wheelRoot;
        public GameObject[] items;
        public Button ButtonWithVideo;
        public Button ButtonWithTicket;
        public AudioClip spinWheelClip;

        private Action callback;

        /// <summary>
        /// Set by SetupWheel to the shop item shown on the last slot, or null when that slot shows
        /// a currency.
        /// </summary>
        private Shop.Item ultraRewardItem;

        #endregion

        #region Unity Methods

        private void OnEnable()
        {
            UpdateSpinButton();

            GameEvent.CurrencyUpdated += OnCurrencyUpdated;
        }

        private void OnDisable()
        {
            GameEvent.CurrencyUpdated -= OnCurrencyUpdated;
        }

        #endregion

        #region Public Methods

        public void Open(Action callback = null)
        {
            this.callback = callback;

            SetupWheel();

            if (tweeningCanvas != null)
            {
                tweeningCanvas.Open();
            }
        }

        public void CloseSpinWheel()
        {
            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(UnityEngine.Random.Range(0.6f, 0.8f));
            }

            if (tweeningCanvas != null)
            {
                // Everything after closing runs inside this callback, so with no tweeningCanvas
                // the stored callback is never invoked and the object is not destroyed.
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

        public void Spin()
        {
            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            DALDANOManager.instance.UpdateCurrency(-1, ticketCurrencyIndex);

            DoSpin();
        }

        public void DoSpin()
        {
            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(spinWheelClip, 1.0f, false);
            }

            int index = FindItemByWeight();

            // Slots are 45 degrees apart and the wheel turns the negative way, with the fixed 2000
            // adding about five and a half turns. For index 2 the target is -(2000 + 2.5 + 90) =
            // -2092.5 degrees.
            float angle = -(2000 + 2.5f + (index * 45));

            // FastBeyond360 makes the tween travel the whole angle instead of the shortest route;
            // OutQuart over 5.5 seconds slows the wheel sharply near the end.
            wheelRoot.DORotate(new Vector3(0, 0, angle), 5.5f, RotateMode.FastBeyond360).SetEase(Ease.OutQuart).SetUpdate(true)
                .OnStart(() =>
                {
                    DisableButtons();

                    // The end angle is absolute, so where the wheel stops depends only on index;
                    // this reset fixes the starting pose at 360 - 22.5 - 180 = 157.5 degrees.
                    wheelRoot.localRotation = Quaternion.Euler(0, 0, 360 - 22.5f - 180);
                })
                .OnComplete(() =>
                {
                    // The last slot pays the shop item only when SetupWheel found one; otherwise
                    // it pays its currency entry like any other slot.
                    if (index == (items.Length - 1) && DALDANOManager.instance.gameSettings.spinWheelSetting.ultraRewardFromShopItems && ultraRewardItem != null)
                    {
                        ultraRewardItem.SetEnable(true, false);

                        DALDANOManager.instance.ShowRewardScreen(ultraRewardItem.sprite, 1, () =>
                        {
                            // Re-running SetupWheel after the reward screen refreshes the last
                            // slot with whatever FindFirstLockedItem now returns.
                            SetupWheel();
                        });
                    }
                    else
                    {
                        SpinRewardCurrency reward = DALDANOManager.instance.gameSettings.spinWheelSetting.rewardCurrencies[index];

                        DALDANOManager.instance.ShowRewardScreen(reward.currencyIndex, reward.count, null);
                        DALDANOManager.instance.UpdateCurrency(reward.count, reward.currencyIndex);
                    }

                    // Buttons disabled in OnStart come back only here.
                    EnableButtons();
                });
        }

        /// <summary>
        /// Walks cumulative weights: with weights 5, 3, 2 the total is 10 and randomNum is 0 to 9;
        /// randomNum 6 fails 6 &lt; 5, then passes 6 &lt; 8, giving index 1. Returns -1 when
        /// nothing matches, as with an empty array or all weights zero.
        /// </summary>
        private int FindItemByWeight()
        {
            SpinRewardCurrency[] rewards = DALDANOManager.instance.gameSettings.spinWheelSetting.rewardCurrencies;

            int totalWeight = 0;
            for (int i = 0; i < rewards.Length; i++)
            {
                totalWeight += rewards[i].weight;
            }

            int randomNum = UnityEngine.Random.Range(0, totalWeight);

            int currentWeight = 0;
            for (int i = 0; i < rewards.Length; i++)
            {
                if (randomNum < rewards[i].weight + currentWeight)
                    return i;
                currentWeight += rewards[i].weight;
            }

            return -1;
        }

        #endregion

        #region Private Event Methods

        private void OnCurrencyUpdated(int amount, int index)
        {
            if (ticketCurrencyIndex == index)
            {
                UpdateSpinButton();
            }
        }

        #endregion

        #region Private Methods

        private void SetupWheel()
        {
            if (DALDANOManager.IsInstanceExists)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    // Only the last slot can show a shop item, and only when the setting is on and
                    // a shop manager exists; if no locked item is found, the slot falls through to
                    // its currency entry.
                    if (DALDANOManager.instance.gameSettings.spinWheelSetting.ultraRewardFromShopItems && i == items.Length - 1 && DALDANOManager.shopManager)
                    {
                        ultraRewardItem = DALDANOManager.shopManager.FindFirstLockedItem();
                        if (ultraRewardItem != null)
                        {
                            items[i].GetComponentInChildren<Image>().sprite = ultraRewardItem.sprite;
                            items[i].GetComponentInChildren<Text>().text = "1";

                            // This is the last slot, so returning skips only its currency labels.
                            return;
                        }
                    }
                    else
                    {
                        ultraRewardItem = null;
                    }

                    // Slots match rewardCurrencies by position, so that array needs at least
                    // items.Length entries.
                    SpinRewardCurrency reward = DALDANOManager.instance.gameSettings.spinWheelSetting.rewardCurrencies[i];

                    items[i].GetComponentInChildren<Image>().sprite = DALDANOManager.instance.gameSettings.currencies[reward.currencyIndex].icon;
                    items[i].GetComponentInChildren<Text>().text = reward.count.ToString();
                }
            }
        }

        private void UpdateSpinButton()
        {
            // With at least one ticket only the ticket button shows; at zero or below only the
            // video button does.
            if (DALDANOManager.instance.GetCurrency(ticketCurrencyIndex) > 0)
            {
                ButtonWithVideo.gameObject.SetActive(false);
                ButtonWithTicket.gameObject.SetActive(true);
            }
            else
            {
                ButtonWithVideo.gameObject.SetActive(true);
                ButtonWithTicket.gameObject.SetActive(false);
            }
        }

        private void EnableButtons()
        {
            ButtonWithVideo.interactable = true;
            ButtonWithTicket.interactable = true;
        }

        private void DisableButtons()
        {
            ButtonWithVideo.interactable = false;
            ButtonWithTicket.interactable = false;
        }

        #endregion
    }
}
