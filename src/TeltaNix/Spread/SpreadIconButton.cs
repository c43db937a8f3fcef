/*
 * Adds the promoted app's icon to a SpreadButton, with the same endless 50-unit vertical bob on
 * unscaled time. The icon is reloaded on every enable and whenever SpreadManager raises
 * SpreadAppUpdated. The subscription and the tween are both cleared on disable.
 */
using DG.Tweening;

using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Spread
{
	public class SpreadIconButton : SpreadButton
	{
		public RectTransform spreadIconRoot;
		public Image spreadIcon;

		Tween tween;
		
		void OnEnable()
		{
			UpdateSpreadAppIcon();
			spreadIconRoot.anchoredPosition = Vector2.zero;
			tween = spreadIconRoot.DOAnchorPosY(50, 0.5f)
				.SetUpdate(true)
				.SetLoops(-1, LoopType.Yoyo);
			SpreadManager.SpreadAppUpdated += OnSpreadAppUpdated;
		}

		void OnDisable()
		{
			SpreadManager.SpreadAppUpdated -= OnSpreadAppUpdated;
			if (tween != null && tween.IsPlaying())
			{
				tween.Kill();
			}
		}

		void UpdateSpreadAppIcon()
		{
			if (DALDANOManager.spreadManager != null)
			{
				spreadIcon.sprite = DALDANOManager.spreadManager.GetAppIcon();
			}
		}

		void OnSpreadAppUpdated()
		{
			UpdateSpreadAppIcon();
		}
	}
}
