/*
 * Defines a shop item asset and the ItemCategory that groups items. An item's runtime state lives
 * in an ItemSave, fetched by id from the save manager. The active, unlocked and notable flags read
 * that save and report false when it is missing, and subclasses override unlocked and notable with
 * their own rules. Each of the three setters changes one flag, can save, and raises the shared
 * static ItemUpdated event, which UI components filter by id or category. LoadSave must run before
 * any setter, since the setters dereference save directly.
 */
using System;
using TeltaNix.Manager;
using TeltaNix.GameSave;
using UnityEngine;

namespace TeltaNix.Shop
{
    [CreateAssetMenu(menuName = "TeltaNix/Item")]
    public class Item : ScriptableObject
    {
        /**
         * 物品类，分为付费、解锁项和升级项
         * PURCHASABLE: 商城中购买项
         * LOCKABLE: 主界面解锁项
         * UPGRADABLE：升级项
         **/

        public string id;
        public bool defaultItem;
        public Sprite sprite;
        public ItemSave save { get; private set; }
        public Attribute[] attributes;
        public GameObject itemPrefab;
        public string category { get; set; }

        /// <summary>
        /// Static, so one subscription hears updates from every item; the changed item is passed as
        /// the argument.
        /// </summary>
        public static event Action<Item> ItemUpdated;

        public virtual bool active
        {
            get
            {
                return save != null && save.active;
            }
        }

        public virtual bool unlocked
        {
            get
            {
                return save != null && save.unlocked;
            }
        }

        public virtual bool notable
        {
            get
            {
                // Calls the virtual unlocked, so a subclass's unlocking rule also decides whether
                // the item can be notable.
                return save != null && unlocked && save.notable;
            }
        }

        public virtual void LoadSave()
        {
            save = DALDANOManager.gameSaveManager.GetItemSave(id);
            if (save == null)
            {
                Debug.LogError("Save Data load error... " + id);
            }
        }

        public virtual void SetActive(bool active, bool autosave = false)
        { 
            // No change means no save and no event, so repeated calls do not flood listeners.
            if (save.active == active) return;
            save.active = active;
            // Activating implies ownership: the item becomes unlocked and its notable badge is
            // cleared.
            if (active)
            {
                save.unlocked = true;
                save.notable = false;
            }
            if (autosave)
            {
                DALDANOManager.gameSaveManager.SaveData();
            }
            NoticeUpdate();
        }

        public virtual void SetEnable(bool enable, bool autosave = false)
        {
            if (save.unlocked == enable) return;
            save.unlocked = enable;
            if (autosave)
            {
                DALDANOManager.gameSaveManager.SaveData();
            }
            NoticeUpdate();
        }

        public virtual void SetNotable(bool notable, bool autosave = false)
        {
            if (save.notable == notable) return;
            save.notable = notable;
            if (autosave)
            {
                DALDANOManager.gameSaveManager.SaveData();
            }
            NoticeUpdate();
        }

        /// <summary>
        /// Keeps one active item per category. The current holder, found through ShopManager, is
        /// switched off without saving, then this item is switched on and SaveData is called. If
        /// this item is already the holder, it is turned off and back on, so listeners see two
        /// updates.
        /// </summary>
        public void Activate()
        {
            Item activeItem = DALDANOManager.shopManager.FindActiveItem(category);
            if (activeItem != null)
            {
                activeItem.SetActive(false);
            }
            SetActive(true, true);
        }

        protected virtual void NoticeUpdate()
        {
            if (ItemUpdated != null)
            {
                ItemUpdated.Invoke(this);
            }
        }
    }

    [Serializable]
    public class ItemCategory
    {
        public string name;
        public Sprite sprite;
        public Item[] items;

        /// <summary>
        /// True when at least one item in the category is active; an empty items array gives false.
        /// </summary>
        public bool active
        {
            get
            {
                foreach (Item item in items)
                {
                    if (item.active)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool notable
        {

            get
            {
                foreach (Item item in items)
                {
                    if (item.notable)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
