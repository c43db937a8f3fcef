/*
 * Animates a full-screen promotion view, which SpreadManager.DoView instantiates and fills through
 * Setup. On enable, the cover scales in and then the interface fades in. Only after that does it
 * become interactable, and the spread button starts pulsing. DoSpread forwards to SpreadManager
 * and Close just closes. Both send ScreenDismissed upward before destroying the object.
 */
using DG.Tweening;

using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Spread
{
	public class SpreadViewController : MonoBehaviour
	{
		public CanvasGroup interfaceCanvasGroup;
		public Image spreadCover;
		public GameObject spreadButton;

		Tween tween;

		void OnEnable()
		{
			// Resetting scale, alpha, interactivity and rotation on each enable lets the intro
			// play the same way every time.
			spreadCover.transform.localScale = 0.5f * Vector3.one;
			interfaceCanvasGroup.alpha = 0;
			interfaceCanvasGroup.interactable = false;
			spreadButton.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

			spreadCover.transform
				.DOScale(Vector3.one, 0.35f)
				.SetEase(Ease.OutBack)
				.SetUpdate(true)
				.OnComplete(() =>
				{
					// The steps are chained: a 0.35 s OutBack scale, then a 1.5 s linear fade,
					// then input is enabled and a 0.9 to 1.0 pulse loops, all on unscaled time.
					interfaceCanvasGroup.DOFade(1f, 1.5f)
						.SetEase(Ease.Linear)
						.SetUpdate(true)
						.OnComplete(() =>
						{
							interfaceCanvasGroup.interactable = true;
							spreadButton.transform.localScale = 0.9f * Vector3.one;
							tween = spreadButton.transform
								.DOScale(Vector3.one, 0.35f)
								.SetUpdate(true)
								.SetLoops(-1, LoopType.Yoyo);
						});
				});
		}

		void OnDisable()
		{
			if (tween != null && tween.IsPlaying())
			{
				tween.Kill();
			}
		}

		public void Setup(Sprite sprite)
		{
			if (spreadCover != null)
			{
				spreadCover.sprite = sprite;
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
			}

			CloseSelf();
		}

		public void Close()
		{
			if (AudioPlayer.IsInstanceExists)
			{
				AudioPlayer.instance.PlaySFX();
			}

			CloseSelf();
		}

		void CloseSelf()
		{
			// SendMessageUpwards reaches this object and its parents; SpreadManager uses the
			// message to clear its open-view flag.
			SendMessageUpwards("ScreenDismissed", this);
			Destroy(gameObject);
		}
	}
}
