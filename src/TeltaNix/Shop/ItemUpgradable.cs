/*
 * Item that is always unlocked and can be bought again and again to raise a saved level. Its price
 * grows with the level, and it is notable whenever the player can afford the next level.
 */
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Manager;


namespace TeltaNix.Shop
{
    [CreateAssetMenu(menuName = "TeltaNix/ItemUpdatable")]
    public class ItemUpgradable : Item
    {
        public int currencyIndex;
        public int basePrice;
        public float scaleFactor;
        public int growAmount;

        public override bool unlocked
        {
            get
            {
                return true;
            }
        }

        public override bool notable
        {
            get
            {
                return EnoughCurrency();
            }
        }

        public int level
        {
            get
            {
                if (save == null)
                    return 0;
                else
                    return save.level;
            }
        }

        public virtual int cost
        {
            get
            {
                // The price grows quadratically and is truncated to int. With basePrice 100,
                // scaleFactor 1.5 and growAmount 20, level 3 gives 100 + 3 * (4.5 + 20) = 173.5,
                // so 173.
                return (int)(basePrice + save.level * (save.level * scaleFactor + growAmount));
            }
        }
        public bool Upgrade()
        {
            if (EnoughCurrency())
            {
                // cost is read before the level increments, so the player pays the current level's
                // price; the next call prices the new level.
                DALDANOManager.instance.ConsumeCurrency(cost, currencyIndex);
                save.level += 1;
                if (DALDANOManager.gameSaveManager)
                {
                    DALDANOManager.gameSaveManager.SaveData();
                }
                NoticeUpdate();
                return true;
            }

            return false;
        }

        public bool EnoughCurrency()
        {
            if (!DALDANOManager.IsInstanceExists)
                return false;
            return DALDANOManager.instance.GetCurrency(currencyIndex) >= cost;
        }
    }
}
