/*
 * Button that shows a localized category name and, when clicked, plays a sound and sends
 * SelectCategory with its index to the parent objects.
 */
using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.UI
{
	public class CategoryButtonController : MonoBehaviour
	{
		public Text categoryNameText;

		int index;

		protected virtual void Start()
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(OnButtonClick);
			}
		}

		public virtual void Setup(string categoryName, int index)
		{
			this.index = index;
			if (DALDANOManager.localizationManager != null)
			{
				categoryNameText.text = DALDANOManager.localizationManager.GetLocalizedValue(categoryName);
			}
			else
			{
				categoryNameText.text = categoryName;
			}
		}
		
		void OnButtonClick()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				AudioPlayer.instance.PlaySFX();
			}
			// The index is the position Setup received from CategoryController.SetCategory.
			SendMessageUpwards("SelectCategory", index);
		}
	}
}
