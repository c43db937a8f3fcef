/*
 * Keeps a lookup of the TweeningCanvas components under this object by key, and opens, closes or
 * switches between them. Awake builds the table and records the default canvas as current;
 * SwitchCanvas chains a close of the current canvas into an open of the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeltaNix.UI
{
    public class TweeningCanvasController : MonoBehaviour
    {
        #region Fields

        private TweeningCanvas currentCanvas;

        private Dictionary<string, TweeningCanvas> tweeningCanvasDict = new Dictionary<string, TweeningCanvas>();

        #endregion

        #region Unity Methods

        private void Awake()
        {
            // Without includeInactive, canvases on inactive objects are skipped; Add throws if two
            // canvases share a key. If several are marked default, the last one found becomes
            // current.
            TweeningCanvas[] tweeningCanvases = GetComponentsInChildren<TweeningCanvas>();

            foreach (TweeningCanvas tc in tweeningCanvases)
            {
                if (tc.defaultCanvas)
                {
                    currentCanvas = tc;
                }

                tweeningCanvasDict.Add(tc.key, tc);
            }
        }

        #endregion

        public void PopupCanvas(string key)
        {
            TweeningCanvas canvas = null;

            // Unknown keys are ignored here and in both CloseCanvas overloads.
            if (tweeningCanvasDict.TryGetValue(key, out canvas))
            {
                canvas.Open();
            }
        }

        public void CloseCanvas(string key)
        {
            TweeningCanvas canvas = null;

            if (tweeningCanvasDict.TryGetValue(key, out canvas))
            {
                canvas.Close();
            }
        }

        public void CloseCanvas(string key, Action callback)
        {
            TweeningCanvas canvas = null;

            if (tweeningCanvasDict.TryGetValue(key, out canvas))
            {
                canvas.Close(callback);
            }
        }

        public void SwitchCanvas(string key)
        {
            // With no current canvas nothing happens; with an unknown key the current one still
            // closes and currentCanvas keeps pointing at it. currentCanvas changes only after the
            // new canvas finishes opening.
            if (currentCanvas != null)
            {
                currentCanvas.Close(() =>
                {
                    TweeningCanvas canvas = null;

                    if (tweeningCanvasDict.TryGetValue(key, out canvas))
                    {
                        canvas.Open(() =>
                        {
                            currentCanvas = canvas;
                        });
                    }
                });
            }
        }
    }
}
