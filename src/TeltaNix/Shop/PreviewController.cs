/*
 * Runs the detail panel for the item picked in the list. It stores the item passed by
 * ItemController.ItemSelected and rebuilds the panel in ResetPreview. The panel holds the cost
 * group, one row of icon, label and value per attribute, and a single action button whose handler
 * and label depend on the item's type and state. The Upgrade, Unlock and Activate handlers act on
 * the stored item and play their clip; Upgrade and Unlock rebuild the panel only when the action
 * succeeded.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Manager;
using TeltaNix.Audio;
using TeltaNix.UI;
using TeltaNix.Utils;

namespace TeltaNix.Shop
{
    public class PreviewController : MonoBehaviour
    {
        [Space(10)]
        public Transform iconRoot;
        public Transform labelRoot;
        public Transform valueRoot;

        public Image iconPrefab;
        public Text nameLabelPrefab;
        public Text levelLabelPrefab;
        public FillBar valueFillBarPrefab;

        [Space(10)]
        public CanvasGroup costGroup;
        public Text costLabel;

        [Space(10)]
        public Button button;
        public Text buttonLabel;

        [Space(10)]
        public AudioClip clipUpgrade;
        public AudioClip clipUnlock;
        public AudioClip clipActivate;

        /// <summary>
        /// Last item received from ItemSelected; null until the first selection.
        /// </summary>
        private Item item;
        
        /// <summary>
        /// Localization keys for the action button label, chosen in ResetPreview.
        /// </summary>
        private const string ACTIVATE = "ACTIVATE";
        private const string ACTIVATED = "ACTIVATED";
        private const string UNLOCK = "UNLOCK";
        private const string LOCKED = "LOCKED";
        private const string UPGRADE = "UPGRADE";

        private void OnEnable()
        {
            ItemController.ItemSelected += OnItemSelected;
        }

        private void OnDisable()
        {
            ItemController.ItemSelected -= OnItemSelected;
        }

        public void OnItemSelected(Item item)
        {
            this.item = item;
            ResetPreview();
        }

        void OnCurrencyUpdated(float currency, int index)
        {
            ResetPreview();
        }

        public void Upgrade()
        {
            if (item is ItemUpgradable)
            {
                ItemUpgradable itemUpgradable = (ItemUpgradable)item;
                // Upgrade returns false when the player cannot afford it, leaving the panel
                // untouched and silent.
                if (itemUpgradable.Upgrade())
                {
                    if (AudioPlayer.IsInstanceExists)
                    {
                        AudioPlayer.instance.PlaySFX(clipUpgrade, 1f, false);
                    }
                    ResetPreview();
                }
            }

        }

        public void Unlock()
        {
            if (item is ItemPurchasable)
            {
                ItemPurchasable itemPurchasable = (ItemPurchasable)item;
                if (itemPurchasable.Purchase())
                {
                    if (AudioPlayer.IsInstanceExists)
                    {
                        AudioPlayer.instance.PlaySFX(clipUnlock, 1f, false);
                    }
                    ResetPreview();
                }
            }
        }

        public void Activate()
        {
            if (item != null)
            {
                if (AudioPlayer.IsInstanceExists)
                {
                    AudioPlayer.instance.PlaySFX(clipActivate, 1f, false);
                }
                // Item.Activate switches off the category's previous active item and saves; the
                // panel itself is not rebuilt here.
                item.Activate();
            }
        }

        private void ResetPreview()
        {
            // The cost group and attribute rows are reset before the button check, so they refresh
            // even when no button is assigned.
            HideCostGroup();
            ResetAttributes();
            if (button == null)
            {
                return;
            }
            // Clearing listeners first stops repeated refreshes from stacking handlers, which
            // would run an action several times per click.
            button.onClick.RemoveAllListeners();
            // The button stays disabled and the label key stays empty unless a branch below sets
            // them, as for a locked item of a type that cannot be purchased.
            button.enabled = false;
            string buttonLabelKey = string.Empty;

            // Upgradable items are checked first because they always report unlocked. They always
            // get an enabled Upgrade button with the cost shown, in red when unaffordable.
            if (item is ItemUpgradable)
            {
                ItemUpgradable itemUpgradable = (ItemUpgradable)item;
                ResetCostGroup(itemUpgradable.cost, itemUpgradable.EnoughCurrency());
                button.onClick.AddListener(Upgrade);
                button.enabled = true;
                buttonLabelKey = UPGRADE;
            }
            else if (item is ItemPurchasable)
            {
                // A purchasable item has three states: locked shows its price and Unlock, owned
                // but inactive offers Activate, and active shows the ACTIVATED label on a disabled
                // button.
                if (!item.unlocked)
                {
                    ItemPurchasable itemPurchasable = (ItemPurchasable)item;
                    ResetCostGroup(itemPurchasable.cost, itemPurchasable.EnoughCurrency());
                    button.onClick.AddListener(Unlock);
                    button.enabled = true;
                    buttonLabelKey = UNLOCK;
                }
                else
                {
                    if (!item.active)
                    {

                        button.onClick.AddListener(Activate);
                        button.enabled = true;
                        buttonLabelKey = ACTIVATE;
                    }
                    else
                    {
                        buttonLabelKey = ACTIVATED;
                    }
                }
            }
            else if (item != null && item.unlocked)
            {
                // Any other unlocked item, such as an ItemUnlockable past its threshold or a plain
                // Item, offers Activate until it is active.
                if (!item.active)
                {

                    button.onClick.AddListener(Activate);
                    button.enabled = true;
                    buttonLabelKey = ACTIVATE;
                }
                else
                {
                    buttonLabelKey = ACTIVATED;
                }
            }
            if (DALDANOManager.localizationManager)
            {
                buttonLabel.text = DALDANOManager.localizationManager.GetLocalizedValue(buttonLabelKey);
            }
        }

        /// <summary>
        /// Builds attribute rows in three parallel columns, so the n-th child of iconRoot,
        /// labelRoot and valueRoot belong to the same row.
        /// </summary>
        private void ResetAttributes()
        {
            // UITools.RemoveChildrenByType is called on each root for the component types this
            // method creates there, before new rows are made.
            UITools.RemoveChildrenByType(iconRoot, typeof(Image));
            UITools.RemoveChildrenByType(labelRoot, typeof(Text));
            UITools.RemoveChildrenByType(valueRoot, typeof(Text));
            UITools.RemoveChildrenByType(valueRoot, typeof(FillBar));
            // An upgradable item shows one row with its own sprite, localized id and level instead
            // of its attributes.
            if (item is ItemUpgradable)
            {
                Image icon = Instantiate(iconPrefab, iconRoot);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localRotation = Quaternion.identity;
                icon.sprite = item.sprite;

                Text label = Instantiate(nameLabelPrefab, labelRoot);
                label.transform.localPosition = Vector3.zero;
                label.transform.localRotation = Quaternion.identity;
                if (DALDANOManager.localizationManager)
                {
                    label.text = DALDANOManager.localizationManager.GetLocalizedValue(item.id);
                }

                Text valueLabel = Instantiate(levelLabelPrefab, valueRoot);
                valueLabel.transform.localPosition = Vector3.zero;
                valueLabel.transform.localRotation = Quaternion.identity;
                // The D format on the integer level gives, for example, +5% at level 5.
                valueLabel.text = string.Format("+{0:D}%", item.save.level);

                return;
            }

            // Other items get one row per attribute, with the value drawn by a FillBar.
            foreach (var attr in item.attributes)
            {
                Image icon = Instantiate(iconPrefab, iconRoot);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localRotation = Quaternion.identity;
                icon.sprite = attr.sprite;

                Text label = Instantiate(nameLabelPrefab, labelRoot);
                label.transform.localPosition = Vector3.zero;
                label.transform.localRotation = Quaternion.identity;
                if (DALDANOManager.localizationManager)
                {
                    label.text = DALDANOManager.localizationManager.GetLocalizedValue(attr.label);
                }

                FillBar valueFill = Instantiate(valueFillBarPrefab, valueRoot);
                valueFill.transform.localPosition = Vector3.zero;
                valueFill.transform.localRotation = Quaternion.identity;
                valueFill.SetValue(attr.value);
            }
        }

        private void HideCostGroup()
        {
            // Hidden through alpha only, so the group keeps its place in the layout.
            costGroup.alpha = 0f;
            costLabel.text = string.Empty;
        }

        private void ResetCostGroup(float cost, bool enoughCurrency)
        {
            costGroup.alpha = 1f;
            // N0 rounds to a whole number with group separators; for example, 1234 shows as 1,234
            // in an English culture.
            costLabel.text = string.Format("{0:N0}", cost);
            if (enoughCurrency)
            {
                costLabel.color = Color.white;
            }
            else
            {
                costLabel.color = Color.red;
            }
        }
    }
}
