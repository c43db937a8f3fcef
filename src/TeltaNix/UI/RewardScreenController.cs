/*
 * Plays a reward-box reveal: the closed box shakes, then swaps for the open box, which punches in
 * scale; a gradient then fades and spins while the reward count and icon fade in and rise. One
 * overload takes a sprite and count directly. The other looks up a currency by index and spawns a
 * currency label once the animation ends. Close plays a sound, sends ScreenDismissed upward, runs
 * the stored callback and destroys the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TeltaNix.Manager;
using TeltaNix.Utils;
using TeltaNix.Currency.UI;
using System;

namespace TeltaNix.UI
{
    public class RewardScreenController : MonoBehaviour
    {
        public Transform boxClose;
        public Transform boxOpen;
        public Image gradient;
        public Image rewardPreview;
        public CanvasGroup rewardObject;
        public Text rewardCount;
        public Image rewardIcon;
        public CurrencyLabel currencyLabelPrefab;

        public AudioClip rewardClip;

        /// <summary>
        /// Set by whichever ShowReward ran last and invoked only from Close, not when the animation
        /// ends.
        /// </summary>
        private Action callback;

        public void ShowReward(Sprite itemIcon, int itemCount, Sprite rewardPreview = null, Action callback = null)
        {
            this.callback = callback;

            rewardCount.text = "+" + itemCount;
            rewardIcon.sprite = itemIcon;

            // Without a preview sprite the image keeps the sprite it already had.
            if (rewardPreview != null)
            {
                this.rewardPreview.sprite = rewardPreview;
            }

            Animate();
        }

        public void ShowReward(int currencyIndex, int count, Action callback = null)
        {
            this.callback = callback;

            var currency = Singleton<DALDANOManager>.instance.currencies[currencyIndex];

            rewardCount.text = "+" + count;
            rewardIcon.sprite = currency.icon;

            Animate(() =>
            {
                var label = Instantiate(currencyLabelPrefab, transform);
                label.currencyIndex = currencyIndex;
                label.Setup();
            });
        }

        public void Close()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            SendMessageUpwards("ScreenDismissed", this);

            if (callback != null)
            {
                callback();
            }

            Destroy(gameObject);
        }

        private void Animate(Action callback = null)
        {
            // Four linear 0.1-second turns to 10 degrees, each restarting from the start angle,
            // give about 0.4 seconds of shake before the box opens.
            boxClose.DOLocalRotate(new Vector3(0f, 0f, 10f), .1f).SetEase(Ease.Linear).SetLoops(4, LoopType.Restart).OnComplete(() =>
            {
                boxClose.gameObject.SetActive(false);
                boxOpen.gameObject.SetActive(true);
                boxOpen.DOPunchScale(Vector3.one, 0.35f, 8, 1f).OnComplete(() =>
                {
                    if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
                    {
                        Singleton<Audio.AudioPlayer>.instance.PlaySFX(rewardClip);
                    }

                    gradient.DOFade(.5f, 2.5f).SetEase(Ease.Linear);
                    // With -1 loops in Incremental mode the gradient keeps adding 10 degrees each
                    // second with no end.
                    gradient.transform.DOLocalRotate(new Vector3(0f, 0f, 10f), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

                    rewardObject.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetDelay(1f);

                    // Both reward tweens wait 1 second and last 0.5, so the optional callback
                    // fires about 1.5 seconds after the punch ends.
                    rewardObject.GetComponent<RectTransform>().DOAnchorPos3DY(100f, .5f).SetEase(Ease.Linear).SetDelay(1f).OnComplete(() =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                });
            });
        }
    }
}
