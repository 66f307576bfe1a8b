/*
 * Shows a localized skill name and description from the SKILLS sheet, and hides by deactivating
 * its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.Base;
using TMPro;

namespace Zaltanix.Rings.UI
{
    public class SkillDescriptionPanel : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI NameText;
        [SerializeField] TextMeshProUGUI descriptionText;

        void OnAwake() {
            HidePanel();
        }

        #region PRIVATE
        #endregion

        #region PUBLIC
        /// <summary>
        /// The panel stays hidden until ShowDescription is called.
        /// </summary>
        public void Initialize() {            
            HidePanel();
        }

        public void ShowDescription(string keyId) {            
            ShowPanel();

            // Keys are built by suffix: a keyId of X reads X_NAME and X_DESCRIPTION.
            NameText.text = LanguageWrapper.Get(keyId + "_NAME", "SKILLS");
            this.descriptionText.text = LanguageWrapper.Get(keyId + "_DESCRIPTION", "SKILLS");
        }

        public void HideDescription() {            
            HidePanel();
            // Only the description is cleared; the name text stays until the next ShowDescription.
            this.descriptionText.text = string.Empty;
        }

        #endregion

        #region PRIVATE
        void ShowPanel(){
            gameObject.SetActive(true);
        }

        void HidePanel() {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
