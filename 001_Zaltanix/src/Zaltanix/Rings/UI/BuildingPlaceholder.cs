/*
 * Holds one building slot in the world. It instantiates the prefab for the building it is given,
 * enables its collider once occupied, and routes taps to per-building camera moves, menus and
 * sounds. BuildingConstructorManager fills, frees and queries slots by index. The static
 * BUILDING_ALLOWED and tutorial flags are shared by all slots and gate what a tap does while the
 * init tutorial runs. Mine prefabs are also handed the building model, its static data and timing,
 * notification and resource services.
 */
using DoozyUI;
using zaltanix.corebase;
using System.Linq;
using System.Collections;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using System;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.controllers;
using zaltanix.localpushnotification;
using System.Collections.Generic;
using Zenject;
using zaltanix.coreserver;
using zaltanix.buildings;
using Zaltanix.Rings.Base;
using Zaltanix.Messaging;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Utils;
using Zaltanix.Rings.UI;
using Zaltanix.Tasks;
using zaltanix.corebase.user;

namespace Zaltanix.Rings.UI
{

	/// <summary>
	/// Raised with the template id when a tutorial tap on a building passes the BUILDING_ALLOWED
	/// filter.
	/// </summary>
	public struct ClickOnBuildingEvent : IMessageBusEvent
	{
		public string BuildingName;
		public ClickOnBuildingEvent(string buildingName)
		{
			BuildingName = buildingName;
		}
	}

	public class BuildingPlaceholder : MonoBehaviour
	{
		[Inject(Id = "localplayer")]
		private IGameDynamicModel player;

		/// <summary>
		/// Tutorial tap filter shared by every slot. NONE blocks all taps, ALL allows any, and any
		/// other value allows only that template id.
		/// </summary>
		public static string BUILDING_ALLOWED = "NONE";

		[Inject]
		private IAssetProvider assetProvider;
		[Inject]
		private IMessageBus bus;

		[Inject]
		private LocalPushNotificationApi localNotificationApi;

		[Inject]
		private ServerTimeController serverTimeController;
		[Inject]
		private BuildingsButtonsWarehouse buildingsButtonsWarehouse;

		[Inject]
		private BuildingConstructorManager buildingManager;

		[Inject]
		private UserController userController;

		[Inject]
		private BuildingSystem buildingSystem;

		[Inject]
		private ParticlesToResources particlesToResources;

		public Transform camTarget;

		/// <summary>
		/// These ids are placed with a new local model holding only the template id, not with the
		/// player's stored building.
		/// </summary>
		List<string> exceptionBuildingsList = new List<string>
		{
			"EXPLORER",
			"TOWER"
		};

		/// <summary>
		/// Null marks a free slot; IsFreePlaceholder, FreeResources and the tap paths all test it.
		/// </summary>
		private BuildingDynamicModel building;
		private BuildingsButtonDataDetails[] buttons;
		private GameObject buildingGO;
		private List<ButtonWidgetData> buttonsData;

		private ParticleSystem particles;
		private ParticleSystem particlesSelected;

		/// <summary>
		/// Shared by all slots so that only the first Initialize during the tutorial sets
		/// blockedByTutorial.
		/// </summary>
		private static bool initTutorialSetted = false;

		[Inject]
		public IGameStaticModel _gameStaticModel { get; private set; }

		/// <summary>
		/// The cast throws InvalidCastException if the injected model is not a
		/// RingsGameStaticModel.
		/// </summary>
		public RingsGameStaticModel _ringsStaticModel
		{
			get { return (RingsGameStaticModel)_gameStaticModel; }
		}

		public static bool blockedByTutorial = false;

		private void Awake()
		{
			// Free slots start with their collider off; Initialize enables it when a building is
			// placed.
			if (building == null)
			{
				//Collider de los placeholders libres deshabilitado hasta haber construido algo en su superficie 
				this.GetComponent<BoxCollider>().enabled = false;
			}
		}


		public GameObject GetBuildingGO()
		{
			return this.buildingGO;
		}
		//Es llamado en el function Initialize() del BuildingConstructorManager
		//Es llamado en el function ShowBuildingByTemplateID() del BuildingConstructorManager al crear un placeholder
		public void Initialize(string buildingId = "")
		{
			if(TaskInitTutorial.TutorialRunnig && !initTutorialSetted)
            {
				blockedByTutorial = true;
				initTutorialSetted = true;
            }
			if (!string.IsNullOrEmpty(buildingId))
			{
				// A stored building goes only into an empty slot. Ids in the exception list skip
				// this branch even when the slot is empty.
				if (building == null && !exceptionBuildingsList.Contains(buildingId))
				{
					building = player.GetBuilding(buildingId);
					// The prefab is found by template id, parented to this slot, then set to the
					// slot's local origin and identity rotation so it sits exactly on it.
					buildingGO = assetProvider.ProvideResourceByName<GameObject>(building.templateId);

					buildingGO = (GameObject)UnityEngine.Object.Instantiate(buildingGO, this.gameObject.transform, true);
					buildingGO.name = building.templateId;

					buildingGO.transform.localPosition = Vector3.zero;
					buildingGO.transform.localRotation = Quaternion.identity;
					//Collider de los placeholders con edificios habilitado por defecto para poder click en ellos
					this.GetComponent<BoxCollider>().enabled = true;
					// Templates whose id contains MINE also get their view controller wired, if
					// the prefab has one.
					if (building != null && building.templateId.Contains("MINE"))
					{
						MineViewController _minecontroller = buildingGO.GetComponent<MineViewController>();
						if (_minecontroller != null)
						{
							BuildingStaticModel _buildingstatic = _gameStaticModel.GetBuilding(building.templateId);
							_minecontroller.SetBuildingModels(building, _buildingstatic, buildingSystem, this.localNotificationApi, this.serverTimeController, this.particlesToResources);
						}
					}
				}
				else if (exceptionBuildingsList.Contains(buildingId))
				{
					this.GetComponent<BoxCollider>().enabled = true;
					building = new BuildingDynamicModel();
					building.templateId = buildingId;

					buildingGO = assetProvider.ProvideResourceByName<GameObject>(building.templateId);
					buildingGO = (GameObject)UnityEngine.Object.Instantiate(buildingGO, this.gameObject.transform, true);
					buildingGO.name = building.templateId;
					buildingGO.transform.localPosition = Vector3.zero;
					buildingGO.transform.localRotation = Quaternion.identity;
				}
				else
				{
					//este placeholder ya está ocupado
					Debug.LogError("#Buildings# You are trying to build a building with id " + buildingId + " in a placeholder that already contains a building " + this.gameObject.name);

				}
			}
		}

		//Es llamado en el function FinishBuild() del BuildingConstructorManager
		public void FreeResources()
		{
			// Only an occupied slot is cleared: the model and button data are dropped and the
			// instance destroyed. The collider is left as it is.
			if (building != null)
			{
				building = null;
				GameObject.Destroy(buildingGO);
				buttons = null;
				buttonsData = null;
			}
		}
		//Is called when you click on the placeholder
		public void OnTouchEnter()
		{

			//Si no hay edificio este placeholder esta libre y no podemos darle al touch
			if (TaskInitTutorial.TutorialRunnig)
			{
				// While the tutorial runs, every tap goes through the BUILDING_ALLOWED filter
				// instead of the normal path.
				HandleOnTutorial();
				return;
			}
			if (building != null)
			{
				DoClickAnim();
			}

		}

		void DoClickAnim()
		{
			GoToBuilding(building.templateId);
		}

		private IEnumerator Animate()
		{
			float scaleDuration = ConfigGeneral.MAX_DURATION_CLICK_BUILDING / 2;
			Vector3 actualScale = buildingGO.transform.localScale;
			Vector3 newSize = actualScale * ConfigGeneral.MAX_SIZE_CLICK_BUILDING;
			for (float t = 0; t < 1;)
			{
				buildingGO.transform.localScale = Vector3.Lerp(actualScale, newSize, t);
				yield return null;
				t += Time.deltaTime / scaleDuration;
			}

			newSize = actualScale;
			actualScale = buildingGO.transform.localScale;
			for (float t = 0; t < 1;)
			{
				buildingGO.transform.localScale = Vector3.Lerp(actualScale, newSize, t);
				yield return null;
				t += Time.deltaTime / scaleDuration;
			}
			GoToBuilding(building.templateId);
		}

		public void HandleOnTutorial()
		{
			// NONE ignores the tap. ALL, or a matching template id, raises ClickOnBuildingEvent
			// and opens the building. Any other id is ignored.
			if (BUILDING_ALLOWED == "NONE")
			{
				return;
			}
			if (BUILDING_ALLOWED == "ALL" || building.templateId == BUILDING_ALLOWED)
			{
				bus.Notify<ClickOnBuildingEvent>(new ClickOnBuildingEvent(building.templateId));
				GoToBuilding(building.templateId);
			}
		}

		/// <summary>
		/// Checks exact names for INVOCATION, INVOCATION_BOSS, ARENA, HOUSE and TOWER, and
		/// substrings for MINE and EXPLORER. Each match sets its own sound, and anything else plays
		/// ui_back. Camera branches pass the menu opener to ShowPortrait as its callback.
		/// </summary>
		private void GoToBuilding(string buildingName)
		{

			bool ClickSound = false;
			string AudioClipToPlay = string.Empty;
			Zaltanix.Rings.Camera.BuildingPortraitCamera portraitCamera;
			if (buildingName == "INVOCATION")
			{
				AudioClipToPlay = "ui_build_summon";
				ClickSound = true;
				portraitCamera = UnityEngine.Camera.main.GetComponent<BuildingPortraitCamera>();
				portraitCamera.Setup(0.75f, 12f, 2f, 1.5f, 0, 0);
				portraitCamera.ShowPortrait(this.gameObject, ShowSummonMenu, false);

			}
			else if (buildingName == "INVOCATION_BOSS")
			{
				AudioClipToPlay = "ui_build_summon_boss";
				ClickSound = true;
				portraitCamera = UnityEngine.Camera.main.GetComponent<BuildingPortraitCamera>();
				portraitCamera.Setup(0.75f, 24f, 16, 4f, -4f, 0f);
				portraitCamera.ShowPortrait(this.gameObject, ShowSummonBossMenu, false);
			}
			else if (buildingName == "ARENA")
			{
				AudioClipToPlay = "ui_build_arena";
				ClickSound = true;
				// A nick without '#' shows the login popup, set up to rerun DoArena. Otherwise
				// OnChangeNick is announced, which DoArena does not do, and the arena menu opens.
				if (!userController.GetNick().Contains("#"))
                {
					LoginPopupUI loginPopupUI = MenuProvider.GetMenu<LoginPopupUI>(TYPE_MENU.LoginPopupUI);
					loginPopupUI.Setup(DoArena);
					MenuProvider.GoNextMenu(loginPopupUI);
				}
                else
                {
					bus.Notify(new OnChangeNick());
					var arenaMenu = MenuProvider.GetMenu<ArenaMenuUI>(TYPE_MENU.ArenaMenuUI);
					MenuProvider.GoNextMenu(arenaMenu);
				}
			}
			else if (buildingName == "HOUSE")
			{
				AudioClipToPlay = "ui_build_quarter";
				ClickSound = true;
				var seeCharacters = MenuProvider.GetMenu<CharactersMenuUI>(TYPE_MENU.CharactersMenuUI);
				MenuProvider.GoNextMenu(seeCharacters);
			}
			else if (buildingName.Contains("MINE"))
			{
				AudioClipToPlay = "ui_build_mine";
				ClickSound = true;
				// ClaimResources runs on the child mine controller, if one exists, before the mine
				// menu is given this slot's model and the camera moves in.
				MineViewController minecontroller = transform.GetComponentInChildren<MineViewController>();
				if (minecontroller != null)
				{
					minecontroller.ClaimResources();
				}
				MineMenuUI mineMenu = MenuProvider.GetMenu<MineMenuUI>(TYPE_MENU.MineMenuUI);
				mineMenu.Setup(building);
				portraitCamera = UnityEngine.Camera.main.GetComponent<BuildingPortraitCamera>();
				portraitCamera.Setup(0.75f, 23f, 11f, 3.5f, 4.5f, 4f);
				portraitCamera.ShowPortrait(this.gameObject, ShowMineMenu, false);

			}
			else if (buildingName.Contains("EXPLORER"))
			{
				AudioClipToPlay = "ui_build_explorer";
				ClickSound = true;

				// The camera moves only once EXPLORER_TUTORIAL_TEXT_SHOWN holds a value other than
				// -1; before that the tap just plays the sound.
				if (PlayerPrefs.GetInt("EXPLORER_TUTORIAL_TEXT_SHOWN", -1) != -1)
				{
					// The offsets scale with the screen aspect against a fixed reference, e.g.
					// ratio 1.2 gives -7.2 for both.
					float ratio = UnityEngine.Camera.main.aspect / 1.77777779f;
					portraitCamera = UnityEngine.Camera.main.GetComponent<BuildingPortraitCamera>();
					portraitCamera.Setup(0.75f, 53f, 34f, 1, -6 * ratio, -6 * ratio);
					portraitCamera.ShowPortrait(this.gameObject, ShowExplorerMenu, false);
				}
			}
			else if (buildingName == "TOWER")
			{
				AudioClipToPlay = "ui_build_tower";
				ClickSound = true;
				GameMenuUI _gameMenu = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
				_gameMenu.GoTower();
			}

			if (ClickSound)
			{
				if (AudioCollection._instance != null)
				{
					AudioCollection._instance.Play(AudioClipToPlay);
				}
			}
			else
			{
				if (AudioCollection._instance != null)
					AudioCollection._instance.Play("ui_back");
			}

		}

		public void ShowMineMenu()
		{
			var menu = MenuProvider.GetMenu<MineMenuUI>(TYPE_MENU.MineMenuUI);
			MenuProvider.GoNextMenu(menu);
		}
		public void ShowExplorerMenu()
		{
			// While EXPLORER_ARRIVE_ANIMATION is unset, the boat arrival plays and the menu opens
			// ten seconds later; after that it opens at once.
			if (PlayerPrefs.GetInt("EXPLORER_ARRIVE_ANIMATION", -1) != -1)
			{
				var menu = MenuProvider.GetMenu<ExplorerMenuUI>(TYPE_MENU.ExplorerMenuUI);
				MenuProvider.GoNextMenu(menu);
			}
			else
			{
				StartCoroutine(WaitForBoatAndShowMenu());
			}
		}

		IEnumerator WaitForBoatAndShowMenu()
		{
			// The pref is written before the wait, so a repeat tap during the wait opens the menu
			// directly.
			PlayerPrefs.SetInt("EXPLORER_ARRIVE_ANIMATION", 1);
			MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI).BoatArriveAnimation();

			yield return new WaitForSeconds(10);
			var menu = MenuProvider.GetMenu<ExplorerMenuUI>(TYPE_MENU.ExplorerMenuUI);
			MenuProvider.GoNextMenu(menu);
		}
		//Called in object(function ShowSummonMenu) in the portrait camera
		public void ShowSummonMenu()
		{
			// Both branches open the same TYPE_MENU key; during the tutorial it is fetched as a
			// plain BaseMenuUI.
			if (TaskInitTutorial.TutorialRunnig)
			{
				BaseMenuUI invocationMenu;
				invocationMenu = MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.SummonMenuUI);
				MenuProvider.GoNextMenu(invocationMenu);
			}
			else
			{
				var invocationMenu = MenuProvider.GetMenu<SummonMenuUI>(TYPE_MENU.SummonMenuUI);
				MenuProvider.GoNextMenu(invocationMenu);
			}
		}

		public void ShowSummonBossMenu()
		{
			// Same split as ShowSummonMenu, for the boss summon key.
			if (TaskInitTutorial.TutorialRunnig)
			{
				BaseMenuUI invocationMenu;
				invocationMenu = MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.SummonBossMenuUI);
				MenuProvider.GoNextMenu(invocationMenu);
			}
			else
			{
				var invocationMenu = MenuProvider.GetMenu<SummonBossMenuUI>(TYPE_MENU.SummonBossMenuUI);
				MenuProvider.GoNextMenu(invocationMenu);
			}
		}

		private void SetupButtonData()
		{
			buttonsData = new List<ButtonWidgetData>();
			for (int i = 0; i < buttons.Length; i++)
			{
				Sprite spriteBG = assetProvider.ProvideResourceByName<Sprite>(buttons[i].icon_background);
				Sprite spriteIco = assetProvider.ProvideResourceByName<Sprite>(buttons[i].icon);
				ButtonWidgetData data = new ButtonWidgetData(spriteBG, spriteIco, buttons[i].text, GetCallback(buttons[i].callback));
				buttonsData.Add(data);
			}
		}

		public void ShowParticles()
		{
		}

		public void HideParticles()
		{
		}

		public void ShowSelectedParticles()
		{
		}

		public void HideSelectedParticles()
		{
		}

		public bool IsFreePlaceholder()
		{
			if (building == null)
				return true;

			return false;
		}

		private Action GetCallback(BBCallbackEnum enumCallback)
		{
			// Enum values without a case map to null.
			switch (enumCallback)
			{
				case BBCallbackEnum.MOVE:
					return DoMove;
				case BBCallbackEnum.SHOW_INFO:
					return DoShowInfo;
				case BBCallbackEnum.UPGRADE:
					return DoUpgrade;
				case BBCallbackEnum.ARENA:
					return DoArena;
			}

			return null;
		}

		private void DoMove()
		{
			Debug.LogError("MOOOOVE");
			// Passing the stored position makes the manager treat this as a move and free this
			// slot when the move completes.
			buildingManager.PrepareBuildingAction(building.id, building.position);
		}

		private void DoShowInfo()
		{
			Debug.LogError("SHOW INFOOO");
		}

		private void DoUpgrade()
		{
			Debug.LogError("UPGRADEEE");
		}

		private void DoArena()
		{
			// The popup reruns this same check, so the arena opens only once the nick contains
			// '#'.
			if (!userController.GetNick().Contains("#"))
			{
				LoginPopupUI loginPopupUI = MenuProvider.GetMenu<LoginPopupUI>(TYPE_MENU.LoginPopupUI);
				loginPopupUI.Setup(DoArena);
				MenuProvider.GoNextMenu(loginPopupUI);
			}
			else
			{
				var arenaMenu = MenuProvider.GetMenu<ArenaMenuUI>(TYPE_MENU.ArenaMenuUI);
				MenuProvider.GoNextMenu(arenaMenu);
			}
			
		}

		public string GetBuildingTemplateId()
		{
			// A free slot returns an empty string, so callers need no null check.
			if (building == null) return string.Empty;
			return building.templateId;
		}
	}
}
