/*
 * Drives one category tab in the shop. Setup fills the tab's image, localized text and notable
 * mark from an ItemCategory. A click goes through Select to the parent ShopController, which then
 * calls SetSelected on this tab and SetUnselected on the previous one. The selected flag and the
 * button's enabled state change together, so the open tab cannot be clicked again.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.Shop
{
    public class CategoryController : MonoBehaviour
    {
        public ItemCategory category { get; private set; }
        public Image image;

        public Button button;
        public GameObject selectMark;
        public GameObject notableMark;

        private bool selected;

        private ShopController shopController;

        // Use this for initialization
        void Start()
        {
            // Looked up in Start rather than in Setup; Select only runs from a later click, by
            // which time Start has run.
            shopController = GetComponentInParent<ShopController>();
        }
        
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void Setup(ItemCategory category)
        {
            this.category = category;
            if (image != null)
            {
                image.sprite = category.sprite;
            }
            if (DALDANOManager.localizationManager != null)
            {
                // Every child Text gets the localized category name, not just one label, so any
                // extra Text in the prefab is overwritten too.
                Text[] texts = GetComponentsInChildren<Text>();
                foreach (Text t in texts)
                {
                    t.text = DALDANOManager.localizationManager.GetLocalizedValue(category.name);
                }
            }
            // A newly set up tab starts unselected; ShopController.SelectCategory marks the chosen
            // tab afterwards.
            selected = false;
            UpdateState();
        }

        public void Select()
        {
            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }
            shopController.SelectCategory(this);
        }

        public void SetSelected()
        {
            selected = true;
            selectMark.SetActive(true);
            button.enabled = false;
        }

        public void SetUnselected()
        {
            selected = false;
            selectMark.SetActive(false);
            button.enabled = true;
        }

        void OnCurrencyUpdated(float currency, int index)
        {
            UpdateState();
        }
        /// <summary>
        /// Reapplies the stored selected flag and shows the notable mark when any item in the
        /// category is notable.
        /// </summary>
        void UpdateState()
        {
            if (selected)
            {
                SetSelected();
            }
            else
            {
                SetUnselected();
            }
            if (notableMark != null)
            {
                notableMark.SetActive(category.notable);
            }
        }
    }
}
