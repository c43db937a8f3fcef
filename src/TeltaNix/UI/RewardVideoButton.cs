/*
 * Ties a rewarded-video button to ad availability and reports the outcome. On enable it shows
 * target or objectWhenNoValid, depending on whether the ads manager has the video at index ready.
 * On click it plays the video, then either invokes onRewarded or shows a not-finished toast. If
 * nothing is ready on click, a no-video toast appears instead. Each finished attempt is sent to
 * analytics as a rewardedVideo event tagged with flag.
 */
using UnityEngine;
using UnityEngine.Events;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.UI
{
    public class RewardVideoButton : MonoBehaviour
    {
        public GameObject target;
        public GameObject objectWhenNoValid;
        /// <summary>
        /// With no ready video, true hides both target and objectWhenNoValid, while false leaves
        /// target as it is and shows objectWhenNoValid.
        /// </summary>
        public bool invisibleWhenNoValid = true;
        public int index = 0;
        public string flag = string.Empty;

        public UnityEvent onRewarded;

        void OnEnable()
        {
            if (DALDANOManager.adsManager && DALDANOManager.adsManager.IsRewardedVideoAdReady(index))
            {
                if (target != null)
                {
                    target.SetActive(true);
                }

                if (objectWhenNoValid != null)
                {
                    objectWhenNoValid.SetActive(false);
                }
            }
            else
            {
                if (target != null && invisibleWhenNoValid)
                {
                    target.SetActive(false);
                }

                if (objectWhenNoValid != null)
                {
                    objectWhenNoValid.SetActive(!invisibleWhenNoValid);
                }
            }
        }

        public void ButtonClicked()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            // Readiness is checked again on click because it may differ from the state seen in
            // OnEnable.
            if (DALDANOManager.adsManager && DALDANOManager.adsManager.IsRewardedVideoAdReady(index))
            {
                DALDANOManager.adsManager.ShowRewardedVideoAd((success) =>
                {
                    if (success)
                    {
                        RecordLog(true);

                        if (onRewarded != null)
                        {
                            onRewarded.Invoke();
                        }
                    }
                    else
                    {
                        RecordLog(false);

                        if (GameEvent.ToastPoped != null && DALDANOManager.localizationManager)
                        {
                            GameEvent.ToastPoped(DALDANOManager.localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_VIDEO_NOT_FINISH));
                        }
                    }
                }, index);
            }
            else
            {
                if (GameEvent.ToastPoped != null && DALDANOManager.localizationManager)
                {
                    GameEvent.ToastPoped(DALDANOManager.localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_NO_VIDEO));
                }
            }
        }

        private void RecordLog(bool success)
        {
            // Event properties are strings, so success is sent as "true" or "false"; nothing is
            // sent when no analytics manager exists.
            var properties = new System.Collections.Generic.Dictionary<string, string>();
            properties.Add("flag", flag);
            properties.Add("success", success ? "true" : "false");

            if (DALDANOManager.analyticsManager)
            {
                DALDANOManager.analyticsManager.CustomEvent("rewardedVideo", properties);
            }
        }
    }
}
