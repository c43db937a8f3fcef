/*
 * Drives one play scene: on Start it builds the current level, after the tutorial on first run,
 * and then listens for the static GameEvent restart and forward signals, which reload scenes
 * through DALDANOManager. Moving forward into a locked level first asks the player to confirm the
 * unlock. The public methods show or hide ads through DALDANOManager.adsManager and raise the win,
 * lose and toast events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TeltaNix.Manager;
using TeltaNix.Audio;
using TeltaNix.Utils;
using JengaDemolish.Core.UserInterface;

namespace TeltaNix
{
	public class DummyGame : MonoBehaviour
	{
		public Transform levelRoot;

		/// <summary>
		/// The stage is built only once the tutorial has been seen, either at once or from the
		/// tutorial's completion callback, whose result is ignored.
		/// </summary>
		protected virtual void Start()
		{
			if (DALDANOManager.instance.hasTutorialShown)
			{
				setupStage();
			}
			else{
				DALDANOManager.instance.ShowTutorial(result => {
					setupStage();
				});
			}
		}

		protected virtual void OnEnable()
		{
			GameEvent.RestartLevel += OnRestartLevel;
        	GameEvent.ForwardLevel += OnForwardLevel;
		}

		/// <summary>
		/// GameEvent's events are static and outlive the scene, so the handlers are detached here;
		/// otherwise a reloaded scene would leave this destroyed object subscribed.
		/// </summary>
		protected virtual void OnDisable()
		{
			GameEvent.RestartLevel -= OnRestartLevel;
        	GameEvent.ForwardLevel -= OnForwardLevel;
		}

        protected virtual void OnRestartLevel()
        {
            // Reset current level, reload the current game play scene.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        protected virtual void OnForwardLevel()
        {
			// Checks the level after the current one, so level 3 checks level 4; if the player
			// declines the unlock, nothing happens and play stays on this level.
			if(DALDANOManager.instance.IsLevelLocked(DALDANOManager.instance.level + 1)){
				DALDANOManager.instance.ConfirmUnlockLevel(confirmed =>{
					if(confirmed){
						ForwardAndEnterGame();
					}
				});
			}
            else{
				ForwardAndEnterGame();
			}
        }

		protected virtual void setupStage()
		{
			// Picks the level prefab by wrapping the level number over the category's prefabs:
			// level 7 with 5 prefabs gives index 2. levelObjects must not be empty, or the modulo
			// throws.
			CategoryInfo category = DALDANOManager.instance.gameSettings.gameCategory[DALDANOManager.instance.category];
			int levelIndex = DALDANOManager.instance.level % category.levelObjects.Length;
			GameObject level = Instantiate(category.levelObjects[levelIndex]);
			if(level){
				ShowEnd();
			}
		}

		private void ForwardAndEnterGame()
		{
			if(DALDANOManager.IsInstanceExists)
			{
				// Increases the current level, then reload the game play.
				DALDANOManager.instance.ForwardLevel();
				SceneManager.LoadScene(DALDANOManager.instance.gameScene);
			}
		}

		public void ShowBanner()
		{
			if (DALDANOManager.adsManager != null)	{
				DALDANOManager.adsManager.ShowBannerAd();
			}
		}

		public void HideBanner()
		{
			if (DALDANOManager.adsManager != null)	{
				DALDANOManager.adsManager.HideBannerAd();
			}
		}

		public void ShowInterstitial()
		{
			if (DALDANOManager.adsManager != null)	{
				DALDANOManager.adsManager.ShowInterstitialAd();
			}
		}

		public void ShowRewardedVideo()
		{
			if (DALDANOManager.adsManager != null)	{
				DALDANOManager.adsManager.ShowRewardedVideoAd();
			}
		}

		public void ShowNative()
		{
			if (DALDANOManager.adsManager != null)	{
				DALDANOManager.adsManager.ShowNativeAd();
			}
		}

		public void HideNative()
		{
			if (DALDANOManager.adsManager != null)	{
				DALDANOManager.adsManager.HideNativeAd();
			}
		}

        /// <summary>
        /// The order is fixed: an ad is shown first, then the manager records completion, then the
        /// LevelComplete listeners run.
        /// </summary>
        public void GameWin()
        {
			ShowAds();
			if (DALDANOManager.IsInstanceExists) {
				DALDANOManager.instance.CompleteLevel();
			}
			if (GameEvent.LevelComplete != null) {
				GameEvent.LevelComplete();
			}
        }

		public void GameLose()
		{
			ShowAds();
			if (GameEvent.LevelFail != null) {
				GameEvent.LevelFail("");
			}
		}

		public void ShowToast()
		{
			if (GameEvent.ToastPoped != null) {
				GameEvent.ToastPoped("这是一个TOAST.");
			}
		}

		public void ShowEnd()
		{
			// Requires an active object named EndOfLevelIndicatorInstance in the scene, since
			// GameObject.Find skips inactive objects.
			EndOfLevelIndicator endIndicator = GameObject.Find("EndOfLevelIndicatorInstance").GetComponent<EndOfLevelIndicator>();
			endIndicator.enabled = true;
		}

		/// <summary>
		/// Prefers a native ad when one is ready, and otherwise falls back to an interstitial.
		/// </summary>
		public void ShowAds()
        {
            if(DALDANOManager.adsManager != null && DALDANOManager.adsManager.IsNativeAdReady()){
                ShowNative();
            }else{
                ShowInterstitial();
            }
        }


	}
}
