/*
 * Displays resource amounts in a pool of resource widgets and keeps them updated. Initialize first
 * calls Refresh, which fills the widgets and rebuilds resourceWidgetsDictionary mapping resource
 * name to widget. It then calls SubscribeToResources, which registers each mapped widget's
 * UpdateData with the user controller and keeps the returned disposables so FreeResources can
 * unsubscribe them. Refresh lays widgets out either in the enumeration order of data.resources
 * (ignoreNames) or by the fixed resourcesNames list, where resources other than currencies also
 * show a storage capacity. AllResourcesWidgetHelper builds the data from the static resource list
 * and the user's current amounts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase.user;
using zaltanix.corebase;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Config;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Rings.UI {

	public class AllResourcesWidget : BaseWidget {

		private List<IDisposable> subscriptionList;

		[Inject]
		Zaltanix.Rings.Buildings.RingsBuildingSystem buildingSystem;

		[Inject]
		public IGameStaticModel _gameStaticModel { get; private set;}

		[Inject(Id = "localplayer")]
		private IGameDynamicModel _iGameDynamicModel;
		private IGameDynamicModel _gameDynamicModel {
			get {
				return this._iGameDynamicModel;
			}
		}

		public bool ignoreNames = false;
		public List<RESOURCE_TYPE> resourcesNames;
		public GridLayoutGroup grid;
		public List<ResourceWidget> resourceWidgets;
		Dictionary<string, ResourceWidget> resourceWidgetsDictionary;

		AllResourcesWidgetData data
		{ 
			get { return (AllResourcesWidgetData)baseData; }
			set { baseData = value; }
		}

		public override void FreeResources ()
		{
			// Without data there is no user controller to unsubscribe from, so the base cleanup is
			// skipped as well.
			if (data == null) {
				return;
			}

			foreach (var item in this.subscriptionList) {
				data.userController.UnSubscribeLocal (item);
			}
			// Replacing the list means a second FreeResources call does not unsubscribe the same
			// entries again.
			this.subscriptionList = new List<IDisposable>();

			base.FreeResources ();
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			// Refresh must run first, because it creates the dictionary that SubscribeToResources
			// looks widgets up in.
			Refresh ();
			SubscribeToResources ();
		}

		void SubscribeToResources ()
		{
			subscriptionList = new List<IDisposable> ();

			foreach (var item in data.resources) {
				// Resources that got no widget in Refresh are not subscribed, and null disposables
				// are not kept.
				if (resourceWidgetsDictionary.ContainsKey (item.Key)) {
					IDisposable disposable = data.userController.SubscribeLocal (item.Key, resourceWidgetsDictionary [item.Key].UpdateData);

					if (disposable != null) {
						subscriptionList.Add (disposable);
					}
				}
			}
		}

		public override void Refresh ()
		{
			if (ignoreNames) {
				RefreshWithoutNames ();
			} else {
				RefreshWithNames ();
			}
		}

		void RefreshWithoutNames ()
		{
			List<ResourceWidgetData> models = new List<ResourceWidgetData> ();
			resourceWidgetsDictionary = new Dictionary<string, ResourceWidget> ();

			// j counts filled widgets and does not advance on the "none" key. Example: resources
			// none, gold and tech with three widgets fill widgets 0 and 1 and disable widget 2.
			int j = 0;
			foreach (KeyValuePair<string, int> item in data.resources) {
				if (j < resourceWidgets.Count) {
					if (!item.Key.Equals ("none")) {
						string _resourceName = item.Key;
						Sprite resourceSprite = this.GetResourceSprite (_resourceName);
						ResourceWidgetData dataModel = new ResourceWidgetData (resourceSprite, data.resources [_resourceName], 0);

						resourceWidgets [j].Initialize (dataModel);
						resourceWidgets [j].Enable ();
						resourceWidgetsDictionary.Add (_resourceName, resourceWidgets [j]);

						j++;
					}
				}
			}
			for (int i = j; i < resourceWidgets.Count; ++i) {
				resourceWidgets [i].Disable ();
			}
		}

		void RefreshWithNames ()
		{
			resourceWidgetsDictionary = new Dictionary<string, ResourceWidget> ();
			// Stops at the shorter of the two lists; widgets past resourcesNames.Count keep
			// whatever state they already had.
			for (int i = 0; i < resourcesNames.Count && i < resourceWidgets.Count; ++i) {
				// The dictionary key and the resource amount lookup use the enum's Description()
				// text, while the building lookup below uses its ToString() name.
				string resourceName = resourcesNames [i].Description ();

				if (resourcesNames [i] == RESOURCE_TYPE.NONE) {
					resourceWidgets [i].Disable ();
				} else {

					ResourceWidgetData dataModel;

					// These three show a capacity of 0. Any other resource shows the storage of
					// its building at the building's current level, or the building system's max
					// capacity when the player has no such building.
					if (resourcesNames [i] == RESOURCE_TYPE.GEMS ||
						resourcesNames [i] == RESOURCE_TYPE.TECH ||
						resourcesNames [i] == RESOURCE_TYPE.GOLD) {
						dataModel = new ResourceWidgetData (this.GetResourceSprite (resourceName), data.resources [resourceName], 0);


					} else {
						var resourceMineModel = _gameDynamicModel.GetBuilding (resourcesNames [i].ToString ());

						if (resourceMineModel == null) {
							dataModel = new ResourceWidgetData (this.GetResourceSprite (resourceName), data.resources [resourceName], buildingSystem.GetMaxCapacity (resourceName));
						} else {
							zaltanix.buildings.BuildingStaticModel resourceMineStaticModel = _gameStaticModel.GetBuilding (resourceMineModel.templateId);
							dataModel = new ResourceWidgetData (this.GetResourceSprite (resourceName), data.resources [resourceName], resourceMineStaticModel.resource_storage[resourceMineModel.level]);
						}
					}

					resourceWidgets [i].Initialize (dataModel);
					resourceWidgetsDictionary.Add (resourceName, resourceWidgets [i]);
				}

			}
		}

		/// <summary>
		/// Tries the default icon path first. On a miss, ids starting with "fragment_" drop that
		/// 9-character prefix and use the character's hexagon icon, and all other ids use the
		/// crafting icon; for example, "fragment_abc" looks up character "abc". Can still return
		/// null, after logging the failed path.
		/// </summary>
		private Sprite GetResourceSprite(string _resourceId)
		{
			Sprite _spriteResource = data.assetProvider.ProvideResourceByName<Sprite> (ConfigResources.GetIconDefault (_resourceId), false);

			if (_spriteResource == null) {
				String path = String.Empty;

				if (_resourceId.StartsWith ("fragment_")) {
					string _idCharacter = _resourceId.Remove (0, 9);
					path = ConfigResources.GetIconCharacter (_idCharacter, ConfigResources.TYPE_ICON.HEXAGON);
				} else {
					path = ConfigResources.GetIconCrafting (_resourceId);
				}

				_spriteResource = data.assetProvider.ProvideResourceByName<Sprite> (path, false);

				if (_spriteResource == null) {
					Debug.Log ("No se encuentra -->" + path);
				}
			}

			return _spriteResource;
		}

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}
	}

	public class AllResourcesWidgetData : BaseWidgetData {
		public Dictionary<string, int> resources;
		public IAssetProvider assetProvider;
		public UserController userController;

		public AllResourcesWidgetData(Dictionary<string, int> _resources, UserController _userController, IAssetProvider _assetProvider)
		{
			this.resources = _resources;
			this.assetProvider = _assetProvider;
			this.userController = _userController;
		}
	}

	public class AllResourcesWidgetHelper {

		public static AllResourcesWidgetData GetData (zaltanix.corebase.user.UserController _useController, IAssetProvider _assetProvider, IGameStaticModel _gameStaticModel, UserController _userController)
		{
			// WidgetHelpers.assetProvider is static shared state; it is set only for the length of
			// this call and cleared before returning.
			WidgetHelpers.assetProvider = _assetProvider;


			Dictionary<string, int> resources = new Dictionary<string, int> ();

			foreach (string item in _gameStaticModel.Resources) {
				int amount = 0;

				amount = _userController.GetResourceAmount (item);

				// A resource listed twice in the static model keeps the amount from its last read.
				if (resources.ContainsKey (item)) {
					resources [item] = amount;
				} else {
					resources.Add (item, amount);
				}
			}

			WidgetHelpers.assetProvider = null;

			AllResourcesWidgetData data = new AllResourcesWidgetData (resources, _userController, _assetProvider);

			return data;
		}
	}
}
