/*
 * Sets a Text and/or TextMeshProUGUI on the same object to a localized format string, with its
 * placeholders filled from Localize's arguments; before Awake caches the components, Localize sets
 * nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.Utils.Localization
{
    /// <summary>
    ///     In charge of displaying text using language files.
    /// </summary>
    public class FormattedLocalizedLabel : MonoBehaviour
    {
        #region Members

        [Header("Parameters")]
        public string key;
        public LocalizationSystem.ECategory category;

        private Text _label;
        private TextMeshProUGUI _proLabel;
        #endregion

        #region Methods
        public void Localize(params object[] values)
        {
            String localizedText = LocalizationSystem.Localize(key, category);
            
            if(_label != null)
            {
                // String.Format throws FormatException if the text names a placeholder index
                // beyond the values given; e.g. Level {0} with 5 gives Level 5.
                _label.text = String.Format(localizedText, values);
            }

            if (_proLabel != null)
            {
                _proLabel.text = String.Format(localizedText, values);
            }

        }
        #endregion

        #region Event Handlers

        private void Awake()
        {
            _label = gameObject.GetComponent<Text>();
            _proLabel = gameObject.GetComponent<TextMeshProUGUI>();
        }
        #endregion
    }
}
