using UnityEngine;
using zaltanix.coreserver.gachas;
using DG.Tweening;
using Zaltanix.Rings.Items;
using TMPro;
using UnityEngine.UI;

namespace Zaltanix.Rings.Gacha {
	public class RingsRingIconGachaView: IconGachaView {
		[SerializeField] GameObject[] stars;
		[SerializeField] GameObject Rays;

		ItemRingStaticModel ringmodel;
		public void Setup(Core.Game.AssetsProviders.IAssetProvider assetProvider, zaltanix.coreserver.calls.gachas.GachaPrizesModel model, ItemRingStaticModel ringmodel) {
			this.assetProvider = assetProvider;
			this.model = model;
			this.ringmodel = ringmodel;
			this.Show();
		}

		protected override void SetupHighlitght() {
			Rays.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 360), 10f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
		}

		protected override void Setup() {

			var icon = Zaltanix.Rings.UI.ConfigResources.GetRingIcon(model.json);

			Sprite iconPrize = assetProvider.ProvideResourceByName<Sprite>(icon, false, Core.Game.AssetsProviders.CleanType.CleanNone);
			if (iconPrize == null) {
				Debug.Log("No se encuentra -->" + icon);
			}
			this.icon = iconPrize;

			imgHolder.sprite = this.icon;

			for (int i = 0; i < stars.Length; i++) {
				if (i < ringmodel.rarity) {
					stars[i].gameObject.SetActive(true);
				}
				else {
					stars[i].gameObject.SetActive(false);
				}
			}
		}

		protected override void SetupValue() {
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
			Rays.transform.DOKill();
		}
	}
}
