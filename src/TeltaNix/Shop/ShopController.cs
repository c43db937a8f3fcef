/*
 * Builds the shop screen each time it is enabled. It creates one CategoryController tab per
 * category from the shop manager, then one ItemController row per item of the chosen category. Tab
 * clicks come back through SelectCategory and row clicks through ActivateItem.
 * currentCategoryController, currentItemCategory and currentItem hold the present choice between
 * these calls. It also offers a paid random unlock in the current category and a rewarded video
 * that grants currency, reporting failures through localized toasts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;
using TeltaNix.Manager;

namespace TeltaNix.Shop
{
    public class ShopController : MonoBehaviour
    {
        public Transform categoryRoot;
        public CategoryController categoryControllerPrefab;
        public Transform listRoot;
        public ItemController itemControllerPrefab;

        /// <summary>
        /// Tab currently shown as selected; SelectCategory unselects it before switching.
        /// </summary>
        private CategoryController currentCategoryController;
        /// <summary>
        /// Item made active most recently; it is switched off when another item is activated.
        /// </summary>
        private Item currentItem;

        private List<CategoryController> categoryControllers = new List<CategoryController>();
        private List<ItemController> itemControllers = new List<ItemController>();

        /// <summary>
        /// Price, in currency slot 0, of one UnlockRandom call.
        /// </summary>
        public int unlockRandomPrice = 200;
        /// <summary>
        /// Amount passed to UpdateCurrency after a finished rewarded video.
        /// </summary>
        public int watchVideoAward = 100;

        private ItemCategory currentItemCategory;

        private void OnEnable()
        {
            if (categoryRoot != null && categoryControllerPrefab != null)
            {
                // Tabs from an earlier enable are destroyed so the tabs are rebuilt from current
                // data; Destroy takes effect at the end of the frame.
                CategoryController[] oldControllers = categoryRoot.GetComponentsInChildren<CategoryController>();
                foreach (CategoryController controller in oldControllers)
                {
                    Destroy(controller.gameObject);
                }
                categoryControllers.Clear();
                currentCategoryController = null;

                if (DALDANOManager.shopManager)
                {
                    foreach (var category in DALDANOManager.shopManager.shopItems)
                    {
                        CategoryController categoryController = Instantiate(categoryControllerPrefab, categoryRoot);

                        if (categoryController != null)
                        {
                            categoryController.transform.localPosition = Vector3.zero;
                            categoryController.Setup(category);
                            categoryControllers.Add(categoryController);
                            // The first category with something notable opens by default;
                            // otherwise the first tab is used below.
                            if (currentCategoryController == null && category.notable)
                            {
                                currentCategoryController = categoryController;
                                currentItemCategory = category;
                            }
                        }
                    }
                }

                if (currentCategoryController == null && categoryControllers.Count > 0)
                {
                    currentCategoryController = categoryControllers[0];
                }

                if (currentCategoryController != null)
                {
                    // SelectCategory also sets currentItemCategory and builds the item list.
                    SelectCategory(currentCategoryController);
                }
            }

            // Covers the case where no tabs were built, for example with categoryRoot or the
            // prefab unassigned, so the list still shows the first category.
            if(currentItemCategory == null && DALDANOManager.shopManager && DALDANOManager.shopManager.shopItems.Length > 0)
            {
                currentItemCategory = DALDANOManager.shopManager.shopItems[0];
            }
            if (currentItemCategory != null)
            {
                UpdateList(currentItemCategory);
            }
        }

        public void SelectCategory(CategoryController categoryController)
        {
            if (currentCategoryController != null)
            {
                currentCategoryController.SetUnselected();
            }
            currentCategoryController = categoryController;
            // SetSelected disables the tab's button, so the open tab cannot trigger a reselect.
            currentCategoryController.SetSelected();
            currentItemCategory = categoryController.category;
            UpdateList(currentItemCategory);
        }

        void UpdateList(ItemCategory category)
        {
            // Rows of the previous category are destroyed before the new rows are made.
            ItemController[] oldControllers = listRoot.GetComponentsInChildren<ItemController>();
            foreach (ItemController controller in oldControllers)
            {
                Destroy(controller.gameObject);
            }

            Item activeItem = null;
            itemControllers.Clear();
            foreach (var item in category.items)
            {
                var itemController = Instantiate(itemControllerPrefab, listRoot);
                if (itemController != null)
                {
                    itemController.transform.localPosition = Vector3.zero;
                    itemController.Setup(item);
                    itemControllers.Add(itemController);
                    // The first active item in the category becomes current. With none active, the
                    // first row's item is used, and ActivateItem then activates it and calls
                    // SaveData.
                    if (activeItem == null && item.active)
                    {
                        activeItem = item;
                    }
                }
            }
            if (activeItem != null)
            {
                currentItem = activeItem;
            }
            else if (category.items.Length > 0)
            { 
                currentItem = itemControllers[0].item;
            }
            if (currentItem != null)
            {
                ActivateItem(currentItem);
            }
        }

        public void ActivateItem(Item item)
        {
            // Reselecting the current item skips the deactivate step, and SetActive(true) then
            // returns early because the item is already active.
            if (currentItem != null && item != currentItem)
            {
                // The previous item is switched off without saving; the following SetActive(true,
                // true) calls SaveData.
                currentItem.SetActive(false);
            }
            currentItem = item;
            currentItem.SetActive(true, true);
        }

        public void UnlockRandom()
        {
            List<Item> items = new List<Item>();
            // Only locked items in the category currently shown are candidates.
            foreach (Item item in currentItemCategory.items)
            {
                if (!item.unlocked)
                {
                    items.Add(item);
                }
            }

            if (items.Count > 0)
            {
                if (DALDANOManager.instance.GetCurrency(0) >= unlockRandomPrice)
                {
                    // The int overload of Range excludes its upper bound, so with 3 candidates the
                    // index is 0, 1 or 2, each equally likely.
                    int index = UnityEngine.Random.Range(0, items.Count);
                    DALDANOManager.instance.ConsumeCurrency(unlockRandomPrice, 0);
                    items[index].SetEnable(true, true);
                }
                else
                {
                    PopToast(Constants.LOCALIZATION_KEY_NOT_ENOUGH_COIN);
                }
            }
            else
            {
                PopToast(Constants.LOCALIZATION_KEY_ALL_ITEM_UNLOCKED);
            }
        }

        public void WatchVideo(int index)
        {
            // Only rewarded ad slot 0 is checked; index picks the currency slot that receives the
            // award.
            if (DALDANOManager.adsManager != null && DALDANOManager.adsManager.IsRewardedVideoAdReady(0))
            {
                DALDANOManager.adsManager.ShowRewardedVideoAd((bool rewarded) =>
                {
                    if (rewarded)
                    {
                        DALDANOManager.instance.UpdateCurrency(watchVideoAward, index);
                    }
                    else
                    {
                        PopToast(Constants.LOCALIZATION_KEY_VIDEO_NOT_FINISH);
                    }
                });
            }
            else
            {
                PopToast(Constants.LOCALIZATION_KEY_NO_VIDEO);
            }
        }

        void PopToast(string message)
        {
            // The message is a localization key; nothing is shown when ToastPoped has no listeners
            // or localization is missing.
            if (GameEvent.ToastPoped != null && DALDANOManager.localizationManager != null)
            {
                GameEvent.ToastPoped(DALDANOManager.localizationManager.GetLocalizedValue(message));
            }
        }
    }
}
