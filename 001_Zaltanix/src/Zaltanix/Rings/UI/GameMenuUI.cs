/*
 * Runs the main hub menu: on Initialize it builds a lookup from screen position to button group,
 * fills the resource, portrait and button widgets, sets badges for quests, inbox and heroes, and
 * schedules delayed coroutines that collect building output and poll the inbox. CheckChangeMenu
 * then tries the automatic popups in a fixed order: activity, explorer, rate, offer. They share
 * the autoPopupShowed flag, so a popup raised by an earlier step stops the later ones. Button
 * clicks go through OnButtonClickWithFunction to the Go methods, which push other menus.
 * FreeResources undoes the touch subscription, badges, cached button ids and the resource
 * coroutines, so the next Initialize rebuilds from scratch.
 */
using Zaltanix.Core;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Controllers;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Tasks;
using GooglePlayGames;
using DG.Tweening;
using DoozyUI;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.chat;
using zaltanix.corebase;
using zaltanix.kernel;
using zaltanix.corebase.user;
using zaltanix.buildings;
using zaltanix.core.model.character;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Sales;
using Zaltanix.Rings.RingsCharacter;


namespace Zaltanix.Rings.UI
{
	public class GameMenuUI : BaseMenuUI 
	{
		Zaltanix.Rings.Camera.CameraPathController cameraController;

		[Inject] BuildingConstructorManager buildingConstructionManager;
		[Inject] GameSettings _gameSettings;
		[Inject] KongregateRingsController _kongregateController;
		[Inject] IWarehouse<Inventory> _inventoryWarehouse;
		[Inject] UserController userController;

		[SerializeField] public OfferButtonController offerButton;
		public bool menuForced;

		[Inject] FriendsSystem friendsSystem;
		[Inject] UserModel user;
		[Inject] CoreInBoxSystem coreInBoxSystem;
		[Inject] zaltanix.coreserver.controllers.ServerTimeController serverTimeController;
		[Inject] BuildingSystem _buildingSystem;
		/// <summary>
		/// Injected under the "localplayer" id; _gameDynamicModel and _ringsDynamicModel both read
		/// through this field.
		/// </summary>
		[Inject(Id="localplayer")] private IGameDynamicModel _iGameDynamicModel;
		[Inject] IChatController _chat;

		[Inject] public IAssetProvider _assetProvider { get; private set; }
		[Inject] public IGameStaticModel _gameStaticModel { get; private set; }
		/// <summary>
		/// Direct casts: if the injected models are not the Rings types, these throw
		/// InvalidCastException on first use rather than returning null.
		/// </summary>
		public RingsGameStaticModel _ringsStaticModel => (RingsGameStaticModel)_gameStaticModel;
		public RingsGameDynamicModel _ringsDynamicModel => (RingsGameDynamicModel)_gameDynamicModel;
		public IGameDynamicModel _gameDynamicModel => _iGameDynamicModel;
		private PhotonChatController chat => (PhotonChatController)_chat;
		[Inject] public IWarehouse<RingsCharacterModel> _characterWarehouse { get; private set; }

		//--------------	UI   --------------//

		public AllResourcesWidget						allResourcesWidget;
		public List<ButtonPositions> 					allButtonWithPosition;
		/// <summary>
		/// Built by MakeDictionary from allButtonWithPosition and null until then, which is why
		/// BlockingMenu checks it before use.
		/// </summary>
		Dictionary<ConfigUI.GAME_MENU_BUTTON_POSITIONS,AllButtonsWidget>	allButtonDictionary;
		public PortraitWidget									portrait;
		[System.Serializable]
		public class ButtonPositions
		{
			public AllButtonsWidget allButtons;
			public ConfigUI.GAME_MENU_BUTTON_POSITIONS position;
		}


		public GameObject city;

		[SerializeField] private TextMeshProUGUI collectQuestsAmount;
		[SerializeField] private GameObject questButton;


		[SerializeField] private TextMeshProUGUI newInboxAmount;
		[SerializeField] private GameObject inBoxButton;

		[SerializeField] private GameObject kongregateZone;

		[SerializeField] private GameObject techResourceWidget;
		[SerializeField] private RectTransform resourcesBackground;

		[SerializeField] private GameObject boatPrefab;

		/// <summary>
		/// Per-instance guard so ShowTechResources moves the resource background only once, however
		/// often it is called.
		/// </summary>
		bool techShown = false;

		//--------------	FORCE MENU   --------------//
		public static string 							forceMenu_zoneKey = string.Empty;
		public ActivityRewardWidget						activityRewardWidget;

		[Inject] private zaltanix.kernel.Kernel _kernel;
		public Button GPlayButton;
		[Inject] IAuthenticationSystem authSystem;

		public void ShowBadges()
		{
			Social.ShowAchievementsUI();
		}

		public void GoTower()
		{
			Zenject.DiContainer container = Zenject.ProjectContext.Instance.Container;

			zaltanix.kernel.SceneModel towerScene;
			// The scene is looked up by name in the kernel settings; the menu hides only after
			// EnterScene has been asked to switch.
			towerScene = _kernel.settings.GetSceneByName("Tower_Rings");

			_kernel.EnterScene(towerScene, null);
			this.Hide();
		}

		public void OpenGPlayBadges()
		{
			if(AudioCollection._instance != null) { AudioCollection._instance.Play("ui_click"); }
			// When not signed in, badges are shown only from the authentication success callback;
			// the failure callback does nothing, so a failed sign-in just leaves the player on
			// this menu.
			if(!authSystem.IsAuthenticated())
			{
				authSystem.Authenticate(
					ShowBadges,
					x => { return;  }
				);
			}
			else
			{
				ShowBadges(String.Empty);
			}
		}

		/// <summary>
		/// Runs after authentication or directly; once the achievements UI reports back, it stores
		/// in PlayerPrefs whether the player is still authenticated at that moment.
		/// </summary>
		private void ShowBadges(string info)
		{
			Debug.Log("antes de mostrar achievements. User autenticado? " + authSystem.IsAuthenticated());
			GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI((uiStatus) =>
			{
				if(authSystem.IsAuthenticated())
					PlayerPrefsX.SetBool("HasBeenAuthenticated",true);
				else
					PlayerPrefsX.SetBool("HasBeenAuthenticated",false);
				Debug.Log("despues de mostrar achievements. User autenticado? " + authSystem.IsAuthenticated());
			});
		}


	#region SYSTEM_MENU
		public override void Initialize()
		{
			// Both widgets start hidden; DoActivity and DoOfferButton decide later, from
			// CheckChangeMenu, whether to show them.
			activityRewardWidget.gameObject.SetActive(false);
			offerButton.gameObject.SetActive(false);

			base.Initialize();
			DoTouch(true);
			// Must run before the button and badge steps below, since they all read
			// allButtonDictionary.
			MakeDictionary();

			DoResourcesWidget();
			DoPortraitWidget();
			DoButtonsWidget();
			DoButtonsNotice();
			// Invoked by name after 0.25 s; each target checks activeInHierarchy, so a menu hidden
			// in that window starts no coroutines.
			base.Invoke("WaitToStartRefreshResources", 0.25f);
			base.Invoke("WaitToStartRefreshInBox", 0.25f);

			Zaltanix.Rings.Camera.CameraRotationController.SetEnableInteraction(true);

			ShowInvocationParticles();
			ShowQuestsAmount();
			ShowInBoxAmount();
			ShowKongregateZone();

			// Puts the chat into BUILDER status only if it is in another one, which avoids a
			// redundant status update on every entry.
			if (chat.StatusChat!=PhotonChatController.statusChat.BUILDER) {
				chat.SetStatus((int)PhotonChatController.statusChat.BUILDER);
			}

			// Called with the default force=true, so entering this menu always persists
			// SHOW_TECH_RESOURCE as "true".
			ShowTechResources();

			RefreshBoat();
		}
		public void OpenSettingsMenu()
		{
			OptionsPopup menu = MenuProvider.GetMenu<OptionsPopup>(TYPE_MENU.OptionsMenu);
			if(AudioCollection._instance != null) { AudioCollection._instance.Play("ui_click"); }
			GoNextMenu(menu);
		}


		bool autoPopupShowed = false;
		bool activityShowed = false;
		[Inject] RingsUserModel userModel;
		public override void CheckChangeMenu()
		{
			base.CheckChangeMenu();
			// Cleared on each pass so every menu change gets a fresh chance at exactly one
			// automatic popup.
			autoPopupShowed = false;

			DoActivity();
			DoExplorerPopup();
			DoRateMenu();
			DoOfferButton();
		}

		private void DoActivity()
		{
			// The activity feature is available once the tutorial is done, or earlier if the
			// tutorial task allows it; otherwise the widget stays hidden.
			if (TutorialController.instance.IsTutorialCompleted() || TaskInitTutorial.AllowActivity) 
			{
				if (CheckAutoActivity()) 
				{
					// Opening the popup marks autoPopupShowed, so the explorer, rate and offer
					// steps all stand down on this pass.
					GoActivity ();
					autoPopupShowed = true;
				} else 
				{
					activityRewardWidget.gameObject.SetActive (true);
					DoActivityWidget ();
				}
			} else 
			{
				activityRewardWidget.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Allows the automatic activity popup unless the tutorial is running or the stored day of
		/// year equals today's, which GoActivity records whenever the popup opens.
		/// </summary>
		private bool CheckAutoActivity()
		{
			bool allow = true;
			if (TaskInitTutorial.TutorialRunnig)
			{
				allow = false;
			}
			if (allow) 
			{
				if (DateTime.Now.DayOfYear == TaskShowSalesPopup.lastDayShowActivityPopup)
				{
					allow = false;
				}
			}
			return allow;
		}

		protected override void InitializeAfterEnable()
		{
			base.InitializeAfterEnable();
			// menuForced skips the widget intro animation once and is cleared here, so it affects
			// only the activation it was set for.
			if(!menuForced)
			{
				activityRewardWidget.InitAnimations();
			}
			menuForced = false;
		}

		private void DoActivityWidget(){
			if (!menuForced) {
				activityRewardWidget.Initialize(new ActivityRewardWidgetData(true,false));
			}
		}
			
		public void RefreshMenu(){
			ShowQuestsAmount ();
			ShowInBoxAmount ();
			ShowKongregateZone ();
			CheckChangeMenu ();
		}

		private void DoOfferButton()
		{
			// The offer button appears only when no earlier popup fired this pass; setting the
			// flag afterwards marks the offer menu as this pass's popup.
			if ((TutorialController.instance.IsTutorialCompleted () || TaskInitTutorial.AllowOffers) && !autoPopupShowed) {
				offerButton.Setup();
				offerButton.gameObject.SetActive(true);
				offerButton.ShowOfferMenuAtInitialize();
				autoPopupShowed = true;
			} else {
				offerButton.gameObject.SetActive(false);
			}
		}

		private void DoRateMenu()
		{
			if (TutorialController.instance.IsTutorialCompleted () && !autoPopupShowed) {
				// Needs the ALLOW_SHOW_RATE_MENU preference set to 1 and a stored version that
				// differs from the current APP_VERSION, so the prompt returns after an update but
				// not twice for the same version.
				if (PlayerPrefs.GetInt ("ALLOW_SHOW_RATE_MENU", 0) == 1) {
					if (PlayerPrefs.GetFloat ("ALLOW_SHOW_RATE_MENU_VERSION", 0f) != _gameSettings.APP_VERSION) {
						var mainMenu = MenuProvider.GetMenu<RateMenuUI> (TYPE_MENU.RateMenuUI);
						MenuProvider.GoNextMenu (mainMenu);
						autoPopupShowed = true;
					}
				}
			}
		}

		private void DoExplorerPopup()
		{
			if (GameMenuUI.forceMenu_zoneKey != string.Empty) {
				return;
			}
			// EXPLORER_TUTORIAL_TEXT_SHOWN moves -1 → 1 → 2: -1 means never shown, 1 means shown
			// on an earlier pass, 2 means done. The pass that sees 1 advances it and claims
			// autoPopupShowed, which keeps other popups away for one more pass.
			var configurationStaticModel	= (RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration();
			var levelToExplorerUnlock 		= configurationStaticModel.explorer_unlock_level;

			if (PlayerPrefs.GetInt ("EXPLORER_TUTORIAL_TEXT_SHOWN", -1) == 1) {
				PlayerPrefs.SetInt ("EXPLORER_TUTORIAL_TEXT_SHOWN", 2);
				autoPopupShowed = true;
			}

			// With an unlock level of 10 this fires from level 9, one level before the unlock.
			if (_gameDynamicModel.GetMainCharacter ().level >= levelToExplorerUnlock - 1 && PlayerPrefs.GetInt ("EXPLORER_TUTORIAL_TEXT_SHOWN", -1) == -1) {
				if (!autoPopupShowed) {
					PlayerPrefs.SetInt ("EXPLORER_TUTORIAL_TEXT_SHOWN", 1);
					var explorerPopup = MenuProvider.GetMenu<ExplorerMenuUI> (TYPE_MENU.ExplorerMenuUI);
					explorerPopup.InitExplorerTutorial ();
					autoPopupShowed = true;
				}
			}
		}


		private void DoButtonsNotice()
		{
			// Only buttons in the BOTTOM_RIGHT group are checked, and only the HEROES button gets
			// a badge. It lights when any character can be tweaked or invoked with the current
			// inventory.
			if(allButtonDictionary != null && allButtonDictionary.ContainsKey(ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT))
			{
				foreach(var b in allButtonDictionary[ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT].buttonWidgets)
				{
					if(b.function == ConfigUI.GAME_MENU_BUTTON_FUNCIONS.HEROES && b.particleMore != null)
					{
						if(WidgetHelpers.CanTweakAnyChar(_inventoryWarehouse, _characterWarehouse, _ringsStaticModel, _ringsDynamicModel) || 
							WidgetHelpers.CanInvokeAnyChar(_inventoryWarehouse, _characterWarehouse, _ringsStaticModel, _ringsDynamicModel, _userController))
						{
							b.particleMore.gameObject.SetActive(true);
						}
						else
						{
							b.particleMore.gameObject.SetActive(false);
						}
					}
				}
			}
		}

		private void FreeButtonsNotice()
		{
			// Turns off every badge particle in BOTTOM_RIGHT, not just the HEROES one, so no badge
			// stays lit after the menu is freed.
			if(allButtonDictionary != null && allButtonDictionary.ContainsKey(ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT))
			{
				foreach(var b in allButtonDictionary[ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT].buttonWidgets)
				{
					if(b.particleMore != null)
					{
						b.particleMore.gameObject.SetActive(false);
					}
				}
			}
		}

		private void ForceMenu()
		{
			if(forceMenu_zoneKey != string.Empty)
			{
				// A zone key containing "ARENA" opens the arena; any other key opens the map and
				// jumps to that level. The key is then cleared so it is acted on only once.
				if (forceMenu_zoneKey.Contains("ARENA"))
				{
					GoArena();
				}
				else
				{
					MapMenuUI map = MenuProvider.GetMenu<MapMenuUI>(TYPE_MENU.MapMenuUI);
					GoNextMenu(map);
					map.ForceGoLevel(forceMenu_zoneKey);
				}
				forceMenu_zoneKey = string.Empty;
			}
		}
		private void WaitToStartRefreshResources()
		{
			if(base.gameObject.activeInHierarchy)
			{
				// Two coroutines run side by side, one per building id; ProduceResources returns
				// at once if the player has no such building.
				StartCoroutine("ProduceResources", "ENERGY");
				StartCoroutine("ProduceResources", "ARENA_TICKETS");
			}
		}

		private void doozy()
		{
			var elems = global::DoozyUI.UIManager.GetElementNames();
			foreach (var elem in elems) 
			{
				Debug.LogError (elem);
			}
		}
		void DoTouch(bool _active)
		{
			// true subscribes touch input on the building manager when the menu opens;
			// FreeResources passes false to unsubscribe.
			buildingConstructionManager.SubscribeTouch(_active);
		}
		void MakeDictionary()
		{
			allButtonDictionary = new Dictionary<ConfigUI.GAME_MENU_BUTTON_POSITIONS,AllButtonsWidget>();
			// Dictionary.Add throws on a repeated key, so each position may appear only once in
			// allButtonWithPosition.
			foreach(var elem in allButtonWithPosition)
			{
				allButtonDictionary.Add(elem.position,elem.allButtons);
			}
		}
		void DoButtonsWidget()
		{
			foreach(var elem in allButtonWithPosition)
			{
				// Initial setup skips the animation, and ConfigureButtonsAsDefault only touches
				// positions already in the dictionary.
				ConfigureButtonsAsDefault(elem.position, false);
				elem.allButtons.Enable();
			}
		}

		public void ConfigureButtons(List<ButtonWidgetData> buttonsData, ConfigUI.GAME_MENU_BUTTON_POSITIONS position, string loadedId)
		{
			if(allButtonDictionary.ContainsKey(position))
			{
				// loadedId works as a cache key: a group already showing that id, or still
				// animating, is left alone. Calling twice with the same id rebuilds only once.
				if(!allButtonDictionary[position].inAnimation && allButtonDictionary[position].loadedId != loadedId)
				{
					AllButtonsWidgetData data = new AllButtonsWidgetData(buttonsData, _assetProvider);
					allButtonDictionary[position].loadedId = loadedId;
					allButtonDictionary[position].InitializeWithAnimation(data, 0.4f);
				}
			}
		}
		public void ConfigureButtonsAsDefault(ConfigUI.GAME_MENU_BUTTON_POSITIONS position, bool _withAnimation = true)
		{
			// "Default" marks the standard layout, whose buttons route clicks to
			// OnButtonClickWithFunction. FreeResources resets the ids, so the next Initialize
			// rebuilds every group.
			string loadedId = "Default";
			if(allButtonDictionary.ContainsKey(position))
			{
				if(!allButtonDictionary[position].inAnimation && allButtonDictionary[position].loadedId != loadedId)
				{
					AllButtonsWidgetData data = new AllButtonsWidgetData(_assetProvider, OnButtonClickWithFunction);
					allButtonDictionary[position].loadedId = loadedId;
					if(_withAnimation)
					{
						allButtonDictionary[position].InitializeWithAnimation(data, 0.4f);
					}
					else
					{
						allButtonDictionary[position].Initialize(data);
					}
				}
			}
		}


		void DoPortraitWidget()
		{
			PortraitWidgetData data = PortraitWidgetHelper.GetData(_assetProvider, userModel, (RingsCharacterDynamicModel)_gameDynamicModel.GetMainCharacter(), _userController);
			portrait.Initialize(data);
			portrait.Enable();
		}
		void DoResourcesWidget()
		{
			AllResourcesWidgetData data = AllResourcesWidgetHelper.GetData(_userController, _assetProvider, _gameStaticModel, _userController);
			allResourcesWidget.Initialize(data);
			allResourcesWidget.Enable();
		}



		void OnButtonClickWithFunction(ConfigUI.GAME_MENU_BUTTON_FUNCIONS _function)
		{
			// Sends a navigation analytics event named after the function plus "_Menu", e.g.
			// "SHOP_Menu", before routing. SALE has no action here.
			KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", navCollector.Collect(_function.ToString() + "_Menu", "Main Menu", "OpenMenu"));
			Debug.Log("#UI# ONCLICK: " + _function);
			switch(_function)
			{
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.FRIENDS):	GoFriends(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.HEROES):	GoHeroes(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.INBOX):		GoInbox(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.PLAY):		GoMap(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.ARENA):		GoArena();  break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.MISSIONS):	GoMissions(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.SALE):		break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.SHOP):		GoShop(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.CHAT):		GoChat(); break;
				case(ConfigUI.GAME_MENU_BUTTON_FUNCIONS.INVENTORY):	GoInventory(); break;
			}
		}

		public void GoInventory()
		{
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<InventoryMenuUI>(TYPE_MENU.InventoryMenuUI), false, true);
		}
		public void GoMissions()
		{
			analyticsProvider.SendEvent (clickMissions);
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<QuestMenuUI>(TYPE_MENU.QuestMenuUI), false, true);
		}
		public void GoMap()
		{
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.MapMenuUI), false, true);
		}
		public void GoInbox()
		{
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<InboxMenuUI>(TYPE_MENU.InboxMenuUI), false, true);
		}
		public void GoHeroes()
		{
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.CharactersMenuUI), false, true);
		}
		public void GOLOADING()
		{
			LoadingOn ();
			StartCoroutine (backLoading ());
		}
		IEnumerator backLoading ()
		{
			yield return new WaitForSeconds (1f);
			LoadingOff ();
		}
		public void GoFriends()
		{
			CharacterDynamicModel main 	= _gameDynamicModel.GetMainCharacter();
			int levelToFriend 			= ((RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration()).friends_unlock_level;

			// A nick without "#" sends the player to the login popup first, which gets GoFriends
			// as its callback so the same checks run again afterwards.
			if(!userController.GetNick().Contains("#"))
			{
				LoginPopupUI popup = MenuProvider.GetMenu<LoginPopupUI>(TYPE_MENU.LoginPopupUI);
				popup.Setup(GoFriends);
				MenuProvider.GoNextMenu(popup);
				return;
			}
			
			// With friends_unlock_level 5 the menu opens from level 4; below that, an error sound
			// plays and the locked message shows the configured level.
			if(main.level < levelToFriend - 1)
			{
				AudioCollection._instance.Play("ui_error");
				MenuProvider.EnablePopup(
					LanguageWrapper.Get("ME_FRIENDS_SYSTEM_LOCKED_TITLE", LanguageSheetType.MESSAGES),
					string.Format(LanguageWrapper.Get("ME_FRIENDS_SYSTEM_LOCKED_MESSAGE", LanguageSheetType.MESSAGES), levelToFriend),
					null,
					null);
			}
			else
			{
				AudioCollection._instance.Play("ui_click");
				OpenFriendsMenu();
			}
		}

		public void GoShop()
		{
			AudioCollection._instance.Play("ui_click");
			var shopMenu = MenuProvider.GetMenu<ShopMenuUI>(TYPE_MENU.ShopMenuUI);
			GoNextMenu(shopMenu, false, true);
			// Centering runs after the menu is pushed, so the shop opens on its in-app purchase
			// section.
			shopMenu.CenterSection(ShopSectionWidgetData.SHOP_SECTION.INAPPS, string.Empty);
		}

		public void GoActivity()
		{
			AudioCollection._instance.Play("ui_click");
			// Recording the day here is what stops CheckAutoActivity from auto-opening the popup
			// again the same day.
			TaskShowSalesPopup.lastDayShowActivityPopup = DateTime.Now.DayOfYear;
			MenuProvider.GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ActivityRewardMenuUI));
		}

		public void GoArena()
		{
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ArenaMenuUI), false, true);
		}
		public void GoChat()
		{
			AudioCollection._instance.Play("ui_click");
			GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ChatMenuUI), false, true);
		}

		public override void FreeResources()
		{
			base.FreeResources();
			DoTouch(false);
			FreeButtonsNotice();

			// Clearing loadedId makes the next ConfigureButtons or ConfigureButtonsAsDefault
			// rebuild each group even with the same id.
			foreach(var elem in allButtonDictionary)
			{
				elem.Value.loadedId = string.Empty;
			}
			allResourcesWidget.FreeResources();
			StopCoroutine("ProduceResources");
			StopCoroutine("ProduceResources");
			Zaltanix.Rings.Camera.CameraRotationController.SetEnableInteraction(false);
		}

		protected override void BlockingMenu()
		{
			// Returns early when the menu is blocked before Initialize has built the dictionary.
			if(allButtonDictionary == null)
			{
				return;
			}
			activityRewardWidget.BlockWidget();
			allResourcesWidget.BlockWidget();
			portrait.BlockWidget();
			foreach(var elem in allButtonDictionary)
			{
				elem.Value.BlockWidget();
			}
		}

		protected override void UnBlockingMenu()
		{
			allResourcesWidget.UnBlockWidget();
			portrait.UnBlockWidget();
			activityRewardWidget.UnBlockWidget();
			foreach(var elem in allButtonDictionary)
			{
				elem.Value.UnBlockWidget();
			}
		}

		public void BlockButtons(ConfigUI.GAME_MENU_BUTTON_POSITIONS position)
		{
			if(allButtonDictionary.ContainsKey(position))
			{
				allButtonDictionary[position].BlockWidget();
			}
		}
		public void UnBlockButtons(ConfigUI.GAME_MENU_BUTTON_POSITIONS position)
		{
			if(allButtonDictionary.ContainsKey(position))
			{
				allButtonDictionary[position].UnBlockWidget();
			}
		}
	#endregion
					
		/// <summary>
		/// productionTime is seconds per unit: 3600 divided by the hourly rate for the building's
		/// level, so 12 per hour gives 300 s. With 700 s elapsed since the last production, the
		/// first wait clamps to 0 and collection runs at once. The next wait is 300 − (700 % 300) =
		/// 200 s, and after that every 300 s.
		/// </summary>
		IEnumerator ProduceResources(string buildingId)
		{
			var dynamicModel = _gameDynamicModel.GetBuilding(buildingId);

			if(dynamicModel != null)
			{
				var staticModel = _gameStaticModel.GetBuilding(dynamicModel.templateId);
				var productionTime = 3600f / staticModel.resource_production[dynamicModel.level];
				int cur_time = serverTimeController.GetServerTimestamp();
				float lastProductionSeconds = (cur_time - dynamicModel.lastProductionTime);

				// A fixed half-second delay before the first collection wait begins.
				yield return new WaitForSeconds(0.5f);

				yield return new WaitForSeconds(Mathf.Clamp(productionTime - lastProductionSeconds, 0, float.MaxValue));
				while(true)
				{
					_buildingSystem.CollectResources(buildingId);
					yield return new WaitForSeconds(productionTime - lastProductionSeconds % productionTime);
					lastProductionSeconds = 0;
				}
			}
		}
		
		void ShowInvocationParticles()
		{
			if(buildingConstructionManager.InvocationParticles != null)
			{
				buildingConstructionManager.InvocationParticles.SetUserController(_userController);
				buildingConstructionManager.InvocationParticles.ShowInvocationParticles(true);
			}
		}

		void ShowQuestsAmount()
		{
			// Hidden until CHAPTER1_EASY reaches level 2, or level 3 while the tutorial is
			// running. Once visible, the badge counts completed but unclaimed quests across the
			// daily and regular groups.
			ProgressDynamicModel dynamicProgress = _iGameDynamicModel.GetProgressByTemplateId("CHAPTER1_EASY");

			if(dynamicProgress == null || dynamicProgress.currentLevel < 2 || (dynamicProgress.currentLevel < 3 && TaskInitTutorial.TutorialRunnig))
			{
				questButton.SetActive(false);
				return;
			}
			else
			{
				questButton.SetActive(true);
			}

			string[] groups = new string[2];
			groups[0] = "DAILY_QUESTS";
			groups[1] = "QUESTS";

			int totalAmount = 0;
			for(int i = 0; i < groups.Length; i++)
			{
				// The dictionary indexers expect both group keys, and every quest id they list, to
				// exist in the dynamic model.
				var group = _ringsDynamicModel.questGroups[groups[i]];
				for(int j = 0; j < group.quests.Length; j++)
				{
					if(_ringsDynamicModel.quests[group.quests[j]].is_completed && !_ringsDynamicModel.quests[group.quests[j]].is_claimed)
					{
						totalAmount++;
					}
				}
			}

			if(totalAmount > 0)
			{
				collectQuestsAmount.transform.parent.gameObject.SetActive(true);
				collectQuestsAmount.text = totalAmount.ToString();
			}
			else
			{
				collectQuestsAmount.transform.parent.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Static, so the ten-minute inbox schedule carries across menu instances. While it is
		/// still -1, RefreshInBox ends without refreshing.
		/// </summary>
		public static float lastInBoxRefresh = -1f;
		public void ShowInBoxAmount()
		{
			ProgressDynamicModel dynamicProgress = _iGameDynamicModel.GetProgressByTemplateId("CHAPTER1_EASY");
			// The inbox button needs CHAPTER1_EASY level 3, one level later than the quest button;
			// the badge shows the message count only when it is above zero.
			if(dynamicProgress == null || dynamicProgress.currentLevel < 3)
			{
				inBoxButton.SetActive(false);
				return;
			}
			else
			{
				inBoxButton.SetActive(true);
			}

			int count = coreInBoxSystem.GetMessageCount();
			if(count > 0)
			{
				newInboxAmount.transform.parent.gameObject.SetActive(true);
				newInboxAmount.text = count.ToString();
			}
			else
			{
				newInboxAmount.transform.parent.gameObject.SetActive(false);
			}
		}

		public void ShowTechResources(bool force=true)
		{
			if (!techShown) {
				// bool.Parse throws unless the stored string is "true" or "false"; the default
				// "false" keeps a missing key readable.
				var activeTech = bool.Parse (PlayerPrefs.GetString ("SHOW_TECH_RESOURCE", "false"));
				if (force) {
					activeTech = true;
					PlayerPrefs.SetString ("SHOW_TECH_RESOURCE", "true");
					PlayerPrefs.Save ();
				}

				if (activeTech) {
					var leftPos = resourcesBackground.localPosition;
					// Moves the resource background down 47 units to make room for the tech
					// widget; techShown stops this offset from stacking, e.g. a second call would
					// otherwise put it at −94.
					leftPos.y -= 47f;
					resourcesBackground.localPosition = leftPos;
					techResourceWidget.SetActive (true);
					techShown = true;
				} else {
					techResourceWidget.SetActive (false);
				}
			}
		}

		void WaitToStartRefreshInBox()
		{
			if(base.gameObject.activeInHierarchy)
			{
				StartCoroutine("RefreshInBox");
			}
		}

		IEnumerator RefreshInBox()
		{
			if (lastInBoxRefresh != -1f) {
				// Waits until ten minutes after the last refresh, clamped to 0–600 s: a refresh at
				// 100 s with Time.time at 400 waits 300 s.
				yield return new WaitForSeconds (Mathf.Clamp (lastInBoxRefresh + 600 - Time.time, 0, 600));
			
			
				coreInBoxSystem.Refresh (OnInBoxRefreshed);
				lastInBoxRefresh = Time.time;
			}
		}

		/// <summary>
		/// Updates the badge and schedules the next refresh, so refresh → callback → reschedule
		/// keeps polling while the menu stays active.
		/// </summary>
		void OnInBoxRefreshed(zaltanix.coreserver.calls.inbox.CallInBoxRefresh call)
		{
			ShowInBoxAmount();

			WaitToStartRefreshInBox();
		}

		#region Utils

		public void RefreshBoat()
		{
			// The boat appears only after the explorer popup has been shown and the character is
			// within one level of the explorer unlock.
			if (PlayerPrefs.GetInt ("EXPLORER_TUTORIAL_TEXT_SHOWN", -1) == -1) {
				boatPrefab.SetActive (false);
				return;
			}
			var explorer = _ringsDynamicModel.Explorer;

			var configurationStaticModel	= (RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration();
			var levelToExplorerUnlock 		= configurationStaticModel.explorer_unlock_level;

			if (_gameDynamicModel.GetMainCharacter ().level < levelToExplorerUnlock - 1) {
				boatPrefab.SetActive (false);
				return;
			}

			// An end time of 0 means no expedition is out, so the boat is docked; a future end
			// time hides it until the server timestamp reaches that value.
			if (explorer.SendToExploreEndTime != 0) {

				if (explorer.SendToExploreEndTime <= serverTimeController.GetServerTimestamp ()) {
					boatPrefab.SetActive (true);
					boatPrefab.transform.Find ("BoatPosition").transform.Find ("BoatShadow").gameObject.SetActive (true);
				} else {
					boatPrefab.SetActive (false);
				}
			} else {
				boatPrefab.SetActive (true);
				boatPrefab.transform.Find ("BoatPosition").transform.Find ("BoatShadow").gameObject.SetActive (true);
			}
		}

		public void BoatArriveAnimation()
		{
			boatPrefab.SetActive (true);
			var animator = boatPrefab.GetComponentInChildren<Animator> ();
			animator.Play ("BoatArrive");
			// The shadow is hidden during the arrive animation; RefreshBoat turns it back on when
			// the boat is shown at rest.
			boatPrefab.transform.Find ("BoatPosition").transform.Find ("BoatShadow").gameObject.SetActive (false);
		}
		#endregion

		#region transitions

		public void LoadingOn()
		{
			MenuProvider.LoadingOn();
		}
		public void LoadingOff()
		{
			MenuProvider.LoadingOff();
		}
		#endregion

		public void OpenFriendsMenu()
		{
			GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.FriendsMenuUI), false, true);
		}

		public void OnKongregateMenu() {
			_kongregateController.Open ();
		}

		private void ShowKongregateZone()
		{
			ProgressDynamicModel dynamicProgress = _iGameDynamicModel.GetProgressByTemplateId("CHAPTER1_EASY");
			// Same progress gate as the quest button: CHAPTER1_EASY level 2, or level 3 while the
			// tutorial runs.
			if(dynamicProgress == null || dynamicProgress.currentLevel < 2 || (dynamicProgress.currentLevel < 3 && TaskInitTutorial.TutorialRunnig))
			{
				kongregateZone.SetActive(false);
				return;
			}
			else
			{
				kongregateZone.SetActive(true);
			}
		}

		[Inject] NavActionsCollector navCollector;
		public BattleEditorMenu battleEditorMenu;

		/// <summary>
		/// Analytics event sent by GoMissions before the quest menu opens.
		/// </summary>
		private DesignEvent clickMissions = new DesignEvent("CLICK:MISSIONS");
	}
}
