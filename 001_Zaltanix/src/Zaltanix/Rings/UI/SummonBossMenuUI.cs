/*
 * Lists the bosses that can be summoned and runs the summon sequence. A widget click checks that
 * the boss is not active and that resources suffice, shows a popup otherwise, then blocks the menu
 * and asks the boss system to invoke. On success it plays the invocation building's animation,
 * notifies each friend through private chat and posts to the chat menu. The animation callback
 * drives a cinematic camera to the boss, orbits while the island boss is prepared, then returns to
 * the building. Each branch of that chain, and a failed invoke, ends in LastStep, which restores
 * the portrait camera, unblocks and refreshes the menu. A separate path spawns invoked prize
 * characters once particles arrive.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.gachas;
using zaltanix.rings.chat;

using Zaltanix.Core.Game.AssetsProviders;

using Zaltanix.Rings.Base;
using Zaltanix.Rings.Player;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Bosses;
using Zaltanix.Rings.RingsCharacter;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class SummonBossMenuUI : BaseMenuUI
	{
		[Inject] public IAssetProvider _assetProvider { get; private set; }
		[Inject] public IGameStaticModel _gameStaticModel { get; private set; }
        [Inject]
        private RingsUserModel userModel;
        /// <summary>
        /// Hard cast: throws if the injected static model is not a RingsGameStaticModel.
        /// </summary>
        RingsGameStaticModel ringsStaticModel
		{
			get
			{
                RingsGameStaticModel result = null;
                result = (RingsGameStaticModel)_gameStaticModel;

                return result;
			}
		}
        RingsGameDynamicModel ringsDynamicModel
        {
            get
            {
                RingsGameDynamicModel result = null;
                result = (RingsGameDynamicModel)_iGameDynamicModel;

                return result;
            }
        }
		[Inject] private CallFactory _callFactory;
		/// <summary>
		/// Used for building lookups and boss-island calls; the second field of the same type below
		/// is used only for the invocation particles.
		/// </summary>
		[Inject] private BuildingConstructorManager buildingManager;
        [Inject(Id = "localplayer")]
        IGameDynamicModel _iGameDynamicModel;
        [Inject] private BuildingConstructorManager buildingConstructorManager;

        [Inject] private IMessageBus bus;
		[Inject] private PrivateChatController privateChatController;
		[SerializeField]
		BuildingPortraitCamera cameraPortrait;
		
		[SerializeField]
		CinematicCamera cinematicCam;
		
		public List<SummonBossWidget> summonWidgets;

		/// <summary>
		/// Holds the last spawned character model; GoBackMenu and DestroyInvokedCharacter destroy
		/// it.
		/// </summary>
		GameObject invokedCharacter;
		/// <summary>
		/// Holds the WaitingForParticles coroutine in its loop until OnParticlesReachInvokePoint
		/// clears it.
		/// </summary>
		bool waitingForParticles = false;
		/// <summary>
		/// While set, GoBackMenu returns at once; OnInvocationCallFinishParticles clears it.
		/// </summary>
		bool waitingForInvocation = false;
		bool invokedCharacterIsFragment = false;

		string invokedTemplateId=string.Empty;

		[Inject] ServerTimeController _serverTime;
		/// <summary>
		/// Set by DoSummonWidget; an error is logged if the menu is enabled before that has run.
		/// </summary>
		bool widgetsInit = false;

		/// <summary>
		/// Set by DoUseRune and cleared by LastStep.
		/// </summary>
		bool menuBlocked=false;

        /// <summary>
        /// Reset on each Initialize and cleared when control passes to the character menu, so
        /// GoBackMenu leaves the portrait camera and spawned model in place.
        /// </summary>
        bool allowHidePortraitCamera=true;

        public override void Initialize()
        {
            allowHidePortraitCamera = true;
            base.Initialize();
    		Refresh ();
        }

        public void OnMenuOpened()
        {
            bus.Notify(new InvokationEventMenuOpen());
        }

		void Refresh ()
		{
			DoSummonWidget ();
			ShowInvocationParticles ();
		}

		protected override void InitializeAfterEnable ()
		{
			base.InitializeAfterEnable();

			if (!widgetsInit)
				Debug.LogError ("NOT INIT");

			for (int i = 0; i < summonWidgets.Count; i++) {
				summonWidgets [i].InitializeCountDown ();
			}
		}

		/// <summary>
		/// The camera steps run through callbacks that carry no arguments, so the boss id, both
		/// transforms and the portrait camera position to return to are kept in fields.
		/// </summary>
		string idTemp;
		Vector3 lastPosition;
		Transform camPos;
		Transform bossPos;
		/// <summary>
		/// Called by the building animation with the boss id. The cinematic camera copies the
		/// portrait camera's pose so the move starts from the current view, and the UI is hidden.
		/// MoveCamera gets the boss camera anchor, a point 4 units above the boss and 2, then
		/// continues in CamInPosition. If either transform is missing, the sequence ends at once.
		/// </summary>
		void FinishAnimation(string _id)
		{
			idTemp = _id;
			camPos = buildingManager.bossIslandManager.GetCamPosForBoss(_id);
			bossPos = buildingManager.bossIslandManager.GetBossPosForBoss(_id);
			if(camPos != null && bossPos != null)
			{
				lastPosition = cameraPortrait.transform.position;
				cinematicCam.transform.position = lastPosition;
				cinematicCam.transform.rotation = cameraPortrait.transform.rotation;
				cinematicCam.gameObject.SetActive(true);
				cameraPortrait.gameObject.SetActive(false);
				uiElement.Hide(true);

				cinematicCam.MoveCamera(camPos.position, bossPos.position + new Vector3(0, 4f, 0), 2, ()=>{
					CamInPosition();
				});
			}
			else
			{
				LastStep();
			}
		}
		void CamInPosition()
		{
			// A boss island that is already ready skips the orbit and return flight.
			if(!buildingManager.bossIslandManager.IsReadyIslandBoss(idTemp))
			{
				// The boss counts as a beholder when its id contains "BEHOLDER"; the orbit centres
				// 8 units above the boss.
				bool isBeholder = idTemp.Contains("BEHOLDER");
				cinematicCam.OrbitCam(bossPos.position + new Vector3(0, 8f, 0), isBeholder);
			
				buildingManager.bossIslandManager.PrepareForActivateIslandBoss(idTemp, ()=>{
					FinishAnimBoss();
				});
			}
			else
			{
				LastStep();
			}
		}
		/// <summary>
		/// Calls MoveCamera with the saved portrait position and a point 4 units above the
		/// invocation building, then ends in LastStep. The building's animation is stopped right
		/// after the move starts.
		/// </summary>
		void FinishAnimBoss()
		{
			GameObject invocationBuilding = buildingManager
				.GetBuildingGoById("INVOCATION_BOSS");
			if(invocationBuilding != null)
			{
				cinematicCam.MoveCamera(lastPosition, invocationBuilding.transform.position + new Vector3(0, 4f, 0), 2, ()=>{
					LastStep();
				});
				
				BuildingAnimationHelper animation = invocationBuilding
					.GetComponent<BuildingAnimationHelper>();
				if(animation != null)
				{
					animation.StopAnim();
				}
			}
			else
			{
				LastStep();
			}
		}
		/// <summary>
		/// Common exit for every branch: restores the portrait camera, unblocks and rebuilds the
		/// widgets, and shows the UI hidden in FinishAnimation.
		/// </summary>
		void LastStep()
		{
			menuBlocked = false;
			cameraPortrait.gameObject.SetActive(true);
			cinematicCam.gameObject.SetActive(false);
			UnBlockMenu();
			Refresh();
			uiElement.Show(true);
		}

		/// <summary>
		/// A missing building or animation helper logs an error and ends the sequence immediately,
		/// so the menu is never left blocked.
		/// </summary>
		private void DoUseRune(string _id)
		{
			GameObject invocationBuilding = buildingManager
				.GetBuildingGoById("INVOCATION_BOSS");
			menuBlocked=true;

			if(invocationBuilding != null)
			{
				BuildingAnimationHelper animation = invocationBuilding
					.GetComponent<BuildingAnimationHelper>();
				if(animation != null)
				{
					animation.PlayAnimation(_id, FinishAnimation);
				}
				else
				{
					Debug.LogError("ANIMHELPER NULL");
					LastStep();
				}
			}
			else
			{
				Debug.LogError("BUILDINGGO NULL");
				LastStep();
			}
		}

		private int GetAmount (GachaSpinStaticModel _model)
		{
			return _userController.GetResourceAmount(_model.resource);
		}

		private Sprite GetResourceIcon (string _resourceID)
		{
			string iconName = GetIconBackground(_resourceID);
			Sprite result = _assetProvider.ProvideResourceByName<Sprite>(iconName, false);
			return result;
		}

		/// <summary>
		/// Example: "fire" becomes "BACKGROUND_FIRE".
		/// </summary>
		private string GetIconBackground (string _resourceID)
		{
			return "BACKGROUND_" + _resourceID.ToString().ToUpper();
		}



		/// <summary>
		/// Fills widgets in key order, skipping keys that start with "TEST" and keys without info.
		/// Keys beyond the widget count are dropped, and leftover widgets are disabled. Example: 5
		/// keys, one of them a test key, with 3 widgets fills all 3 and leaves the fourth real boss
		/// unshown.
		/// </summary>
		private void DoSummonWidget ()
		{
			widgetsInit = true;
			int viWidget = 0;
			List<string> keys = ringsStaticModel.GetAllBossInfoKeys();
			foreach(string key in keys)
			{
				if(key.StartsWith("TEST"))
				{
					continue;
				}
				BossSummonInfoModel info = ringsStaticModel.GetBossInfo(key);

				if(viWidget < summonWidgets.Count && info!=null)
				{
					bool isActive = buildingManager.bossIslandManager.IsActiveBoss(info.id);
					DateTime finishDate = buildingManager.bossIslandManager.GetFinishDate(info.id);
					summonWidgets[viWidget].Initialize(new SummonBossWidgetData(info, _assetProvider, _userController, _serverTime, finishDate, isActive, OnWidgetClick));
					summonWidgets[viWidget].Enable();
					viWidget++;
				}
			}
			for (int i = viWidget; i < summonWidgets.Count; i++)
			{
				summonWidgets[i].Disable();
			}
		}
		void OnWidgetClick(string _id)
		{
			if(CanUseRune(_id))
			{
				BlockMenu();
				CallInvoke(_id);
			}
		}
		/// <summary>
		/// Always calls OpenPopup, which shows nothing when both checks pass; returns true only for
		/// an inactive boss with enough resources.
		/// </summary>
		private bool CanUseRune(string _id)
		{
			bool isActive = buildingManager.bossIslandManager.IsActiveBoss(_id);
			bool haveResources = buildingManager.bossIslandManager.HaveResources(_id, _userController);
			OpenPopup(isActive, !haveResources);
			return !isActive && haveResources;
		}
		private void OpenPopup(bool _isActive, bool _notResources)
		{
			string titlePopup = string.Empty;
			string bodyPopup = string.Empty;

			// The missing-resources message takes precedence when both conditions hold.
			if(_notResources)
			{
				titlePopup = LanguageWrapper.Get("ME_ERRORCODE_BOSSNORESOURCES_TITLE", LanguageSheetType.MESSAGES);
				bodyPopup = string.Format(LanguageWrapper.Get("ME_ERRORCODE_BOSSNORESOURCES_MSG", LanguageSheetType.MESSAGES));
				MenuProvider.EnablePopup(titlePopup, bodyPopup, null);
			}
			else if(_isActive)
			{
				titlePopup = LanguageWrapper.Get("ME_ERROR_BOSS_ACTIVE_TITLE", LanguageSheetType.MESSAGES);
				bodyPopup = string.Format(LanguageWrapper.Get("ME_ERROR_BOSS_ACTIVE_MSG", LanguageSheetType.MESSAGES));
				MenuProvider.EnablePopup(titlePopup, bodyPopup, null);
			}
		}
		
		protected override void BlockingMenu ()
		{
			closeButton.interactable = false;

			for (int i = 0; i < summonWidgets.Count; i++) {
				summonWidgets [i].BlockWidget ();
			}

		}
		
		protected override void UnBlockingMenu ()
		{
			closeButton.interactable = true;

			for (int i = 0; i < summonWidgets.Count; i++) {
				summonWidgets [i].UnBlockWidget ();
			}

		}

		/// <summary>
		/// The portrait camera is hidden and the spawned model destroyed only when control did not
		/// pass to the character menu.
		/// </summary>
		public override void GoBackMenu ()
		{
			if(waitingForInvocation)
				return;
			base.GoBackMenu ();
			for(int i=0;i<summonWidgets.Count;i++)
			{
				summonWidgets[i].DisableParticles();
			}
            if(allowHidePortraitCamera)
            {
	            	cameraPortrait.HidePortraitCamera ();
                if (invokedCharacter != null)
                    Destroy(invokedCharacter);
            }
		}

		private void OnParticlesReachInvokePoint ()
		{
			waitingForParticles = false;
		}

		/// <summary>
		/// The menu is already blocked by OnWidgetClick, so a failed invoke must reach LastStep to
		/// unblock it. On success DoUseRune starts the animation chain, and each friend id gets a
		/// boss refresh message.
		/// </summary>
		private void CallInvoke(string _id)
		{
			if(AudioCollection._instance!=null)
				AudioCollection._instance.Play("ui_build_summon");

            bossSystem.Invoke(_id, (bool success) =>
            {
                if (success)
                {
                    DoUseRune(_id);
                    foreach (string id in ringsDynamicModel.friends.friends.Keys)
                    {
                        privateChatController.SendRefreshBosses(id);
                    }
                    ChatMenuUI chatMenu = MenuProvider.GetMenu<ChatMenuUI>(TYPE_MENU.ChatMenuUI);
                    if (chatMenu != null)
                    {
                        chatMenu.OnSubmit(_id, "boss");
                    }
                }
                else
                {


                    LastStep();
                }
            });
		}

		public override void FreeResources ()
		{
			base.FreeResources ();

		}

		public void DestroyInvokedCharacter()
		{
			if(invokedCharacter!=null)
				Destroy(invokedCharacter);
			// Cleared even when already null, so later checks see no model.
			invokedCharacter=null;
		}
		[Inject] BossesSystem bossSystem;

		/// <summary>
		/// Polls once per frame end until the particles arrive. Then, for each character or
		/// fragment prize, it loads and spawns the model at scale 1.75, 0.15 above the invocation
		/// point. A later prize overwrites the stored model and template id, so only the last one
		/// is tracked. The widgets are rebuilt at the end.
		/// </summary>
		IEnumerator WaitingForParticles(GachaPrizesModel[] prizes, Transform invocationPosition)
		{
			while (waitingForParticles)
			{
				yield return new WaitForEndOfFrame();
			}
			for (int viPrizes = 0; viPrizes < prizes.Length; viPrizes++)
			{
				GachaPrizesModel prize = prizes[viPrizes];
				
				if (prize.Type == GachaType.CHARACTER || prize.Type == GachaType.CHARACTER_FRAGMENT)
				{
					string character = prize.json;
					if (prize.Type == GachaType.CHARACTER_FRAGMENT)
					{
						// Example: "fragment_X" becomes "X", the template id used for loading and
						// lookup.
						character = character.Replace("fragment_", string.Empty);
						invokedCharacterIsFragment = true;
					}
					else
					{
						invokedCharacterIsFragment = false;
					}
					invokedTemplateId = character;
					
					RingsBattleCharacterView originalCharacter = _assetProvider.ProvideResourceByName<RingsBattleCharacterView>(character, false);
					
					originalCharacter = Instantiate(originalCharacter);
					originalCharacter.transform.SetParent(invocationPosition.transform, false);
					originalCharacter.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);
					originalCharacter.transform.localPosition = new Vector3(0, 0.15f, 0);
					originalCharacter.transform.localRotation = Quaternion.identity;
					invokedCharacter = originalCharacter.gameObject;
					if(!invokedCharacterIsFragment)
					{
						// Only a full character raises OnInvocationEvent; fragments do not.
						bus.Notify(new OnInvocationEvent(character));
					}
				}
				
			}
			DoSummonWidget ();
		}

		/// <summary>
		/// Uses the template id stored by WaitingForParticles. A fragment shows a popup titled with
		/// the character's name, while a full character opens the character menu unless it is
		/// already active. A null character skips both and the event, but the particles are still
		/// shown again.
		/// </summary>
		public void OnInvocationCallFinishParticles()
		{
			waitingForInvocation = false;

			// Hard cast: throws if the returned character model is not a
			// RingsCharacterStaticModel.
			RingsCharacterStaticModel iRingsCharacter = (RingsCharacterStaticModel)_gameStaticModel.GetCharacter (invokedTemplateId);
			if (iRingsCharacter != null)
			{
				if(invokedCharacterIsFragment)
				{
					MenuProvider.EnablePopup(iRingsCharacter.LocalizedName, LanguageWrapper.Get("NOT_HERO_ALREADY_INVOKED_MSG", LanguageSheetType.NOTIFICATIONS), null);
				}
				else
				{
					OneCharMenuUI ui = MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);
					if(!ui.gameObject.activeSelf)
					{
                        allowHidePortraitCamera = false;
						ui.SetCharacterId(invokedTemplateId, invokedTemplateId, false);

                        this.GoNextMenu(ui, false, false);
					}
				}
				bus.Notify(new InvokationEvent());
			}

			ShowInvocationParticles ();
		}

		private void ShowInvocationParticles (bool show = true)
		{
			// Does nothing when the manager has no particles object.
			if (buildingConstructorManager.InvocationParticles != null) {
				buildingConstructorManager.InvocationParticles.ShowInvocationParticles (show);
			}
		}
	}
}
