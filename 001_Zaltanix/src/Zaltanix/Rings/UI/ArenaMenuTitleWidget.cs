/*
 * Fills a menu header with the player's avatar, upper-cased name, level and a localized shop
 * button caption, and lets callers hook the shop button's click. Dispose, which OnDestroy also
 * calls, clears the button's click listeners and disposes the avatar.
 */
using Zaltanix.Core.Game.AssetsProviders;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI {
    public class ArenaMenuTitleWidget : MonoBehaviour, IDisposable
    {
        [SerializeField]
        AvatarWidget avatar;

        [SerializeField]
        Text playerNameLabel;

        [SerializeField]
        TMPro.TMP_Text playerLevel;

		[SerializeField]
		private Button shopButton;

		[SerializeField]
		private TMPro.TMP_Text shopButtonText;

        public void Init(IAssetProvider assetProvider, string avatarName, string playerName, int playerLevel)
        {
            avatar.Init(assetProvider, avatarName);
            playerNameLabel.text = playerName.ToUpper();
            this.playerLevel.text = playerLevel.ToString();
			this.shopButtonText.text = LanguageWrapper.Get ("BU_BUTTON_FUNCTION_SHOP", LanguageSheetType.BUILDER);
        }

		public void AddListener(UnityAction action)
		{
			// Removing first means calling AddListener repeatedly with the same action leaves it
			// registered once, so one click never fires it twice.
			this.shopButton.onClick.RemoveListener (action);
			this.shopButton.onClick.AddListener (action);
		}

        public void Dispose()
        {
			// The null checks let Dispose run even when serialized fields were left unassigned.
			if (shopButton != null) {
				this.shopButton.onClick.RemoveAllListeners ();
			}
			
			if (this.avatar != null) {
			    this.avatar.Dispose ();
			}
        }

		private void OnDestroy()
		{
			this.Dispose ();
		}
    }
}
