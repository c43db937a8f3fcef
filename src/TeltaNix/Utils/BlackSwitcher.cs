/*
 * Each time it is enabled, shows black or white depending on ServicesManager.IsBlack, and falls
 * back to white when no ServicesManager exists.
 */
using UnityEngine;
using TeltaNix.Bridge;

namespace TeltaNix.Utils
{
    public class BlackSwitcher : MonoBehaviour
    {
        public GameObject white;
        public GameObject black;

        void OnEnable()
        {
            bool isBlack = false;
            if(ServicesManager.instance != null){
                isBlack = ServicesManager.instance.IsBlack();
            }
            white.SetActive(!isBlack);
            black.SetActive(isBlack);
        }
    }
}
