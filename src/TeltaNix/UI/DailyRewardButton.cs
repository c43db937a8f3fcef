/*
 * Plays a click sound and asks DALDANOManager to show the daily reward.
 */
using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;

namespace TeltaNix.UI
{
	public class DailyRewardButton : MonoBehaviour
	{
		public void ShowDailyReward()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				AudioPlayer.instance.PlaySFX();
			}
			Singleton<DALDANOManager>.instance.ShowDailyReward();
		}
	}
}
