/*
 * Writes localized text, used as is without formatting, into each Text, TextMeshProUGUI or
 * TextMeshPro on the same object. Awake caches the components and localizes at once when
 * autoLocalize is on; with it off, callers choose when to call Localize, e.g. after setting key or
 * category.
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
    public class LocalizedLabel : MonoBehaviour
    {
        #region Members

        [Header("Parameters")]
        public string key;
        public LocalizationSystem.ECategory category;

        [Header("Settings")]
        public Boolean autoLocalize = true;

        private Text _label;
        private TextMeshProUGUI _proLabel;
        private TextMeshPro _proSceneLabel;
        #endregion

        #region Methods

        /// <summary>
        ///     Localizes the control text.
        /// </summary>
        public void Localize()
        {
            String localizedText = LocalizationSystem.Localize(key, category);

            if(_label != null)
            {
                _label.text = localizedText;
            }

            if (_proLabel != null)
            {
                _proLabel.text = localizedText;
            }

            if (_proSceneLabel != null)
            {
                _proSceneLabel.text = localizedText;
            }
        }
        #endregion

        #region Event Handlers

        private void Awake()
        {
            _label = gameObject.GetComponent<Text>();
            _proLabel = gameObject.GetComponent<TextMeshProUGUI>();
            _proSceneLabel = gameObject.GetComponent<TextMeshPro>();
            
            // Awake runs once per object, so automatic localizing does not refresh the text on
            // later enables; calling Localize again does.
            if (autoLocalize)
            {
                Localize();
            }
        }
        #endregion
    }
}
