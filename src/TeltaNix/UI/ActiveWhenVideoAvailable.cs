/*
 * Shows target only if the rewarded video ad at index is ready, checked once on each enable.
 */
using TeltaNix.Manager;

using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.UI
{
	public class ActiveWhenVideoAvailable : MonoBehaviour
	{
		public GameObject target;

		public int index;
		
		void OnEnable()
		{
			if (target != null)
			{
				target.SetActive(DALDANOManager.adsManager != null && DALDANOManager.adsManager.IsRewardedVideoAdReady(index));
			}
		}
	}
}
