using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Items;

namespace Zaltanix.Rings.UI
{
	// The board of a character's three ring slots: the icon of each equipped ring and, over it, the glyph of the
	// stat the ring mainly gives.
	public class RingsBoardWidget : MonoBehaviour
	{
		[Inject] private IAssetProvider assetProvider;

		public List<Image> ringIcons;
		public List<Image> glifoIcons;

		private readonly Dictionary<int, ItemRing> rings = new Dictionary<int, ItemRing>();

		public void Initialize()
		{
			rings.Clear();
			for (int i = 0; i < ringIcons.Count; i++)
			{
				ringIcons[i].gameObject.SetActive(false);
				glifoIcons[i].gameObject.SetActive(false);
			}
		}

		public void AddRing(int _slot, ItemRing _ring)
		{
			rings[_slot] = _ring;
			ringIcons[_slot].gameObject.SetActive(_ring != null);
			glifoIcons[_slot].gameObject.SetActive(false);
			if (_ring != null)
				ringIcons[_slot].sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetRingIcon(_ring.TemplateId));
		}

		public void ShowGlifoIcon()
		{
			foreach (KeyValuePair<int, ItemRing> pair in rings)
			{
				bool show = pair.Value != null && pair.Value.mainModifier != null;
				glifoIcons[pair.Key].gameObject.SetActive(show);
				if (show)
					glifoIcons[pair.Key].sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconGlifo(pair.Value.mainModifier.type.ToString()));
			}
		}
	}
}
