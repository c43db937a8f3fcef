/*
 * Shows the marker while the saved player log's hasClaimed flag is false. It rechecks on enable
 * and after each DailyRewardClaimed event, ignoring that event's index, and unsubscribes in
 * OnDisable.
 */
using UnityEngine;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.UI
{
    public class NotableMarkerDailyReward : NotableMarker
    {
        protected override bool notable
        {
            get
            {
                return Singleton<DALDANOManager>.IsInstanceExists && !DALDANOManager.gameSaveManager.GetPlayerLog().hasClaimed;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            GameEvent.DailyRewardClaimed += OnDailyRewardClaimed;
        }

        private void OnDisable()
        {
            GameEvent.DailyRewardClaimed -= OnDailyRewardClaimed;
        }

        private void OnDailyRewardClaimed(int index)
        {
            UpdateMarker();
        }
    }
}
