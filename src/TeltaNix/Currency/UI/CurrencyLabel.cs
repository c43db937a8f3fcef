/*
 * Shows one currency's icon and amount from DALDANOManager, and refreshes the amount with a quick
 * shrink-and-grow pulse whenever a CurrencyUpdated event names its currencyIndex. Awake caches the
 * first child Image and Text, and OnEnable fills them through Setup before subscribing; OnDisable
 * unsubscribes. The running tween is the only shared state: while it is set, further updates skip
 * the pulse and write the text directly.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using TeltaNix.Manager;

namespace TeltaNix.Currency.UI
{
    public class CurrencyLabel : MonoBehaviour
    {

        #region Fields

        /// <summary>
        /// Index into DALDANOManager.instance.currencies; Start hides the label when it is past the
        /// end of that array.
        /// </summary>
        public int currencyIndex;

        public string currencyFormat = "{0:F0}";
        public float animationDuration = 0.05f;

        private Image currencyIcon;
        private Text currencyLabel;

        /// <summary>
        /// Non-null from the start of a pulse until its grow-back step completes.
        /// </summary>
        private Tween tween;

        #endregion

        #region Unity Methods

        private void Awake()
        {
            currencyIcon = GetComponentInChildren<Image>();
            currencyLabel = GetComponentInChildren<Text>();
        }

        private void Start()
        {
            if (DALDANOManager.IsInstanceExists && currencyIndex >= DALDANOManager.instance.currencies.Length)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            Setup();

            GameEvent.CurrencyUpdated += OnCurrencyUpdated;
        }

        private void OnDisable()
        {
            GameEvent.CurrencyUpdated -= OnCurrencyUpdated;
        }

        #endregion

        public void Setup()
        {
            // The range check matters because OnEnable runs before Start, so an out-of-range index
            // reaches here before Start can hide the object.
            if (DALDANOManager.IsInstanceExists && currencyIndex < DALDANOManager.instance.currencies.Length)
            {
                currencyIcon.sprite = DALDANOManager.instance.currencies[currencyIndex].icon;
                UpdateLabel(DALDANOManager.instance.GetCurrency(currencyIndex));
            }
        }

        #region Private Event Methods

        private void OnCurrencyUpdated(int amount, int currencyIndex)
        {
            if (this.currencyIndex != currencyIndex)
            {
                return;
            }

            if (tween != null)
            {
                UpdateLabel(amount);
                return;
            }

            // Both steps run on unscaled time through SetUpdate(true), so the pulse plays even
            // while timeScale is zero. At the midpoint the text is re-read from the manager
            // instead of using amount.
            tween = currencyLabel.transform.DOScale(Vector3.one * 0.5f, animationDuration)
                .OnComplete(() =>
                {
                    UpdateLabel(DALDANOManager.instance.GetCurrency(currencyIndex));

                    tween = currencyLabel.transform.DOScale(Vector3.one, animationDuration)
                        .OnComplete(() =>
                        {
                            tween = null;
                        })
                        .SetUpdate(true);
                })
            .SetUpdate(true);
        }

        private void OnUpdateScale(object value)
        {
            Color color = currencyLabel.color;
            currencyLabel.color = new Color(color.r, color.g, color.b, (float)value);
        }

        private void UpdateLabel(float amount)
        {
            // Int amounts arrive converted to float; the default "{0:F0}" prints them without
            // decimals, e.g. 250 as "250".
            currencyLabel.text = string.Format(currencyFormat, amount);
        }

        #endregion
    }
}
