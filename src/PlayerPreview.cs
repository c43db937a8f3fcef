/*
 * Shows a preview of the active shop item under itemRoot. While enabled, it listens to the static
 * Item.ItemUpdated event, and each active item replaces the previous preview with a fresh instance
 * of its prefab.
 */
using System;
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Manager;
using TeltaNix.Shop;
public class PlayerPreview : MonoBehaviour
{
	/// <summary>
	/// Объявления
	/// </summary>
	public Transform itemRoot;

	#region Methods
	void OnEnable()
	{
		Item.ItemUpdated += OnItemUpdated;
	}

	void OnDisable()
	{
		Item.ItemUpdated -= OnItemUpdated;
	}

	/// <summary>
	/// Обновление предмета
	/// </summary>
	/// <param name="item">Предмет</param>
	void OnItemUpdated(Item item)
	{
		if (!item.active)
		{
			return;
		}
		Transform[] childs = itemRoot.GetComponentsInChildren<Transform>();
		foreach (Transform child in childs)
		{
			// GetComponentsInChildren includes itemRoot itself, which must stay.
			if (!child.Equals(itemRoot))
			{
				Destroy(child.gameObject);
			}
		}
		var go = Instantiate(item.itemPrefab, itemRoot);
		go.transform.localPosition = Vector3.zero;
	}
	#endregion
}
