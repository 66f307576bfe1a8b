/*
 * Lists as cards the buildings the local player does not own yet, sorted by cost, and when a card
 * is selected starts placing that building if the player can afford it. Cards are pooled across
 * Initialize calls: existing ones are reused, extra ones are instantiated, and unused ones stay
 * hidden.
 */
using zaltanix.buildings;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;
using Zaltanix.Rings.Base;
using UnityEngine;

namespace Zaltanix.Rings.UI{		
	public class BuildingSelectionMenu : BaseMenuUI {
		[Inject(Id = "localplayer")]
		private IGameDynamicModel _gameDynamicModel;
		[Inject]
		private IGameStaticModel _gameStaticModel;
		[Inject]
		public UserController _userController;
		[Inject]
		private BuildingConstructorManager buildingManager;

		public GameObject buildingCardWidget;
		public GameObject grid;

		private List<GameObject> cards = new List<GameObject>();
		private List<BuildingStaticModel> buildingsToShow = new List<BuildingStaticModel>();

		public override void Initialize () {
			base.Initialize();

			for(int i = 0; i < cards.Count; i++) {
				cards[i].SetActive(false);
			}
			
			buildingsToShow = new List<BuildingStaticModel>();

			foreach(string key in _gameStaticModel.Buildings) {
				var template = _gameStaticModel.GetBuilding(key);
				// Templates the player already has are skipped; the dynamic model must be a
				// RingsGameDynamicModel or the cast throws.
				if(!((RingsGameDynamicModel)_gameDynamicModel).HasBuilding(key)) {
					buildingsToShow.Add(template);
				}
			}

			// Sorted ascending by first build cost, so costs 300, 100 and 200 come out as 100,
			// 200, 300.
			buildingsToShow.Sort((a,b) =>  { return a.build_cost_1[0].CompareTo( b.build_cost_1[0] ); });

			for(int i = 0; i < buildingsToShow.Count; i++) {
				// card creation
				GameObject card;
				if(i < cards.Count) {
					card = cards[i];
					card.SetActive(true);
				}
				else {
					card = Instantiate(buildingCardWidget);
					cards.Add(card);
				}

				// Assigning parent this way keeps the world scale, so the local scale is reset to
				// one afterwards.
				card.transform.parent = grid.transform;
				card.transform.localScale = Vector3.one;

				BuildingCardWidget cardScript = card.GetComponent<BuildingCardWidget>();
				cardScript.Initialize(buildingsToShow[i], OnBuildingSelected);
			}
		}

		public override void FreeResources ()
		{
			base.FreeResources ();
		}

		void OnBuildingSelected(string templateId) {
			BuildingStaticModel building = _gameStaticModel.GetBuilding(templateId);
			// Only the first cost and resource are checked; if affordable, the menu closes before
			// the placement action is prepared, and otherwise only an error is logged.
			if(building.build_cost_1[0] <= _userController.GetResourceAmount(building.build_resource_1[0])) {
				GoBackMenu();
				buildingManager.PrepareBuildingAction(templateId, -1);
			}
			else {
				Debug.LogError("NO HAY PASTA " + building.build_resource_1[0] + " "+building.build_cost_1[0]+"/"+ _userController.GetResourceAmount(building.build_resource_1[0]));
			}
		}

        protected override void BlockingMenu() {
        }

        protected override void UnBlockingMenu() {
        }
    }
}
