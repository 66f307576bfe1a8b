/*
 * Startup task that chooses between running the tutorial and going straight to the game menu.
 * DoStart opens the chat widget, then calls InitGameMenu if the config disables the tutorial.
 * Otherwise it resets and disables the controller and re-checks whether the tutorial can be
 * enabled and whether a level 5 wait is still pending. If the tutorial may run, the task completes
 * only from the controller's finish callback. InitGameMenu shows the game menu, can route into a
 * zone forced through GameMenuUI.forceMenu_zoneKey, and completes the task.
 */
using System;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Core.Game.Base.Model.Progress;
using zaltanix.game.remotepush;
using Zaltanix.Messaging;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Rings.UI;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tasks
{
	public class TaskInitTutorial : Task
	{
		[Inject]
		RingsGameConfig ringsGameConfig;
		[Inject(Id = "localplayer")]
		public zaltanix.corebase.IGameDynamicModel dynamicModel;
		[Inject]
		IMessageBus bus;

		/// <summary>
		/// Static, so shared by all instances; while true, TutorialRunnig reads false whatever its
		/// stored value.
		/// </summary>
		static bool waitingLevel5 = false;
		public static bool WaitingLevel5 { get {
				return waitingLevel5;
			} set {
				waitingLevel5 = value;
			} }
		static bool tutorialRunnig = false;
		public static bool TutorialRunnig { 
			get { 
				if (WaitingLevel5)
					return false;
				return tutorialRunnig;
			} 
			set {
				tutorialRunnig = value;
			}
		}
		public Zaltanix.Controllers.Tutorial.TutorialController tutorial;	
		public GameObject easyTouch;
		public GameObject city;
		public IntroPopup intro;

		/// <summary>
		/// Reads the PlayerPrefs key the AllowOffers action sets to 1; a missing key defaults to 0,
		/// which gives false.
		/// </summary>
		public static bool AllowOffers
		{
			get{ return PlayerPrefs.GetInt ("AllowOffers", 0)==1; }
		}
		public static bool AllowActivity
		{
			get{ return PlayerPrefs.GetInt ("AllowActivity", 0)==1; }
		}
		protected override void DoStart ()
		{
			MenuProvider.GoNextMenu (MenuProvider.GetMenu<ChatWidget> (TYPE_MENU.ChatWidget));

			if (ringsGameConfig.TutorialDisabled) {
				InitGameMenu ();
			} else {
				tutorial.gameObject.SetActive (true);
				// The controller is reset and disabled before any decision, so it is re-enabled
				// below only when the tutorial really runs.
				StopTutorial ();
				if (intro != null)
					intro.GetComponent<DoozyUI.UIElement> ().Hide (true);
				TutorialRunnig = false;
				// With WaitingLevel5 set, chapter 1 at level 3 skips the tutorial; at level 5 it
				// goes on to the tutorial branch.
				if (!tutorial.CanBeEnabled () || (WaitingLevel5 && GetProgressChapter1()<5)) {
					InitGameMenu ();
				} else {
					TutorialRunnig = true;
					// The PlayerPrefs flag makes the token request go out at most once per
					// PlayerPrefs store, and the callback clears the running flag before
					// completing the task.
					tutorial.finishCallback = () => {
						if(PlayerPrefs.GetInt ("TutorialEventRequestToken", 0)!=1)
						{
							PlayerPrefs.SetInt ("TutorialEventRequestToken", 1);
							bus.Notify (new EventRequestToken ());
						}
						TutorialRunnig = false;
						Complete ();
					};	
					// If the controller is already running, it is not enabled again and no
					// EndLevel(5) is sent.
					if (!tutorial.IsRunning) {
						tutorial.Enable ();
						if (GetProgressChapter1 () == 5)
							bus.Notify (new EndLevel (5));
					}
				}
			}
		}

		/// <summary>
		/// Returns the current level of the CHAPTER1_EASY progress, or 0 when the player has none.
		/// </summary>
		int GetProgressChapter1()
		{
			ProgressDynamicModel p = dynamicModel.GetProgressByTemplateId ("CHAPTER1_EASY");
			if (p != null)
				return p.currentLevel;
			return 0;
		}

		public void StopTutorial()
		{
			tutorial.ResetTutorial ();
			tutorial.Disable ();
		}

		void InitGameMenu()
		{
			TutorialRunnig = false;
			if (this.city != null)
				city.gameObject.SetActive (true);
			if (this.easyTouch != null)
				easyTouch.gameObject.SetActive (true);
			GameMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI);
			// A non-empty forced key marks the menu as forced and routes by substring, checked in
			// order: TOWER, UNLOCK_, ARENA, otherwise a level. The key is cleared afterwards so it
			// is used once.
			if (GameMenuUI.forceMenu_zoneKey != string.Empty && gameMenu != null) {
				gameMenu.menuForced = true;
				gameMenu.Initialize ();
				gameMenu.uiElement.Show (true);
				gameMenu.CheckChangeMenu ();
				MenuProvider.SetCurrentMenu (gameMenu);
				if (GameMenuUI.forceMenu_zoneKey.Contains ("TOWER"))
					gameMenu.GoTower ();
				else
				if (GameMenuUI.forceMenu_zoneKey.Contains ("UNLOCK_"))
					GoMap (GameMenuUI.forceMenu_zoneKey);
				else
				if (GameMenuUI.forceMenu_zoneKey.Contains ("ARENA"))
					GoArena ();
				else
					GoLevel ();
				GameMenuUI.forceMenu_zoneKey = string.Empty;
			} else
			if (gameMenu != null) {
				gameMenu.menuForced = false;
				gameMenu.Initialize ();
				gameMenu.uiElement.Show (true);
				gameMenu.CheckChangeMenu ();
				MenuProvider.SetCurrentMenu (gameMenu);
			}
			// Reached even when no game menu was found.
			Complete ();
		}

		void GoArena()
		{
			BaseMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI);
			BaseMenuUI arenaMenu = MenuProvider.GetMenu<BaseMenuUI> (TYPE_MENU.ArenaMenuUI);
			MenuProvider.GoNextMenu (arenaMenu);
		}

		void GoLevel()
		{
			BaseMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI);
			MapMenuUI map = MenuProvider.GetMenu<MapMenuUI> (TYPE_MENU.MapMenuUI);
			ChapterMenuUI chapter = MenuProvider.GetMenu<ChapterMenuUI> (TYPE_MENU.ChapterMenuUI);
			MenuProvider.GoNextMenu (map);
			map.ForceGoLevel (GameMenuUI.forceMenu_zoneKey);
		}

		void GoMap(string unlockMap)
		{
			// Drops the first seven characters, so "UNLOCK_ZONE2" becomes "ZONE2".
			unlockMap = unlockMap.Remove (0, "UNLOCK_".Length);
			BaseMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI);
			MapMenuUI map = MenuProvider.GetMenu<MapMenuUI> (TYPE_MENU.MapMenuUI);
			map.SetMapToUnlock (unlockMap);
			MenuProvider.GoNextMenu (map);
		}
	}
}
