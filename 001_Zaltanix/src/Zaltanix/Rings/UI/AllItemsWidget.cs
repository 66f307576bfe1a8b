/*
 * Shows a character's item list in a fixed pool of item widgets and keeps at most one of them
 * selected. Initialize clears the selection, gives one widget to each entry in currentItems and
 * disables the leftover slots. Each widget's data carries its index and OnClickItemWidget, which
 * toggles the selection, plays a click or back sound, and fires onItemActive or onItemDesactive
 * from the data object. ResetButtons goes through that same toggle to drop the current selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Rings.UI {

	public class AllItemsWidget : BaseWidget {

		/// <summary>
		/// Index of the selected widget, or -1 when none is; only Initialize and OnClickItemWidget
		/// change it.
		/// </summary>
		int activeItemPosition = -1;
		public Color desactiveColor;

		public List<ItemWidget> itemWidgets;

		AllItemsWidgetData data
		{ 
			get { return (AllItemsWidgetData)baseData; }
			set { baseData = value; }
		}

		public class ItemActive
		{
			bool isActive;
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			activeItemPosition = -1;
			DoItemWidgets ();
			Refresh ();
		}

		void DoItemWidgets()
		{
			// Slots past currentItems.Count are disabled; items past itemWidgets.Count get no
			// widget.
			for (int i = 0; i < itemWidgets.Count; ++i) {
				if (i < data.currentItems.Count) {
					ItemWidgetData itemWidgetData = ItemWidgetHelper.GetData (data.assetProvider, data.gameStaticModel, data.inventory, data.playerInventory, data.currentItems [i], i, OnClickItemWidget,
						data.charModel, data.inventoryWarehouse);
					itemWidgets [i].Initialize (itemWidgetData);
					itemWidgets [i].Enable ();
				} else {
					itemWidgets [i].Disable ();
				}
			}
		}

		public void ResetButtons()
		{
			if (this.data == null) {
				return;
			}

			// Passing the active index again takes the deselect branch, and with -1 the range
			// check makes this a no-op. Example: if position 2 is active, it becomes -1, ui_back
			// plays and onItemDesactive fires.
			OnClickItemWidget (this.activeItemPosition);
		}

		public void EnableLevelUpParticlesItemWidget(int _position)
		{ 
			// _position must be a valid index into itemWidgets.
			itemWidgets [_position].EnableLevelUpParticles ();
		}

		void OnClickItemWidget (int _position)
		{

			if (_position >= 0 && _position < itemWidgets.Count) {
				if (activeItemPosition != _position) {
					// Turns off the previously selected widget first, so only one widget shows as
					// active.
					if (activeItemPosition >= 0 && activeItemPosition < itemWidgets.Count) {
						itemWidgets [activeItemPosition].UpdateData (false);
					}

					activeItemPosition = _position;
					itemWidgets [_position].UpdateData (true);

					if (AudioCollection._instance != null) {
						AudioCollection._instance.Play ("ui_click");
					}

					if(data.onItemActive != null)
					{
						data.onItemActive (_position);
					}

				} else {
					// Clicking the widget that is already selected deselects it and reports the
					// deactivation instead of a selection.
					activeItemPosition = -1;
					itemWidgets [_position].UpdateData (false);

					if (AudioCollection._instance != null) {
						AudioCollection._instance.Play ("ui_back");
					}

					if(data.onItemDesactive != null)
					{
						data.onItemDesactive ();
					}
				}
			}
		}			

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}

		public override void Refresh ()
		{
		}

		public override void FreeResources ()
		{
			base.FreeResources ();
			// After the base cleanup, each item widget releases its own resources.
			foreach (ItemWidget item in this.itemWidgets) {
				item.FreeResources ();
			}
		}
	}

	public class AllItemsWidgetData : BaseWidgetData {
		public zaltanix.corebase.IGameStaticModel gameStaticModel;
		public IAssetProvider assetProvider;
		public List<string> currentItems;
		public System.Action<int> onItemActive;
		public System.Action onItemDesactive;
		public zaltanix.corebase.Inventory inventory;
		public zaltanix.corebase.Inventory playerInventory;
		public Zaltanix.Rings.RingsCharacter.RingsCharacterModel charModel;
		public Zaltanix.Core.Game.Base.Warehouses.IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse;

		public AllItemsWidgetData(List<string> _currentItems, IAssetProvider _assetProvider, zaltanix.corebase.IGameStaticModel _gameStaticModel, zaltanix.corebase.Inventory _inventory,
			zaltanix.corebase.Inventory _playerInventory, System.Action<int> _onItemActive, System.Action _onItemDesactive,
			Zaltanix.Rings.RingsCharacter.RingsCharacterModel _charModel, Zaltanix.Core.Game.Base.Warehouses.IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse)
		{
			this.playerInventory = _playerInventory;
			this.gameStaticModel = _gameStaticModel;
			this.inventory = _inventory;
			this.assetProvider = _assetProvider;
			this.currentItems = _currentItems;
			this.onItemActive = _onItemActive;
			this.onItemDesactive = _onItemDesactive;
			this.charModel = _charModel;
			this.inventoryWarehouse = _inventoryWarehouse;
		}
	}
}
