/*
 * Button handler that plays a click sound when an audio player exists, then asks the manager to
 * show the spin wheel.
 */
using UnityEngine;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.UI
{
    public class SpinWheelButton : MonoBehaviour
    {
        public void ShowSpinWheel()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            Singleton<DALDANOManager>.instance.ShowSpinWheel();
        }
    }
}
