/*
 * Sets the fill image's amount, which Image clamps to 0–1.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace TeltaNix.UI
{
	public class FillBar : MonoBehaviour
	{
		public Image fill;

		public void SetValue(float value)
		{
			fill.fillAmount = value;
		}
	}
}
