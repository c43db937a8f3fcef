/*
 * Base confirm dialog: on Start it opens the child TweeningCanvas. Confirm or Cancel plays a
 * sound, runs the close animation, then calls the callback with true or false and destroys the
 * dialog.
 */
using System;
using TeltaNix.Audio;
using TeltaNix.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.UI
{
	public class ConfirmCanvasController : MonoBehaviour
	{
		protected Action<bool> callback;

		protected TweeningCanvas tweeningCanvas;

		protected virtual void Start()
		{
			tweeningCanvas = GetComponentInChildren<TweeningCanvas>();
			if (tweeningCanvas != null)
			{
				tweeningCanvas.Open();
			}
		}

		public virtual void Setup(Action<bool> callback)
		{
			this.callback = callback;
		}

		public virtual void Confirm()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				AudioPlayer.instance.PlaySFX();
			}
			if (tweeningCanvas != null)
			{
				// The callback runs only after the close animation ends; without a TweeningCanvas,
				// neither the callback nor the destroy happens.
				tweeningCanvas.Close(() =>
				{
					if (callback != null)
					{
						callback(true);
					}
					CloseEnd();
				});
			}
		}

		public virtual void Cancel()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				// A random pitch between 0.6 and 0.8 gives Cancel a lower sound than Confirm.
				AudioPlayer.instance.PlaySFX(UnityEngine.Random.Range(0.6f, 0.8f));
			}
			if (tweeningCanvas != null)
			{
				tweeningCanvas.Close(() =>
				{
					if (callback != null)
					{
						callback(false);
					}
					CloseEnd();
				});
			}
		}

		public void CloseEnd()
		{
			Destroy(gameObject);
		}
	}

}
