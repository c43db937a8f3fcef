/*
 * Shows the prefab of the active item of one named category under itemRoot. The prefab is loaded
 * once in Start and replaced whenever ItemUpdated reports an item of that category becoming
 * active.
 */
using UnityEngine;
using TeltaNix.Manager;

namespace TeltaNix.Shop
{
    public class ItemPreview : MonoBehaviour
    {
        public Transform itemRoot;
        public string categoryName;

        // Use this for initialization
        void Start()
        {
            if (DALDANOManager.shopManager)
            {
                // FindActiveItem returns null until ShopManager.Start has built its lookup; in
                // that case the root is only cleared.
                UpdatePreviewItem(DALDANOManager.shopManager.FindActiveItem(categoryName));
            }
        }

        private void OnEnable()
        {
            Item.ItemUpdated += OnItemUpdated;
        }

        private void OnDisable()
        {
            Item.ItemUpdated -= OnItemUpdated;
        }

        void OnItemUpdated(Item item)
        {
            // Deactivation events are ignored, so the previous prefab stays until another item in
            // the category becomes active.
            if (!item.active || !item.category.Equals(categoryName))
            {
                return;
            }
            UpdatePreviewItem(item);
        }

        void UpdatePreviewItem(Item item)
        {
            // GetComponentsInChildren includes itemRoot itself and all nested transforms, hence
            // the check that spares the root.
            Transform[] transformArrays = itemRoot.GetComponentsInChildren<Transform>();
            foreach (Transform transform in transformArrays)
            {
                if (!transform.Equals(itemRoot))
                {
                    Destroy(transform.gameObject);
                }
            }
            if (item == null)
            {
                return;
            }
            GameObject go = Instantiate(item.itemPrefab, itemRoot);
            go.transform.localPosition = Vector3.zero;
        }
    }
}
