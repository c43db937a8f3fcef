/*
 * Extends Item with a price in one currency slot and a purchase type. Here notable also flags
 * locked, non-IAP items the player can already afford. Purchase spends the currency, then unlocks
 * and saves the item.
 */
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Manager;

namespace TeltaNix.Shop
{
    [CreateAssetMenu(menuName = "TeltaNix/ItemPurchasable")]
    public class ItemPurchasable : Item
    {
        public enum Type
        {
            IAP,
            PURCHASE,
        }

        public Type type;
        public int currencyIndex;
        public int cost;

        public override bool unlocked
        {
            get
            {
                if (save == null)
                    return false;
                return save.unlocked;
            }
        }

        public override bool notable
        {
            get
            {
                if (save == null)
                    return false;
                // Once the item is unlocked, the saved badge decides. Before that, the badge
                // follows affordability: for example, a cost of 500 with 620 in currencyIndex
                // shows it.
                if (unlocked)
                    return save.notable;
                else
                {
                    if (type == Type.IAP)
                        return false;
                    return EnoughCurrency();
                }
            }
        }

        public bool Purchase()
        {
            switch (type)
            {
                case Type.IAP:
                    break;
                case Type.PURCHASE:
                    if (!EnoughCurrency())
                        return false;
                    // Currency is checked just before, then consumed before the item is unlocked;
                    // SetEnable(true, true) calls SaveData.
                    DALDANOManager.instance.ConsumeCurrency(cost, currencyIndex);
                    SetEnable(true, true);
                    break;
            }

            return true;
        }

        public bool EnoughCurrency()
        {
            if (!DALDANOManager.IsInstanceExists)
                return false;
            // Reports false when the manager instance does not exist, so nothing is affordable
            // without it.
            return DALDANOManager.instance.GetCurrency(currencyIndex) >= cost;
        }
    }
}
