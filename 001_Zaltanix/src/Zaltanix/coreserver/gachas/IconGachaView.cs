using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.calls.gachas;

namespace zaltanix.coreserver.gachas
{
	// A prize won (gacha, battle loot) shown as an icon: the view fills its icon, value and highlight from the prize.
	public abstract class IconGachaView : MonoBehaviour
	{
		public Image imgHolder;
		public TextMeshProUGUI valueText;
		public Color highlightColor = Color.yellow;
		public ParticleSystem particleEffect;

		protected IAssetProvider assetProvider;
		protected GachaPrizesModel model;
		protected Sprite icon;

		public virtual void Setup(IAssetProvider assetProvider, GachaPrizesModel model)
		{
			this.assetProvider = assetProvider;
			this.model = model;
			Show();
		}

		protected void Show()
		{
			Setup();
			SetupValue();
			SetupHighlitght();
		}

		public void EnableParticleEffect()
		{
			if (particleEffect != null)
				particleEffect.Play();
		}

		protected abstract void Setup();

		protected abstract void SetupValue();

		protected abstract void SetupHighlitght();

		public abstract void Dispose();
	}
}
