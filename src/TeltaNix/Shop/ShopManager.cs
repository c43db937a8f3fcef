/*
 * Singleton that owns the shop's runtime lookup, while the categories themselves come from
 * DALDANOManager.instance each time shopItems is read. Start stamps every item with its category
 * name and loads its save. It then activates the default item of any category with none active and
 * indexes items by category name for FindActiveItem. Item.Activate and ItemPreview depend on that
 * index, so they find nothing before Start has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Manager;

namespace TeltaNix.Shop
{
    public class ShopManager : Singleton<ShopManager>
    {
        public ItemCategory[] shopItems
        {
            get
            {
                return DALDANOManager.instance.shopItems;
            }
        }

        private Dictionary<string, List<Item>> groupDictionary;

        public bool notable
        {
            get
            {
                foreach (var category in shopItems)
                {
                    if (category.notable)
                        return true;
                }
                return false;
            }
        }
        // Use this for initialization
        void Start()
        {
            groupDictionary = new Dictionary<string, List<Item>>();
            foreach (var category in shopItems)
            {
                var itemlist = category.items;
                List<Item> items = new List<Item>();
                Item defaultItem = null;
                bool hasActiveItem = false;
                foreach (var item in itemlist)
                {
                    // Item.category is set here from the category name; Item.Activate and
                    // ItemPreview rely on it.
                    item.category = category.name;
                    item.LoadSave();
                    items.Add(item);
                    if (item.defaultItem)
                    {
                        // If several items are flagged default, the last one in the array wins.
                        defaultItem = item;
                    }
                    if (item.active)
                    {
                        hasActiveItem = true;
                    }
                }
                if (!hasActiveItem && defaultItem != null)
                {
                    // Gives each category an active item on first run, and SetActive(true, true)
                    // calls SaveData at once.
                    defaultItem.SetActive(true, true);
                }
                // Dictionary.Add throws on a duplicate key, so category names must be unique.
                groupDictionary.Add(category.name, items);
            }
        }

        public ItemCategory GetCategoryByName(string name)
        {
            foreach (var category in shopItems)
            {
                if (category.name.Equals(name))
                {
                    return category;
                }
            }
            return null;
        }

        public Item FindActiveItem(string group)
        {
            if (groupDictionary == null)
            {
                return null;
            }
            List<Item> itemList;
            // An unknown group leaves itemList null, so the method returns null.
            groupDictionary.TryGetValue(group, out itemList);
            if (itemList == null)
            {
                return null;
            }
            foreach (Item item in itemList)
            {
                if (item.active)
                {
                    return item;
                }
            }

            return null;
        }

        public Item FindFirstLockedItem()
        {
            // Scans categories and their items in array order and returns the first locked item,
            // or null when every item is unlocked.
            for (int i = 0; i < shopItems.Length; i++)
            {
                for (int j = 0; j < shopItems[i].items.Length; j++)
                {
                    if (!shopItems[i].items[j].unlocked)
                    {
                        return shopItems[i].items[j];
                    }
                }
            }
            return null;
        }
    }
}
