/*
 * Toggles a marker object from the notable flag whenever enabled; the base flag is always false,
 * so subclasses override it and refresh on their own events.
 */
using UnityEngine;

namespace TeltaNix.UI
{
    public class NotableMarker : MonoBehaviour
    {
        public GameObject marker;

        protected virtual bool notable
        {
            get
            {
                return false;
            }
        }

        protected virtual void OnEnable()
        {
            UpdateMarker();
        }

        protected virtual void UpdateMarker()
        {
            marker.SetActive(notable);
        }
    }
}
