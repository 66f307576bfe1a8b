/*
 * Shows the local player's buildings on an indexed list of placeholders and runs the build-or-move
 * flow. Setup initializes the building system and fills the placeholders. PrepareBuildingAction
 * records the pending action and template, blocks the menu and focuses the portrait camera, whose
 * callback calls OnPlaceholderAccepted. A successful create or move plays spawn particles, fills
 * the placeholder and ends in FinishBuild, which clears the shared state, unblocks the menu and
 * announces FinishCronstruction. Failed creates are retried every second, with no failure handler
 * attached after five failures.
 */
using UnityEngine;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.buildings;
using Zaltanix.Core;
using zaltanix.coreserver.controllers;
using Zaltanix.Rings.Base;
using HedgehogTeam.EasyTouch;
using DoozyUI;
using Zaltanix.Messaging;
using zaltanix.localpushnotification;
using zaltanix.corebase;
using Zaltanix.Rings.Buildings;
using Zenject;
using Zaltanix.Rings.Utils;
using Zaltanix.Rings.Camera;
using zaltanix.rings.chat;

namespace Zaltanix.Rings.UI
{
	public partial class BuildingConstructorManager : MonoBehaviour
	{
		[Inject(Id = "localplayer")]
		private IGameDynamicModel _gameDynamicModel;

		[Inject]
		private IGameStaticModel _gameStaticModel;

		[Inject]
		private IMessageBus bus;
		[Inject]
		private RingsBuildingSystem buildingSystem;
		[Inject]
		BuildingConstruictionMenuUI buildingConstruction;

		[Inject]
		private PrivateChatController privateChatController;

		/// <summary>
		/// Indexed by position number: POSITION_BY_BUILDING values and stored building positions
		/// both index into it, so it must reach the highest one used, e.g. 17 entries for position
		/// 16. Several templates share index 1 in the map below.
		/// </summary>
		public List<BuildingPlaceholder> placeholders = new List<BuildingPlaceholder> ();

		public BossIslandManager bossIslandManager;

		[SerializeField]
		private ParticlesEvents spawnBuildingParticles;

		/// <summary>
		/// Building and position equivalencies, not all the positions are static
		/// Some of them could be blocked and need to not be used
		/// </summary>
		public Dictionary<string, int> POSITION_BY_BUILDING = new Dictionary<string, int> ()
	  {
		{ "MAIN_BUILDING", 0 },
		{ "ENERGY", 1 },
		{ "FUSION", 1 },
		{ "INVOCATION", 14 },
		{ "INVOCATION_BOSS", 16 },
		{ "ARENA_TICKETS", 1 },
		{ "GOLD_MINE", 4 },
		{ "TECH_MINE", 13 },
		{ "ARENA", 8 },
		{ "HOUSE", 6 },
		{ "EXPLORER", 10 },
		{ "TOWER", 15 },
		{ "TEST", 1 },//Buiolding to test 
		{ "TEST2", 1 }//Buiolding to test 
	  };

		#region currentAction

		//Cuidado si añadis alguna acción en medio
		private enum BUILDING_CURRENT_ACTION
		{
			/// <summary>
			/// NONE is the default value, so a fresh manager starts with no pending action.
			/// </summary>
			NONE = 0,
			WAITING_FOR_BUILD = 1,
			WAITING_FOR_MOVE = 2
		}

		#endregion currentAction

		/// <summary>
		/// Cached component of the scene object named Summon_Build, filled lazily by the property
		/// below and refreshed whenever an INVOCATION building is placed or finished.
		/// </summary>
		private InvocationParticles invocationParticles;

		public ParticlesEvents GetSpawnBuildingParticles()
		{
			return spawnBuildingParticles;
		}

		/// <summary>
		/// Fetched from MenuProvider on every access rather than cached.
		/// </summary>
		private GameMenuUI gameMenuUI
		{
			get { return MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI); }
		}

		public InvocationParticles InvocationParticles
		{
			get
			{
				// While the object is not found, the scene lookup repeats on every later access.
				if (invocationParticles == null)
				{
					GameObject o = GameObject.Find ("Summon_Build");
					if (o != null)
					{
						invocationParticles = o.GetComponent<InvocationParticles> ();
					}
				}

				return invocationParticles;
			}
		}


		/// <summary>
		/// State of the pending build or move: set by PrepareBuildingAction, read by
		/// OnPlaceholderSelected and OnPlaceholderAccepted, and reset by FinishBuild.
		/// </summary>
		private BUILDING_CURRENT_ACTION currentBuildingAction;
		private BuildingPlaceholder newBuildSelectedPlaceholder;
		private string currentBuildingId;
		/// <summary>
		/// -1 means no move is pending; only a move sets it, to the old position that FinishBuild
		/// frees.
		/// </summary>
		private int currentBuildingLastPosition = -1;
		/// <summary>
		/// Consecutive create failures; any success resets it to zero.
		/// </summary>
		private int createFailsCount;

		public void Setup ()
		{
			EasyTouch.On_SimpleTap += OnTouchEnter;

			buildingSystem.Init ();
			Initialize ();

			// Assignment replaces any existing callback, so only this manager rebuilds the boss
			// islands when the chat controller reports a refresh.
			privateChatController.OnRefreshBossesSuccess = OnRefreshBossesSuccess;
		}

		public void SubscribeTouch (bool subscribe)
		{
			// Removing first keeps one subscription however often this is called; removing a
			// handler that was never added does nothing.
			EasyTouch.On_SimpleTap -= OnTouchEnter;

			if (subscribe)
			{
				EasyTouch.On_SimpleTap += OnTouchEnter;
			}
		}

		public void Initialize ()
		{
			//Llenar lista de coordenadas que se ocupan a partir de las posiciones de los edificios del player
			//Inicializar el template adecuado en las posiciones libres

			List<int> positionsFilled = new List<int> ();

			// The explorer placeholder appears one level early: with an unlock level of 10, a
			// character at level 9 or above gets it.
			int looLevel = ((RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration ()).explorer_unlock_level;
			if (_gameDynamicModel.GetMainCharacter ().level >= looLevel - 1)
			{
				int position = POSITION_BY_BUILDING ["EXPLORER"];

				placeholders [position].Initialize ("EXPLORER");

				positionsFilled.Add (position);
			}

			//SIEMPRE AÑADIMOS LA TORRE 
			int positionTower = POSITION_BY_BUILDING["TOWER"];
			placeholders[positionTower].Initialize("TOWER");
			positionsFilled.Add(positionTower);

			// Each stored building goes to its saved position, but several templates have that
			// position overwritten on the model here first.
			foreach (string id in _gameDynamicModel.Buildings)
			{
				BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);

				//forzamos la posición 
				if (building.templateId == "ENERGY")
				{
					// -1 keeps these buildings off every placeholder, because only non-negative
					// positions are placed below.
					building.position = -1;
				}
				if (building.templateId == "ARENA_TICKETS")
				{
					building.position = -1;
				}
				//Cambio Temporal posición Casa
				if (building.templateId == "HOUSE")
				{
					building.position = 6;
				}
				if (building.templateId == "TOWER")
				{
					building.position = 15;
				}
				//Cambio Temporal posición Mina
				if (building.templateId == "GOLD_MINE")
				{
					building.position = 4;
				}
				if (building.templateId == "TECH_MINE")
				{
					building.position = 13;
				}
				// If two buildings land on one index, the second Initialize finds the slot taken
				// and only logs an error.
				if (building.position >= 0)
				{
					placeholders [building.position].Initialize (building.id);
					positionsFilled.Add (building.position);

					//FORZAMOS A ASIGNAR LA VARIABLE COMO INVOCATION, YA QUE CON EL BUG DE LA APK NO SE FIJA BIEN CUANDO SE INICIALIZA DESDE AQUI (VARIABLE QUE REALIZA LAS PARTÍCULAS)
					if (building.templateId == "INVOCATION")
					{
						GameObject o = GameObject.Find ("Summon_Build");
						if (o != null)
						{
							invocationParticles = o.GetComponent<InvocationParticles> ();
						}
					}
				}
			}

			// Unclaimed indexes get an empty id, which places nothing; Initialize then only runs
			// its one-time tutorial flag check.
			for (int i = 0; i < placeholders.Count; i++)
			{
				if (!positionsFilled.Contains (i))
				{
					placeholders [i].Initialize (string.Empty);
				}

			}

		}


		/// <summary>
		/// While a build or move is pending, a free placeholder becomes the single selected target
		/// and the accept button shows, and an occupied one clears the selection and hides it.
		/// Otherwise a free placeholder resets the game menu buttons. An occupied one, or any
		/// placeholder when the game menu is missing, gets its own tap handling.
		/// </summary>
		private void OnPlaceholderSelected (BuildingPlaceholder placeholder)
		{
			if (placeholder == null) return;

			if (currentBuildingAction != BUILDING_CURRENT_ACTION.NONE)
			{
				if (placeholder.IsFreePlaceholder ())
				{
					if (newBuildSelectedPlaceholder != null)
					{
						newBuildSelectedPlaceholder.HideSelectedParticles ();
					}

					newBuildSelectedPlaceholder = placeholder;
					newBuildSelectedPlaceholder.ShowSelectedParticles ();

					//habilitar botón ACEPTAR
					if (buildingConstruction != null)
					{
						buildingConstruction.ShowAcceptButton ();
					}
				}
				else
				{
					if (newBuildSelectedPlaceholder != null)
					{
						newBuildSelectedPlaceholder.HideSelectedParticles ();
					}
					newBuildSelectedPlaceholder = null;
					if (buildingConstruction != null)
					{
						buildingConstruction.HideAcceptButton ();
					}

					//deshabilitar botón ACEPTAR
				}
			}
			else
			{
				if (placeholder.IsFreePlaceholder () && gameMenuUI != null)
				{
					gameMenuUI.ConfigureButtonsAsDefault (ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT, true);
				}
				else
				{
					placeholder.OnTouchEnter ();
				}

			}
		}
		//Se prepara los datos dependiendo de si es una acción de construir o mover edificio
		public void PrepareBuildingAction (string templateId, int currentPosition = -1)
		{
			// A position of -1, the default, means a new build. Any other value means a move from
			// that position, which is remembered so FinishBuild can free it.
			if (currentPosition == -1)
			{
				currentBuildingAction = BUILDING_CURRENT_ACTION.WAITING_FOR_BUILD;
			}
			else
			{
				currentBuildingAction = BUILDING_CURRENT_ACTION.WAITING_FOR_MOVE;
				currentBuildingLastPosition = currentPosition;
			}

			// This id must be a key of POSITION_BY_BUILDING. The target placeholder, and later the
			// create or move position, are looked up by it, and a missing key throws
			// KeyNotFoundException.
			currentBuildingId = templateId;
			gameMenuUI.BlockMenu();
			//Cojemos la instancia del placeholder de la nueva posición, según el id del edificio.
			newBuildSelectedPlaceholder = placeholders[this.POSITION_BY_BUILDING[this.currentBuildingId]];

			// Camera.main must carry a BuildingPortraitCamera. OnPlaceholderAccepted is passed to
			// it as the callback, so no request is sent until the camera invokes it.
			BuildingPortraitCamera portraitCamera = UnityEngine.Camera.main.GetComponent<BuildingPortraitCamera> ();


			//Enfocamos el placeholder en el que se quiere construir
			portraitCamera.ShowPortrait (newBuildSelectedPlaceholder.gameObject, OnPlaceholderAccepted, false, 0.5f);

		}

		//Check if the build position, match with id prepare build in the BuildingConstructorManager
		public void OnPlaceholderAccepted ()
		{
			if (currentBuildingAction == BUILDING_CURRENT_ACTION.WAITING_FOR_BUILD)
			{
				// The count starts at 0 and each failure adds 1. Attempts made at counts 0 to 4
				// carry the retry handler. The attempt at count 5 has none, so a sixth failure
				// ends the loop.
				if(createFailsCount < 5)
                {
					buildingSystem.Create(currentBuildingId, POSITION_BY_BUILDING[currentBuildingId], OnCreateSuccess, OnCreateFailure);
				}
                else
                {
					buildingSystem.Create(currentBuildingId, POSITION_BY_BUILDING[currentBuildingId], OnCreateSuccess, null);
                }
				
			}
			else if (currentBuildingAction == BUILDING_CURRENT_ACTION.WAITING_FOR_MOVE)
			{
				// Moves get only the success callback shared with create, so they are never
				// retried.
				buildingSystem.Move (currentBuildingId, POSITION_BY_BUILDING[currentBuildingId], OnCreateSuccess);
			}
		}

		private void OnCreateFailure()
        {
			createFailsCount++;
			// After one second OnPlaceholderAccepted reads the action again; if FinishBuild has
			// reset it to NONE meanwhile, nothing is sent.
			StartCoroutine(WaitAndTryAgain());
        }

		private System.Collections.IEnumerator WaitAndTryAgain()
        {
			yield return new WaitForSeconds(1.0f);
			OnPlaceholderAccepted();
		}
		
		//Called from the script 
		public void OnPlaceholderCancelled ()
		{
			// Passing true keeps a moved building's old placeholder intact.
			FinishBuild (true);

		}

		/// <summary>
		/// Carries the new building's id from OnCreateSuccess to the argument-less particle
		/// callback.
		/// </summary>
		string auxBuildingId = string.Empty;

		private void OnCreateSuccess (string buildingId)
		{
			// A success resets the counter, so the next build gets the full retry allowance.
			createFailsCount = 0;
			this.auxBuildingId = buildingId;
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (buildingId);
			// The effect is placed over the building's stored position. Its first callback fills
			// that placeholder and its finish callback closes the flow.
			spawnBuildingParticles.transform.position = placeholders [building.position].transform.position;
			spawnBuildingParticles.StartParticles (OnBuildingParticlesEvent, OnBuildingParticlesFinish);
			
		}

		void OnBuildingParticlesEvent ()
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (auxBuildingId);
			placeholders [building.position].Initialize (building.id);
		}

		void OnBuildingParticlesFinish ()
		{
			this.FinishBuild ();
		}

		private void FinishBuild (bool cancelled = false)
		{
			//template guardado y fijar la posición/placholder
			if (currentBuildingAction == BUILDING_CURRENT_ACTION.WAITING_FOR_MOVE && !cancelled)
			{
				// Only a completed move frees the old placeholder. A cancelled move leaves the
				// building where it was, and a build has no old position.
				placeholders [currentBuildingLastPosition].FreeResources ();
			}

			//Disable selected particles
			for (int i = 0; i < placeholders.Count; i++)
			{
				if (placeholders [i].IsFreePlaceholder ())
				{
					placeholders [i].HideParticles ();
				}
			}

			if (newBuildSelectedPlaceholder != null)
			{
				newBuildSelectedPlaceholder.HideSelectedParticles ();
			}

			// Read before currentBuildingId is cleared, because the summon branch at the end still
			// needs it.
			bool isInvocation = "INVOCATION" == currentBuildingId;

			UIManager.HideUiElement ("BuildingConstructionMenuUI");
			currentBuildingAction = BUILDING_CURRENT_ACTION.NONE;
			newBuildSelectedPlaceholder = null;

			// Sent before the id is cleared, so listeners get the template id for completed and
			// cancelled actions alike.
			bus.Notify (new FinishCronstruction (currentBuildingId));

			currentBuildingId = string.Empty;

			currentBuildingLastPosition = -1;

			gameMenuUI.UnBlockMenu ();

			// Buttons are reset only when the game menu is active in the hierarchy.
			if (gameMenuUI.gameObject.activeInHierarchy)
			{
				gameMenuUI.ConfigureButtonsAsDefault (ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT, true);
			}
			buildingConstruction.FreeResources ();

			// INVOCATION opens the summon menu from its mapped placeholder and refreshes the
			// cached particles; every other template closes the portrait camera.
			if (isInvocation)
			{
				placeholders [this.POSITION_BY_BUILDING["INVOCATION"]].ShowSummonMenu ();
				GameObject o = GameObject.Find ("Summon_Build");
				if (o != null)
				{
					invocationParticles = o.GetComponent<InvocationParticles> ();
				}
			}
			else
			{
				BuildingPortraitCamera portraitCamera = UnityEngine.Camera.main.GetComponent<BuildingPortraitCamera> ();
				portraitCamera.HidePortraitCamera ();
			}

		}

		//CHAPUCILLA TEST
		public void ShowBuildingByTemplateID (string templateID)
		{
			// Only EXPLORER is placed here before the tap is simulated; other templates are tapped
			// at their mapped index as they are. An unknown id throws.
			if (templateID == "EXPLORER")
			{
				placeholders [this.POSITION_BY_BUILDING[templateID]].Initialize ("EXPLORER");
			}

			placeholders [this.POSITION_BY_BUILDING[templateID]].OnTouchEnter ();
		}

		/// <summary>
		/// Unknown ids return null instead of throwing; otherwise the result is whatever instance
		/// the mapped placeholder holds.
		/// </summary>
		public GameObject GetBuildingGoById (string _idBuilding)
		{
			if (this.POSITION_BY_BUILDING.ContainsKey (_idBuilding))
			{
				int idxPos = this.POSITION_BY_BUILDING [_idBuilding];
				return this.placeholders [idxPos].GetBuildingGO ();
			}
			return null;
		}

		private void OnRefreshBossesSuccess ()
		{
			bossIslandManager.InitializeBosses ();


		}
	}

	/// <summary>
	/// Bus event raised by FinishBuild with the template id of the finished or cancelled action.
	/// </summary>
	public struct FinishCronstruction : IMessageBusEvent
	{
		public string buildingName;
		public FinishCronstruction(string name)
		{
			buildingName = name;
		}
	}

}
