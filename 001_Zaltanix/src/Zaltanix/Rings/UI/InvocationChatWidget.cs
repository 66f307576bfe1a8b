using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Rings.UI
{
	// A chat message that shows a summoned hero: portrait, name and rarity stars. It sits in the chat's cells, which
	// are copied without injection: the portrait comes from the project's asset provider.
	public class InvocationChatWidget : MonoBehaviour
	{
		private IAssetProvider assetProvider;

		public Image portrait;
		public Text nameLabel;
		public List<GameObject> stars;

		public void Setup(string _characterId, string _characterName, int _rarity)
		{
			if (assetProvider == null)
				assetProvider = ProjectContext.Instance.Container.Resolve<IAssetProvider>();
			portrait.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(_characterId, ConfigResources.TYPE_ICON.HEXAGON));
			nameLabel.text = _characterName;
			for (int i = 0; i < stars.Count; i++)
				stars[i].SetActive(i < _rarity);
		}
	}
}
