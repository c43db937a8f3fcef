/*
 * Drives the main menu's buttons. Each handler plays a click sound when an audio player exists,
 * then either switches canvases through the TweeningCanvasController on the same object or raises
 * GameEvent callbacks for other listeners. The manager's CATEGORY and LIST switches choose the
 * next screen, so the flow runs main, then category, then list, then game, skipping any screen
 * whose switch is off. Awake fetches the tweening controller and calls FindNextLevel before Start
 * reads category and level into the label. A PlayerPrefs value keeps the priv panel shown until
 * Agree stores 1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TeltaNix.Manager;
using TeltaNix.Utils;
using System;

namespace TeltaNix.UI
{
    public class MainCanvasController : MonoBehaviour
    {
        /// <summary>
        /// Names handed to the tweening controller to pick which canvas to switch to or close.
        /// </summary>
        public string mainCanvasName = "Main";
        public string settingCanvasName = "Setting";
        public string categoryCanvasName = "Category";
        public string listCanvasName = "List";
        public string shopCanvasName = "Shop";

        private TweeningCanvasController tweeningCanvasController;

        public Text levelLabel;
        public GameObject btn;
        public GameObject priv;

        void Awake()
        {
            // Taken from this same GameObject; every handler that switches or closes a canvas uses
            // it.
            tweeningCanvasController = GetComponent<TweeningCanvasController>();

            if (Singleton<DALDANOManager>.IsInstanceExists)
            {
                // Awake runs before any Start, so whatever this call updates is in place when
                // Start reads category and level.
                Singleton<DALDANOManager>.instance.FindNextLevel();
            }
        }

        protected virtual void Start()
        {
            // These run before the label checks, so the panel and button are set even when the
            // manager or localization is missing.
            ShowPriv();
            ShowBtn();
            // The label is filled only when the label, the manager and its localization manager
            // all exist; otherwise it keeps its scene text.
            if (levelLabel != null && Singleton<DALDANOManager>.IsInstanceExists && DALDANOManager.localizationManager)
            {
                levelLabel.font = DALDANOManager.localizationManager.font;
                // Category and level are zero-based, so category 2 and level 4 show as 3 and 5;
                // without the CATEGORY switch only the level number is formatted.
                if (Singleton<DALDANOManager>.instance.IsOn(SwitcherType.CATEGORY))
                {
                    levelLabel.text = string.Format(DALDANOManager.localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_LEVEL_LABEL),
                        Singleton<DALDANOManager>.instance.category + 1, Singleton<DALDANOManager>.instance.level + 1);
                }
                else
                {
                    levelLabel.text = string.Format(DALDANOManager.localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_LEVEL_LABEL_WITHOUT_CATEGORY),
                        Singleton<DALDANOManager>.instance.level + 1);
                }
            }
            if (DALDANOManager.adsManager)
            {
                // The banner is hidden each time this menu starts.
                DALDANOManager.adsManager.HideBannerAd();
            }
        }

        public void StartGame()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            // The null check keeps an event with no subscribers from throwing.
            if (GameEvent.GameStarted != null)
            {
                GameEvent.GameStarted();
            }
        }

        public void OpenCategory()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            if (!Singleton<DALDANOManager>.IsInstanceExists)
            {
                return;
            }

            // CATEGORY is checked before LIST; with neither switch on, the button starts the game
            // directly.
            if (Singleton<DALDANOManager>.instance.IsOn(SwitcherType.CATEGORY))
            {
                tweeningCanvasController.SwitchCanvas(categoryCanvasName);
            }
            else if (Singleton<DALDANOManager>.instance.IsOn(SwitcherType.LIST))
            {
                tweeningCanvasController.SwitchCanvas(listCanvasName);
            }
            else
            {
                if (GameEvent.GameStarted != null)
                {
                    GameEvent.GameStarted();
                }
            }
        }

        public void CloseCategory()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                // Back actions pass a random float between 0.6 and 0.8 to PlaySFX, while forward
                // actions pass nothing.
                Singleton<Audio.AudioPlayer>.instance.PlaySFX(UnityEngine.Random.Range(0.6f, 0.8f));
            }

            tweeningCanvasController.SwitchCanvas(mainCanvasName);
        }

        public void SelectCategory(int index)
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            // Raised before the screen change or game start, so listeners see the chosen category
            // first.
            if (GameEvent.CategorySelected != null)
            {
                GameEvent.CategorySelected(index);
            }

            if (Singleton<DALDANOManager>.instance.IsOn(SwitcherType.LIST))
            {
                tweeningCanvasController.SwitchCanvas(listCanvasName);
            }
            else
            {
                if (GameEvent.GameStarted != null)
                {
                    GameEvent.GameStarted();
                }
            }
        }

        public void CloseList()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX(UnityEngine.Random.Range(0.6f, 0.8f));
            }

            // Back from the list goes to the category screen when that switch is on, otherwise
            // straight to main.
            if (Singleton<DALDANOManager>.instance.IsOn(SwitcherType.CATEGORY))
            {
                tweeningCanvasController.SwitchCanvas(categoryCanvasName);
            }
            else
            {
                tweeningCanvasController.SwitchCanvas(mainCanvasName);
            }
        }

        public void SelectLevel(int index)
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            // Raised before GameStarted, so listeners see the chosen level first.
            if (GameEvent.LevelSelected != null)
            {
                GameEvent.LevelSelected(index);
            }

            if (GameEvent.GameStarted != null)
            {
                GameEvent.GameStarted();
            }
        }

        public void OpenShop()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            tweeningCanvasController.SwitchCanvas(shopCanvasName);
        }

        public void NoAds()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            if (Singleton<DALDANOManager>.IsInstanceExists)
            {
                // With ads already removed a toast says so; otherwise the removal confirmation
                // runs. With no toast listener the else branch runs even when noAds is set.
                if (Singleton<DALDANOManager>.instance.noAds && GameEvent.ToastPoped != null)
                {
                    GameEvent.ToastPoped(DALDANOManager.localizationManager.GetLocalizedValue(Constants.LOCALIZATION_KEY_ALREADY_NO_ADS));
                }
                else
                {
                    Singleton<DALDANOManager>.instance.ConfirmRemoveAds();
                }
            }
        }

        public void RateUs()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            Singleton<DALDANOManager>.instance.RateUs();
        }

        public void ShowTutorial()
        {
            if (Singleton<Audio.AudioPlayer>.IsInstanceExists)
            {
                Singleton<Audio.AudioPlayer>.instance.PlaySFX();
            }

            // The tutorial call is passed as the close callback, so it runs when the tweening
            // controller invokes it rather than at once.
            tweeningCanvasController.CloseCanvas(settingCanvasName, () =>
            {
                Singleton<DALDANOManager>.instance.ShowTutorial();
            });
        }

        public void ShowBtn()
        {
            // The button is shown only when an ads manager exists and isShowoppogame returns true.
            if(DALDANOManager.adsManager && DALDANOManager.adsManager.isShowoppogame())
            {
                btn.SetActive(true);
            }
            else
            {
                btn.SetActive(false);
            }
        }

        public void BtnOnClick()
        {
            DALDANOManager.adsManager.oppoGame();
        }

        public void ShowPriv()
        {
            // The "priv" key defaults to 0, so the panel shows until Agree stores 1.
            if (PlayerPrefs.GetInt("priv",0)==0)
            {
                priv.SetActive(true);
            }
            else
            {
                priv.SetActive(false);
            }
        }

        public void Waitoff()
        {
            // Application.Quit has no effect in the editor.
            Application.Quit();
        }

        public void Agree()
        {
            priv.SetActive(false);
            PlayerPrefs.SetInt("priv",1);
        }
    }
}
