/*
 * Item whose unlocked state also becomes true when a game measure reaches threshold. The type
 * picks the measure: level progress, stars, a named user preference value, or the login count.
 */
using UnityEngine;
using TeltaNix.Manager;

namespace TeltaNix.Shop
{
    [CreateAssetMenu(menuName = "TeltaNix/ItemLockable")]
    public class ItemUnlockable : Item
    {
        public enum Type
        {
            PROGRESS,
            STARS,
            USER_PREF,
            LOGINS,
        }

        public Type type;
        /// <summary>
        /// Name of the user preference read when type is USER_PREF; the other types ignore it.
        /// </summary>
        public string key;
        public float threshold;

        public override bool unlocked
        {
            get
            {
                if (save == null || !DALDANOManager.gameSaveManager)
                    return false;
                // Starts from the saved flag, so an item unlocked earlier stays unlocked even if
                // the measure later drops.
                bool unlocked = save.unlocked;
                // A met threshold only changes the returned value and never writes the save. For
                // example, type STARS with threshold 30 and 31 stars returns true while
                // save.unlocked may still be false.
                switch (type)
                {
                    case Type.PROGRESS:
                        if (DALDANOManager.instance.progress >= threshold)
                        {
                            unlocked = true;
                        }
                        break;
                    case Type.STARS:
                        if (DALDANOManager.instance.stars >= threshold)
                        {
                            unlocked = true;
                        }
                        break;
                    case Type.USER_PREF:
                        if (DALDANOManager.gameSaveManager.GetUserPref(key).value >= threshold)
                        {
                            unlocked = true;
                        }
                        break;
                    case Type.LOGINS:
                        if (DALDANOManager.gameSaveManager.GetPlayerLog().logTimes >= threshold)
                        {
                            unlocked = true;
                        }
                        break;
                }
                return unlocked;
            }
        }
    }
}
