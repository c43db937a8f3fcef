/*
 * Shows the marker while the manager holds a positive amount of the chosen currency. It rechecks
 * on enable and on each CurrencyUpdated event for the same currency index, ignoring other indices.
 * The subscription is removed in OnDisable, so disabled markers stop listening.
 */
using UnityEngine;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.UI
{
    public class NotableMarkerCurrency : NotableMarker
    {
        public int currencyIndex = 0;

        protected override bool notable
        {
            get
            {
                return Singleton<DALDANOManager>.IsInstanceExists && Singleton<DALDANOManager>.instance.GetCurrency(currencyIndex) > 0;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            GameEvent.CurrencyUpdated += OnCurrencyUpdated;
        }

        private void OnDisable()
        {
            GameEvent.CurrencyUpdated -= OnCurrencyUpdated;
        }

        private void OnCurrencyUpdated(int amount, int currencyIndex)
        {
            if (this.currencyIndex != currencyIndex)
            {
                return;
            }

            UpdateMarker();
        }
    }
}
