using System.Collections.Generic;
using UnityEngine;
using zaltanix.coreserver.gachas;
using TMPro;
namespace Zaltanix.Rings.UI {
	public class RingsIconGachaView: IconGachaView {
		public TextMeshProUGUI quantityText;
		public TextMeshProUGUI nameText;
		public override void Setup(Core.Game.AssetsProviders.IAssetProvider assetProvider, zaltanix.coreserver.calls.gachas.GachaPrizesModel model) {
			this.assetProvider = assetProvider;
			this.model = model;
			this.Show();

			SetTextAndQuantity();
		}

		private string GetItemName() {

			string itemIngame = "fragment_";
			if (this.model.json.StartsWith(itemIngame)) {

				var name = this.model.json.Remove(0,  itemIngame.Length);
				var result = string.Format(LanguageWrapper.Get("BU_SHOP_FRAGMENTS OF", LanguageSheetType.BUILDER), LanguageWrapper.Get($"{name}_NAME", LanguageSheetType.CHARACTERS));
				return result;
			}
			else {
				string nameKey = model.json.ToUpper() + "_NAME";

                return LanguageWrapper.Get(nameKey, LanguageSheetType.ITEMS).ToUpper();
			}

		}

		void SetTextAndQuantity() {
			if (quantityText != null) {
				quantityText.text = this.model.value.ToString();
			}

			if (nameText != null) {
				nameText.text = GetItemName().ToString();
			}
		}

		protected override void SetupHighlitght() {
			if (model.highlight) {
				imgHolder.color = this.highlightColor;
			}
		}

        protected override void Setup() {

			string icon = string.Empty;

			if (model.json.StartsWith("fragment_")) {
				var prefix_fragment = "fragment_";
				var character = model.json.Remove(0, prefix_fragment.Length);
				icon = ConfigResources.GetIconCharacter(character, ConfigResources.TYPE_ICON.HEXAGON);
			}
			else {
				icon = ConfigResources.GetIconCrafting(model.json);
			}

			Sprite iconPrize = assetProvider.ProvideResourceByName<Sprite>(icon, false, Core.Game.AssetsProviders.CleanType.CleanNone);
			if (iconPrize == null) {
				Debug.Log("No se encuentra -->" + icon);
			}
			this.icon = iconPrize;

			imgHolder.sprite = this.icon;
		}

        protected override void SetupValue() {
			valueText.text = this.model.value.ToString() ;
        }

        void OnDestroy() {
			Dispose();
        }

        public override void Dispose() {
#if !USE_RESOURCES_BUNDLES
			if (icon != null) {
				assetProvider.UnloadResource(icon.name);
			}
#endif
		}
	}
}
