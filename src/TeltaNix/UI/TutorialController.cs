/*
 * Steps through a tutorial made of GameObjects, keeping one step active at a time, and on
 * completion confirms through the base ConfirmCanvasController and tells ancestors the screen was
 * dismissed.
 */
using UnityEngine;

using TeltaNix.Audio;

namespace TeltaNix.UI
{
    public class TutorialController : ConfirmCanvasController
    {
        #region Fields

        public GameObject[] steps;

        private int currentIndex;

        #endregion

        #region Unity Methods

        /// <summary>
        /// Only step 0 is left active; with an empty steps array nothing is shown and both step
        /// methods return at once.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            currentIndex = 0;

            for (int i = 0; i < steps.Length; ++i)
            {
                steps[i].SetActive(i == 0);
            }
        }

        #endregion

        #region Public Methods

        public void PrevStep()
        {
            if (currentIndex <= 0)
            {
                return;
            }

            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            steps[currentIndex].SetActive(false);

            // Pre-decrement moves the index before the new step is shown; the guard above keeps it
            // at 0 or more.
            steps[--currentIndex].SetActive(true);
        }

        public void NextStep()
        {
            if (currentIndex >= steps.Length - 1)
            {
                return;
            }

            if (AudioPlayer.IsInstanceExists)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            steps[currentIndex].SetActive(false);

            steps[++currentIndex].SetActive(true);
        }

        public void ComplateTutorial()
        {
            Confirm();

            SendMessageUpwards("ScreenDismissed", this);
        }

        #endregion
    }
}
