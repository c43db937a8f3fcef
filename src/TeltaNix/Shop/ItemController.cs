/*
 * Drives one row in the shop's item list for a single Item. Setup binds the item and draws its
 * icon, name, active, locked, level and notable marks. While enabled, the row listens to
 * Item.ItemUpdated and redraws only when the updated item has the same id. A click goes through
 * Select to ShopController.ActivateItem, while Activate raises the static ItemSelected event that
 * the preview panel uses to show this item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;
using TeltaNix.Manager;

namespace TeltaNix.Shop
{
    public class ItemController : MonoBehaviour
    {
        /// <summary>
        /// Static, so a listener receives selections from every row.
        /// </summary>
        public static event Action<Item> ItemSelected;

        public Item item { get; private set; }
        public Image icon;
        public GameObject activeMark;
        public GameObject lockedMark;
        public GameObject notableMark;
        public Text levelLabel;
        public Text nameLabel;

        private ShopController shopController;
        // Use this for initialization
        void Awake()
        {
            // Awake runs during Instantiate, so the reference is in place before ShopController
            // calls Setup on the new row.
            shopController = GetComponentInParent<ShopController>();
        }
        
        private void OnEnable()
        {
            Item.ItemUpdated += OnItemUpdated;
        }

        private void OnDisable()
        {
            Item.ItemUpdated -= OnItemUpdated;
        }

        public void Setup(Item item)
        {
            this.item = item;
            if (icon != null)
            {
                icon.sprite = item.sprite;
            }
            if (nameLabel != null && DALDANOManager.localizationManager)
            {
                nameLabel.text = DALDANOManager.localizationManager.GetLocalizedValue(item.id);
            }
            UpdateState();
        }

        public void Select()
        {
            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }
            if (shopController != null)
            {
                shopController.ActivateItem(item);
            }
        }

        public void Activate()
        {
            activeMark.SetActive(true);
            if (item.unlocked)
            {
                // Viewing an unlocked item clears its notable badge; the setter raises
                // ItemUpdated, which redraws this row.
                item.SetNotable(false);
            }
            if (ItemSelected != null)
            {
                ItemSelected.Invoke(item);
            }

        }

        public void Deactivate()
        {
            activeMark.SetActive(false);
        }

        void OnItemUpdated(Item item)
        {
            // Items are matched by id rather than by reference.
            if (this.item.id.Equals(item.id))
            {
                UpdateState();
            }
        }

        void OnCurrencyUpdated(float currency, int index)
        {
            UpdateNotableMark();
        }
        void UpdateState()
        {
            activeMark.SetActive(item.active);
            lockedMark.SetActive(!item.unlocked);
            if (levelLabel != null && DALDANOManager.localizationManager)
            {
                if (item is ItemUpgradable)
                {
                    ItemUpgradable itemUpgradable = (ItemUpgradable)item;
                    // The localized ITEM_LEVEL string is used as a format pattern with the level
                    // as {0}; with a pattern such as "Lv {0}" and level 3, the label reads "Lv 3".
                    levelLabel.text = string.Format(DALDANOManager.localizationManager.GetLocalizedValue("ITEM_LEVEL"), itemUpgradable.level);
                }
                else
                {
                    levelLabel.text = string.Empty;
                }
            }
            UpdateNotableMark();
        }

        void UpdateNotableMark()
        {
            notableMark.SetActive(item.notable);
        }
    }
}
