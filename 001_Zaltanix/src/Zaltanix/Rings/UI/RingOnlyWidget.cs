using System;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Items;

namespace Zaltanix.Rings.UI
{
	// A ring slot of a character: shows the ring equipped there (or an empty slot) and tells when it is pressed.
	public class RingOnlyWidget : MonoBehaviour
	{
		public RingCompactWidget ring;
		public Button button;
		public GameObject selectedFrame;

		private ItemRing currentRing;
		private int slot;
		private Action<int> onSelected;

		public void SetRing(ItemRing _ring, IAssetProvider _assetProvider, int _slot, Action<int> _onSelected)
		{
			currentRing = _ring;
			slot = _slot;
			onSelected = _onSelected;
			ring.SetRing(_ring, _assetProvider);
			button.onClick.RemoveListener(OnClick);
			button.onClick.AddListener(OnClick);
		}

		public ItemRing GetRing()
		{
			return currentRing;
		}

		public void SelectRing(bool _selected)
		{
			selectedFrame.SetActive(_selected);
		}

		private void OnClick()
		{
			if (onSelected != null)
				onSelected(slot);
		}
	}
}
