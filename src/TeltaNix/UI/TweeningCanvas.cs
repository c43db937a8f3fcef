/*
 * Opens and closes a UI panel with two layers of animation: contentGroup always fades over 0.25
 * seconds and controls whether the panel takes input, while animatingGroup optionally plays a
 * configured fade, scale or anchored-position tween. Open shows contentGroup, starts both
 * animations and fires events; Close holds back the content fade until the animatingGroup tween
 * has had time to finish, then hides the object. All tweens use unscaled time, and callbacks
 * passed to Open or Close run only when the contentGroup fade completes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using DG.Tweening;

using TeltaNix.Audio;

namespace TeltaNix.UI
{
    public class TweeningCanvas : MonoBehaviour
    {
        /// <summary>
        /// NONE, PosX and PosY have no case in Open or Close, so with them only the contentGroup
        /// fade plays.
        /// </summary>
        [Serializable]
        public enum AnimationType
        {
            NONE,
            FADE,
            SCALE,
            PosX,
            PosY,
            AnchorPosX,
            AnchorPosY
        }

        #region Fields

        public bool defaultCanvas;

        /// <summary>
        /// Lookup key for TweeningCanvasController; canvases under one controller need different
        /// keys.
        /// </summary>
        public string key = "";

        public CanvasGroup contentGroup;
        /// <summary>
        /// Target of the optional animations; the anchor types need a RectTransform on it.
        /// </summary>
        public CanvasGroup animatingGroup;

        [Header("Open Setting")]
        public AnimationType openAnimationType = AnimationType.NONE;
        /// <summary>
        /// The start and end values mean alpha for FADE, uniform scale for SCALE, and anchored x or
        /// y for the anchor types.
        /// </summary>
        public float openEndValue = 1.0f;
        public float openStartValue = 0.0f;
        public float openDuration = 0.5f;
        public Ease openEase = Ease.Linear;
        public float openDelay = 0.0f;
        public bool openSFX;

        public UnityEvent openBeganEvent;
        public UnityEvent openEndedEvent;

        [Header("Close Setting")]
        public AnimationType closeAnimationType = AnimationType.NONE;
        public float closeStartValue = 1.0f;
        public float closeEndValue = 0.0f;
        public float closeDuration = 0.5f;
        public Ease closeEase = Ease.Linear;
        public float closeDelay = 0.0f;
        public bool closeSFX;

        public UnityEvent closeBeganEvent;
        public UnityEvent closeEndedEvent;

        #endregion

        #region Unity Methods

        private void Start()
        {
            // show the start screen when default
            contentGroup.gameObject.SetActive(defaultCanvas);
        }

        #endregion

        #region Public Methods

        public void Open(Action callback = null)
        {
            // Starting from alpha 0 makes the fade run from hidden even if the panel was left
            // visible.
            contentGroup.alpha = 0;
            contentGroup.gameObject.SetActive(true);

            // This fade, not the animatingGroup tween, decides when OpenEnded and the callback
            // run; with openDuration 0.5 the callback fires at 0.25 seconds while the other tween
            // still has half its time left.
            contentGroup.DOFade(1.0f, 0.25f)
                .OnStart(() =>
                {
                    OpenBegan();
                })
                .OnComplete(() =>
                {
                    OpenEnded(callback);
                })
            .SetUpdate(true);

            // openBeganEvent fires at once, while OpenBegan waits for the fade's OnStart.
            if (openBeganEvent != null)
            {
                openBeganEvent.Invoke();
            }

            if (openSFX && AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            switch (openAnimationType)
            {
                case AnimationType.FADE:
                    {
                        animatingGroup.alpha = openStartValue;
                        animatingGroup.DOFade(openEndValue, openDuration).SetEase(openEase).SetDelay(openDelay).SetUpdate(true);
                    }
                    break;
                case AnimationType.SCALE:
                    {
                        // DOScale with a float sets all three axes to the same value, e.g. 0 up to
                        // 1 with the defaults.
                        animatingGroup.transform.localScale = Vector3.one * openStartValue;
                        animatingGroup.transform.DOScale(openEndValue, openDuration).SetEase(openEase).SetDelay(openDelay).SetUpdate(true);
                    }
                    break;
                case AnimationType.AnchorPosX:
                    {
                        RectTransform rt = animatingGroup.GetComponent<RectTransform>();
                        // Without a RectTransform the anchor animation is skipped and only the
                        // contentGroup fade plays.
                        if (rt)
                        {
                            rt.anchoredPosition = new Vector2(openStartValue, rt.anchoredPosition.y);
                            rt.DOAnchorPosX(openEndValue, openDuration, false).SetEase(openEase).SetDelay(openDelay).SetUpdate(true);
                        }
                    }
                    break;
                case AnimationType.AnchorPosY:
                    {
                        RectTransform rt = animatingGroup.GetComponent<RectTransform>();
                        if (rt)
                        {
                            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, openStartValue);
                            rt.DOAnchorPosY(openEndValue, openDuration, false).SetEase(openEase).SetDelay(openDelay).SetUpdate(true);
                        }
                    }
                    break;
            }
        }

        protected void OpenBegan()
        {
            // Input stays blocked until OpenEnded, so clicks cannot reach the panel mid-animation.
            contentGroup.interactable = false;
            contentGroup.blocksRaycasts = false;
        }

        protected void OpenEnded(Action callback)
        {
            contentGroup.interactable = true;
            contentGroup.blocksRaycasts = true;

            if (openEndedEvent != null)
            {
                openEndedEvent.Invoke();
            }

            if (callback != null)
            {
                callback.Invoke();
            }
        }

        public void Close(Action callback = null)
        {
            // The content fade waits closeDelay + closeDuration so the animatingGroup tween ends
            // first; with the defaults it starts at 0.5 seconds and ends at 0.75, when CloseEnded
            // hides the panel.
            contentGroup.DOFade(0.0f, 0.25f).SetDelay(closeDelay + closeDuration)
                .OnStart(() =>
                {
                    CloseBegan();
                })
                .OnComplete(() =>
                {
                    CloseEnded(callback);
                })
            .SetUpdate(true);

            if (closeBeganEvent != null)
            {
                closeBeganEvent.Invoke();
            }

            if (closeSFX && AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(UnityEngine.Random.Range(0.6f, 0.8f));
            }

            switch (closeAnimationType)
            {
                case AnimationType.FADE:
                    {
                        animatingGroup.alpha = closeStartValue;
                        animatingGroup.DOFade(closeEndValue, closeDuration).SetEase(closeEase).SetDelay(closeDelay).SetUpdate(true);
                    }
                    break;
                case AnimationType.SCALE:
                    {
                        animatingGroup.transform.localScale = Vector3.one * closeStartValue;
                        animatingGroup.transform.DOScale(closeEndValue, closeDuration).SetEase(closeEase).SetDelay(closeDelay).SetUpdate(true);
                    }
                    break;
                case AnimationType.AnchorPosX:
                    {
                        RectTransform rt = animatingGroup.GetComponent<RectTransform>();
                        if (rt)
                        {
                            rt.anchoredPosition = new Vector2(closeStartValue, rt.anchoredPosition.y);
                            rt.DOAnchorPosX(closeEndValue, closeDuration, false).SetEase(closeEase).SetDelay(closeDelay).SetUpdate(true);
                        }
                    }
                    break;
                case AnimationType.AnchorPosY:
                    {
                        RectTransform rt = animatingGroup.GetComponent<RectTransform>();
                        if (rt)
                        {
                            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, closeStartValue);
                            rt.DOAnchorPosY(closeEndValue, closeDuration, false).SetEase(closeEase).SetDelay(closeDelay).SetUpdate(true);
                        }
                    }
                    break;
            }
        }

        protected void CloseBegan()
        {
            contentGroup.interactable = false;
            contentGroup.blocksRaycasts = false;
        }

        protected void CloseEnded(Action callback)
        {
            // The callback runs after the panel is already inactive; Open reactivates it.
            contentGroup.gameObject.SetActive(false);

            if (closeEndedEvent != null)
            {
                closeEndedEvent.Invoke();
            }

            if (callback != null)
            {
                callback.Invoke();
            }
        }

        #endregion
    }
}
