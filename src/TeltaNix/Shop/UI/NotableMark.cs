/*
 * Shows its Image only while some shop category has something notable. The check runs when the
 * component is enabled and on each OnCurrencyUpdated call, and the image is hidden when no shop
 * manager exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Manager;

namespace TeltaNix.Shop.UI
{
    [RequireComponent(typeof(Image))]
    public class NotableMark : MonoBehaviour
    {
        private Image mark;

        void Awake()
        {
            mark = GetComponent<Image>();
        }

        void OnEnable()
        {
            UpdateMark();
        }

        void OnDisable()
        {

        }

        void OnCurrencyUpdated(float amount, int index)
        {
            UpdateMark();
        }

        void UpdateMark()
        {
            if (DALDANOManager.shopManager)
            {
                mark.enabled = DALDANOManager.shopManager.notable;
            }
            else
            {
                mark.enabled = false;
            }
        }
    }
}
