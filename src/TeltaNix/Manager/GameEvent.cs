/*
 * Static delegate fields that let game code announce and react to game moments without holding
 * references to each other.
 */
using System;

namespace TeltaNix.Manager
{
    public class GameEvent
    {
        /// <summary>
        /// These are plain Action fields, not events. Assigning with = replaces every subscriber,
        /// and invoking one that is still null throws, so handlers should be added with += and each
        /// field checked for null before calling.
        /// </summary>
        public static Action GameStarted;
        public static Action<int> CategorySelected;
        public static Action<int> LevelSelected;

        public static Action LevelBegin;
        public static Action LevelComplete;
        public static Action<string> LevelFail;

        public static Action LevelPaused;
        public static Action LevelResumed;

        public static Action<int, int> CurrencyUpdated;
        public static Action<int> DailyRewardClaimed;

        public static Action<int, int> CurrencyCollected;

        public static Action awardClaimed;
        public static Action awardExClaimed;

        public static Action RestartLevel;
        public static Action ForwardLevel;
    
        public static Action NoAdsWithVideo;
        public static Action NoAdsWithIAP;

        public static Action<string, string> MessagePoped;
        public static Action<string> ToastPoped;
    }
}
