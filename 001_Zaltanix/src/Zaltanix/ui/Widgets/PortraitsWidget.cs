using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.UI;

namespace Zaltanix.UI.Widgets
{
	// The portraits of a level's enemies, wave after wave, each wave on its colour.
	public class PortraitsWidget : MonoBehaviour
	{
		public Image portraitPrefab;
		public Transform container;

		public void Setup(ZoneLevelWaveData _wave, Color _color, IAssetProvider _assetProvider)
		{
			foreach (string character in _wave.WaveCharacters)
			{
				Image portrait = Instantiate(portraitPrefab, container, false);
				portrait.sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(character, ConfigResources.TYPE_ICON.HEXAGON));
				portrait.color = _color;
				portrait.gameObject.SetActive(true);
			}
		}
	}
}
