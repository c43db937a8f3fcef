/*
 * Rebuilds the category buttons: it destroys the existing ones under categoryRoot, then creates
 * one per gameCategory entry, passing its index.
 */
using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;

namespace TeltaNix.UI
{
	public class CategoryController : MonoBehaviour
	{
		public Transform categoryRoot;

		public CategoryButtonController categoryButtonPrefab;

		public void SetCategory()
		{
			if (!Singleton<DALDANOManager>.IsInstanceExists)
			{
				return;
			}

			var existsPreSets = categoryRoot.GetComponentsInChildren<CategoryButtonController>();
			foreach (var preset in existsPreSets)
			{
				// Destroy is deferred to the end of the frame, so the old buttons remain children
				// until then.
				Destroy(preset.gameObject);
			}
			
			var categories = Singleton<DALDANOManager>.instance.gameCategory;
			for (var i = 0; i < categories.Length; i++)
			{
				var preset = Instantiate(categoryButtonPrefab, Vector3.zero, Quaternion.identity, categoryRoot);
				preset.Setup(categories[i].categoryName, i);
			}
		}
	}
}
