/*
 * Shows a bobbing icon for the app that SpreadManager currently promotes, and drives a cover panel
 * for it. ViewSpread preloads images, sets the cover sprite, logs a "view" analytics event and
 * shows the panel. DoSpread asks the manager to open the store, logs a "spread" event and hides
 * the panel. While enabled, the component listens to SpreadManager.SpreadAppUpdated, so the icon
 * is refreshed when a new app config replaces the old one.
 */
using System.Collections.Generic;

using DG.Tweening;

using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Spread
{
	public class SpreadController : MonoBehaviour
	{
		public RectTransform spreadIconRoot;
		public Image spreadIcon;
		public GameObject coverRoot;
		public Image spreadCover;

		Tween tween;

		void Start()
		{
			UpdateSpreadAppIcon();
		}

		void OnEnable()
		{
			SpreadManager.SpreadAppUpdated += OnSpreadAppUpdated;

			// Each enable starts with the cover hidden and the icon back at its rest position, so
			// a fresh tween starts from zero.
			coverRoot?.SetActive(false);
			spreadIconRoot.anchoredPosition = Vector2.zero;
			// Moves the icon up 50 units over 0.5 s and back, looping without end; SetUpdate(true)
			// uses unscaled time, so it keeps moving while timeScale is 0.
			tween = spreadIconRoot.DOAnchorPosY(50, 0.5f)
				.SetUpdate(true)
				.SetLoops(-1, LoopType.Yoyo);
		}

		void OnDisable()
		{
			// Unsubscribing here keeps the static event from calling into a disabled or destroyed
			// component.
			SpreadManager.SpreadAppUpdated -= OnSpreadAppUpdated;

			if (tween != null && tween.IsPlaying())
			{
				tween.Kill();
			}
		}

		public void DoView()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				AudioPlayer.instance.PlaySFX();
			}

			ViewSpread();
		}

		public void ViewSpread()
		{
			if (DALDANOManager.spreadManager != null)
			{
				DALDANOManager.spreadManager.DoPreload();
				// GetAppCover returns null when the downloaded image file is not yet in persistent
				// storage, so the cover can be blank on an early view.
				spreadCover.sprite = DALDANOManager.spreadManager.GetAppCover();
				if (DALDANOManager.analyticsManager)
				{
					DALDANOManager.analyticsManager.CustomEvent("spread", new Dictionary<string, string>
					{
						{"type", "view"},
						{"name", DALDANOManager.spreadManager.GetAppName()}
					});
				}
			}

			if (coverRoot != null)
			{
				coverRoot.SetActive(true);
			}
		}

		public void DoSpread()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				AudioPlayer.instance.PlaySFX();
			}

			if (DALDANOManager.spreadManager != null)
			{
				DALDANOManager.spreadManager.DoSpread();
				if (DALDANOManager.analyticsManager)
				{
					DALDANOManager.analyticsManager.CustomEvent("spread", new Dictionary<string, string>
					{
						{"type", "spread"},
						{"name", DALDANOManager.spreadManager.GetAppName()}
					});
				}
			}
			coverRoot?.SetActive(false);
		}

		void UpdateSpreadAppIcon()
		{
			if (DALDANOManager.spreadManager != null)
			{
				spreadIcon.sprite = DALDANOManager.spreadManager.GetAppIcon();
			}
			spreadIconRoot.anchoredPosition = Vector3.zero;
		}

		void OnSpreadAppUpdated()
		{
			UpdateSpreadAppIcon();
		}
	}
}
