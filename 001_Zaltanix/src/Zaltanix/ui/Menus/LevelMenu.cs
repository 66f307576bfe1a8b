/*
 * Lists one zone's levels at the chosen difficulty as AreaWidgets inside a scroll content. Setup
 * stores the zone and the battle menus, then rebuilds the list. OnDifficultSelected rebuilds only
 * when the difficulty changes. Each rebuild destroys the previous widgets, asks the rings model
 * for the level keys, skips empty keys and creates one widget per level. ringsModel is set on
 * injection, which must happen before Setup.
 */
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Rings.Base;
using Zaltanix.UI.Widgets;
using UnityEngine;
using Zenject;
using Zaltanix.Rings.UI;
using DG.Tweening;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.kernel;
using Zaltanix.Rings.Utils;

namespace Zaltanix.UI.Menus
{
	public class LevelMenu : MonoBehaviour
	{
		[Inject] public IAssetProvider assetProvider;
        [Inject] private IGameStaticModel gameModel;
        private RingsGameStaticModel ringsModel;

		[SerializeField] GameObject AreaWidgetPrefab;
		[SerializeField] Transform scrollContentTransform;
		string zoneKey;
        /// <summary>
        /// Stored as a string and parsed with ToEnum when the list is built, with EASY passed as
        /// the default.
        /// </summary>
        string difficulty = "MEDIUM";
        List<AreaWidget> widgets = new List<AreaWidget>();
		BattleEditorMenu battleEditorMenu;
        BattleCharacterSelectionMenu battleCharracterSelectionMenu;

        [Inject]
        void OnInject()
        {
            ringsModel = (RingsGameStaticModel)this.gameModel;
        }

		public void Setup(string zoneKey, BattleCharacterSelectionMenu _battleCharracterSelectionMenu, BattleEditorMenu _battleEditorMenu)
		{
            battleCharracterSelectionMenu = _battleCharracterSelectionMenu;
			battleEditorMenu = _battleEditorMenu;
			this.zoneKey = zoneKey;
			Clean();
			ConfigureLevelMenu();
		}

		// All these levels are from the zone selected
		void CreateAreaWidgets(List<ZoneLevelModel> models)
		{
			foreach (var levelm in models)
			{
				var widget = Tools.Instantiate<AreaWidget>(this.AreaWidgetPrefab);
				// Each widget stays inactive while it is set up and parented, then is switched on
				// once configured.
				widget.gameObject.SetActive(false);

				widget.Setup(levelm, levelm.cost, battleCharracterSelectionMenu, battleEditorMenu, assetProvider);

				// Passing false keeps the prefab's local layout instead of its world position.
				widget.transform.SetParent(this.scrollContentTransform, false);
				widgets.Add(widget);

				widget.gameObject.SetActive(true);
			}
		}	
		
		public void OnDifficultSelected(string difficulty)
		{
			// Picking the current difficulty again does not rebuild the list.
			if(difficulty == this.difficulty)
				return;

			this.difficulty = difficulty;
			Clean();
			ConfigureLevelMenu();
		}
		
		void ConfigureLevelMenu()
		{
			List<string> keys = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, difficulty.ToEnum<RingsGameStaticModel.DIFFICULT_TYPE>(RingsGameStaticModel.DIFFICULT_TYPE.EASY));
			List<ZoneLevelModel> levels = new List<ZoneLevelModel>();
			foreach (var key in keys)
			{
				if(!string.IsNullOrEmpty(key))
				{
					levels.Add(ringsModel.GetZoneLevelModel(key));
				}
				else
				{
					Debug.LogWarning("#LevelMenu# Empty zone detected");
				}
				
			}
			CreateAreaWidgets(levels);
		}

		void Clean()
		{
			// Detaching first takes the old widgets out of the layout at once, since Destroy only
			// takes effect at the end of the frame. Any children not tracked in widgets are
			// detached but not destroyed.
			scrollContentTransform.DetachChildren();
			foreach (var item in widgets)
			{
				Destroy(item.gameObject);
			}
			widgets.Clear();
		}
	}
}
