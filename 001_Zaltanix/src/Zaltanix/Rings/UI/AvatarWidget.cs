/*
 * Shows a character's hexagon icon with an optional level label and an enabled or disabled tint.
 * Init loads the sprite through an asset provider, and Dispose unloads it by name when the widget
 * is destroyed.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class AvatarWidget : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private Image AvatarIcon;

        [SerializeField]
        private TextMeshProUGUI level;

        [SerializeField]
        private Color disabledColor;

        [SerializeField]
        private Color enabledColor;

        IAssetProvider assetProvider;
        public AvatarWidget() : base()
        {
        }

        public void Init(IAssetProvider assetProvider, string avatarName)
        {
            this.assetProvider = assetProvider;
            this.AvatarIcon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(avatarName, ConfigResources.TYPE_ICON.HEXAGON));
            // The Image is renamed to the avatar name because Dispose reads this name back to
            // unload the resource.
            AvatarIcon.name = avatarName;
            // The level label stays hidden until SetLevel supplies a value.
            if(level != null)
                level.gameObject.SetActive(false);
            SetEnabled();
        }

        public void SetLevel(int level)
        {
            if(this.level != null)
            {
                this.level.gameObject.SetActive(true);
                this.level.text = $"{level}";
            }
        }

        public void SetEnabled()
        {
            this.AvatarIcon.color = enabledColor;
        }

        public void SetDisabled()
        {
            this.AvatarIcon.color = disabledColor;
        }

        private void OnDestroy()
        {
            Dispose();
        }

        /// <summary>
        /// Does nothing before Init has stored a provider, so a widget destroyed without being
        /// initialised unloads nothing.
        /// </summary>
        public void Dispose()
        {
            if(assetProvider != null)
				assetProvider.UnloadResource(this.AvatarIcon.name);
        }
    }
}
