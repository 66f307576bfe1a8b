/*
 * Runs a turn-based battle made of waves in a Unity scene. ConfigureBattle stores the BattleConfig
 * and finds the terrain, then InitializeBattle starts wave 0 and subscribes to extra-turn
 * messages. Each wave registers the enemy team, plus the local team on wave 0, with a TurnManager
 * and the activeCharacters dictionary, places the views on a terrain section and schedules
 * NewTurn. NewTurn asks the turn manager for the next character, the UI progress bar calls back
 * ExecuteTurn, and the character reports back through CharacterFinishedTurn, which starts another
 * turn or ends the wave once a side has no active characters. Deaths move controllers into
 * deadCharacters and record killed enemies, which FinishBattle sends to the arena or campaign call
 * system before GoBackScene picks the menu zone to return to.
 */
using Zaltanix.Core.Analytics;
using zaltanix.corebase;
using Zaltanix.Tasks;
using Zaltanix.Messaging;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Calls.Battle;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.RingsCharacter;
using static Zaltanix.Rings.RingsCharacter.AnimationObjects;
using Zaltanix.Rings.RPG.TurnManager;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Utils;
using Zaltanix.Rings.Base;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.RPG.Stats;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Zaltanix.Badges;

namespace Zaltanix.Rings.Battle
{
    public class BattleManager : MonoBehaviour
    {
        [Inject] private BattleCallsSystem battleCallSystem;
        [Inject] private RingsGameConfig ringsGameConfig;
        [Inject] private ModelFactory modeFactory;
        [Inject] private ArenaSystem arenaSystem;
        [Inject] private IGameStaticModel gameModel;
        [Inject] private IAnalyticsProvider analyticsProvider;
        [Inject] private BattleLevelConfig battleLevelConfig;

        /// <summary>
        /// Not injected: InitializeBattle resolves it from the scene container, so it is null until
        /// then, and EndWaveRoutine, CharacterHasDied, GoBackScene and Destroy all depend on that
        /// call having run.
        /// </summary>
        private IMessageBus messageBus;

		/// <summary>
		/// Every character that can still take turns, from both teams, keyed by character ID. The
		/// TurnManager keeps its own list, which is kept in step through AddCharacter and
		/// RemoveCharacter in InitTurnManager, CharacterHasDied and ReviveCharacter.
		/// </summary>
		private Dictionary<string, RingsBattleCharacterController> activeCharacters = new Dictionary<string, RingsBattleCharacterController>();
		/// <summary>
		/// Controllers moved out of activeCharacters by CharacterHasDied; ReviveCharacter moves
		/// them back. An ID is only ever in one of the two dictionaries.
		/// </summary>
		private Dictionary<string, RingsBattleCharacterController> deadCharacters = new Dictionary<string, RingsBattleCharacterController>();
		/// <summary>
		/// Only non-local characters are recorded here, keyed by ID, and the whole dictionary is
		/// handed to the EndBattle call. ReviveCharacter removes the entry, so a revived enemy that
		/// dies again can be added again without a duplicate key.
		/// </summary>
		private Dictionary<string, DynamicCharacterPreBattleInfo> enemiesKilled = new Dictionary<string, DynamicCharacterPreBattleInfo>();

        public FPSCounter fpsCounter;

		#region temporal
		public RingsBattleCharacterController lastBounceTarget;
		public Transform lastBouncePosition;
		public BounceInfo bounceInfo;
		private ProjectileObject _lastProjectile;
		/// <summary>
		/// The setter builds a new ProjectileObject from the assigned value, so the stored object
		/// is a different instance from the one the caller passed in.
		/// </summary>
		public ProjectileObject lastProjectile { get { return _lastProjectile; } set { _lastProjectile = new ProjectileObject(value); } }
		#endregion

		public bool battleRunning = false;
		private BattleConfig config;
        private int currentEnemyIndex = 0;

		public TurnManager tm;
		TeamTurn teamTurn;

		RingsBattleCharacterController focusInAuto = null;
        RingsBattleCharacterController focusInManual = null;

        private int currentWaveIndex = 0;
		private BattleWave currentBattleWave;
        private BattleLevelStaticModel _battleLevelStaticModel;

		[SerializeField]
		private BattleTerrain battleTerrain;
		[SerializeField]
		private CharactersStatsUtil charactersUtil;

		public Action onCameraChange = null;
        /// <summary>
        /// While this is true, FinishBattle does not finish; it starts WaitForPendingCall, which
        /// keeps polling until the flag is cleared and then calls FinishBattle again.
        /// </summary>
        public bool pendingCallStart = false;

        const int FIRST_SCENE_INDEX = 1;
        public TeamTurn TeamTurn
		{
			get { return teamTurn; }
		}

		/// <summary>
		/// Indexes the sections list directly with the wave's terrainSection, without the clamping
		/// that SetCharactersInitialPositions applies.
		/// </summary>
		public SectionBattleTerrain currentSection
		{
			get { return battleTerrain.sections[currentBattleWave.terrainSection]; }
		}

		/// <summary>
		/// Handler subscribed in InitializeBattle; it casts the bus event and asks the turn manager
		/// to give the named character top priority for the next turn.
		/// </summary>
		private void MessageEventExtraTurn(IMessageBusEvent msg)
		{
			MessageEventExtraTurn reward = (MessageEventExtraTurn)msg;
			tm.SetMaxPriorityToCharacter(reward.characterId);
		}

        /// <summary>
        /// Must run before InitializeBattle, because InitWave reads config and battleTerrain. It
        /// resets the per-battle dictionaries, auto focus, the camera callback and the wave index;
        /// the TurnManager is rebuilt later by InitTurnManager when wave 0 starts.
        /// </summary>
        public void ConfigureBattle(BattleConfig config)
		{
			activeCharacters = new Dictionary<string, RingsBattleCharacterController>();
			deadCharacters = new Dictionary<string, RingsBattleCharacterController>();

			focusInAuto = null;
			enemiesKilled = new Dictionary<string, DynamicCharacterPreBattleInfo>();

			currentBattleWave = null;

			onCameraChange = null;
			currentWaveIndex = 0;

			this.config = config;

			LoadBattleAssets();
		}
		int countChar = 0;

		public void LoadBattleAssets()
		{
			// The terrain is found by GameObject name at load time, so an active object with the
			// name in config.battleTerrain must already exist in the scene.
			battleTerrain = GameObject.Find(config.battleTerrain).GetComponent<BattleTerrain>();
		}

		/// <summary>
		/// InitWave runs first and fills activeCharacters, so the loop below reaches every
		/// character of wave 0. NewTurn is only scheduled by InitWave with a delay, so the message
		/// bus and the characters are set up before the first turn begins.
		/// </summary>
		public void InitializeBattle()
		{
			battleRunning = true;
			currentWaveIndex = 0;
			InitWave(currentWaveIndex);


			var sceneContext = FindObjectOfType<SceneContext> ();
			var container = sceneContext.Container;

			messageBus =  container.Resolve<IMessageBus>();
			messageBus.Subscribe<MessageEventExtraTurn>(MessageEventExtraTurn);
            foreach (KeyValuePair<string, RingsBattleCharacterController> entry in activeCharacters)
			{
				entry.Value.InitializeForBattle();
			}
		}

		/// <summary>
		/// True only on the last wave, and only when the config marks the battle as a boss battle.
		/// </summary>
		bool IsBossWave()
		{
			return (currentWaveIndex == config.battleWaves.Count - 1 && config.isBoss);
		}

		/// <summary>
		/// The wave argument and currentWaveIndex are clamped separately. The argument picks which
		/// enemy team is added; currentWaveIndex picks currentBattleWave. With 3 waves, InitWave(5)
		/// logs an error and uses index 2.
		/// </summary>
		public void InitWave(int wave)
		{
			if (wave >= config.battleWaves.Count)
			{
				Debug.LogError("La oleada que se intenta inicializar con indice " + wave + " es mayor que el número de oleadas" + config.battleWaves.Count);
				wave = config.battleWaves.Count - 1;
			}
			if (currentWaveIndex >= config.battleWaves.Count)
			{
				Debug.LogError("La oleada actual con indice " + currentWaveIndex + " es mayor que el número de oleadas" + config.battleWaves.Count);
				currentWaveIndex = config.battleWaves.Count - 1;
			}
			currentBattleWave = config.battleWaves[currentWaveIndex];

			List<string> playersId = new List<string>();

			playersId.Add(config.battleWaves[wave].enemyPlayer.id);
			// The local team is added only on wave 0. On later waves its surviving characters are
			// still in activeCharacters and the turn manager, because InitTurnManager clears them
			// only on wave 0.
			if (currentWaveIndex == 0)
			{
				playersId.Add(config.localPlayer.id);
                UIBattleController._instance.Initialize();
            }

			// The order matters: activeCharacters has to be filled before positions and progress
			// bars are set, and the camera and boss setup both read currentBattleWave, which is
			// assigned above.
			InitTurnManager(playersId);
			InitCamera();
			InitBoss();

			SetCharactersInitialPositions();

            foreach (var id in activeCharacters.Keys)
            {
                UIBattleController._instance.UpdateProgressBarById(id);
            }

            // The delay shrinks as battle speed grows: at battleSpeed 2 the first turn starts
            // after 0.25 seconds. Invoke looks the method up by name.
            Invoke("NewTurn", 0.5f / config.battleSpeed);

		}

		/// <summary>
		/// Passes true when the current turn belongs to a non-local character. The dictionary
		/// indexer throws if currentTurn is not an active character.
		/// </summary>
		public void Jump()
		{
			battleTerrain.effects.DoJumpTeam(activeCharacters[currentTurn].Owner.local == true ? false : true, this);
		}

		/// <summary>
		/// Both branches touch the same objects of the wave's section, so a boss wave and a normal
		/// wave leave opposite sets of objects active and pick their own fog setting.
		/// </summary>
		private void InitBoss()
		{
			UIBattleController._instance.SetBossMode(IsBossWave());

			if (IsBossWave())
			{
				SectionBattleTerrain section = (SectionBattleTerrain)battleTerrain.sections[currentBattleWave.terrainSection];

				if (section.bossInfo.bossObjectsActivated != null)
					section.bossInfo.bossObjectsActivated.SetActive(true);

				if (section.bossInfo.bossObjectsDeactivated != null)
					section.bossInfo.bossObjectsDeactivated.SetActive(false);

				RenderSettings.fog = section.bossInfo.fogActiveInBoss;
			}
			else
			{
				SectionBattleTerrain section = (SectionBattleTerrain)battleTerrain.sections[currentBattleWave.terrainSection];

				if (section.bossInfo.bossObjectsActivated != null)
					section.bossInfo.bossObjectsActivated.SetActive(false);

				if (section.bossInfo.bossObjectsDeactivated != null)
					section.bossInfo.bossObjectsDeactivated.SetActive(true);

				RenderSettings.fog = section.bossInfo.fogActiveInNormal;
			}

		}

		/// <summary>
		/// Does nothing in AR mode. Otherwise it enables exactly one of the two cameras of the
		/// section. Wave 0 also drops any leftover camera callback.
		/// </summary>
		private void InitCamera()
		{
			if (battleLevelConfig.isAR)
			{ return; }

			if (currentWaveIndex == 0)
				onCameraChange = null;
			SectionBattleTerrain section = (SectionBattleTerrain)battleTerrain.sections[currentBattleWave.terrainSection];
			section.sectionCamera.gameObject.SetActive(!IsBossWave());
			section.bossCamera.gameObject.SetActive(IsBossWave());
		}

		/// <summary>
		/// Runs when a wave is won and more waves remain. The banner callback calls InitWave with
		/// currentWaveIndex, which FinishWave has already advanced to the next wave.
		/// </summary>
		void EndWaveRoutine()
		{
			MessageWaveFinished messageWaveFinished = new MessageWaveFinished(currentWaveIndex, config.battleWaves.Count);
			messageBus.Notify(messageWaveFinished);

			foreach (RingsBattleCharacterController character in activeCharacters.Values)
			{
				character.PrepareToNewWave();
			}

			UIBattleController._instance.ShowNextWaveBanner(OnNewWaveBannerFinished);
		}

		IEnumerator WaitEndWave()
		{
			yield return new WaitForSeconds(1.0f);
			EndWaveRoutine();
		}

		/// <summary>
		/// The index is advanced before the test, so it points at the next wave. With 3 waves, a
		/// victory on index 1 gives 2 &lt; 3 and starts the next wave, while a victory on index 2
		/// gives 3 and finishes the battle as VICTORY. DRAW and DEFEAT always end the battle.
		/// </summary>
		private void FinishWave(ConfigGameplay.BATTLE_RESULT result)
		{
			currentWaveIndex++;

			if (result == ConfigGameplay.BATTLE_RESULT.VICTORY && currentWaveIndex < config.battleWaves.Count)
			{
				// Stopping by name first keeps a single WaitEndWave pending if FinishWave is
				// called twice in quick succession.
				StopCoroutine("WaitEndWave");
				StartCoroutine("WaitEndWave");
			}
			else
			{
				if (result == ConfigGameplay.BATTLE_RESULT.NULL)
					result = ConfigGameplay.BATTLE_RESULT.DEFEAT;
				FinishBattle(result);
			}
		}

		private void OnNewWaveBannerFinished()
		{
			InitWave(currentWaveIndex);
		}

		/// <summary>
		/// Set by FinishBattle and read by GoBackScene to decide whether a won chapter unlocks the
		/// next one.
		/// </summary>
		ConfigGameplay.BATTLE_RESULT battleResult = ConfigGameplay.BATTLE_RESULT.DEFEAT;

		/// <summary>
		/// Arena battles report to arenaSystem with the rival ID, and all other types report to
		/// battleCallSystem with the level name. Both get ShowFinishBattleMenu as a callback, plus
		/// a lambda that shows the menu with the result, an empty dictionary and null instead of
		/// data from the call.
		/// </summary>
		public void FinishBattle(ConfigGameplay.BATTLE_RESULT result)
		{
            if (pendingCallStart)
            {
                StartCoroutine(WaitForPendingCall(result));
            }
            else
            {
                battleRunning = false;

                onCameraChange = null;
                // Restores Unity's global time scale before the end-of-battle UI is shown.
                Time.timeScale = 1f;

                battleResult = result;

                config.AvgFps = fpsCounter.AvgFrames;
                config.MinFps = fpsCounter.MinFrames;

                if (config.battleType == BattleType.ARENA)
                {
                    var designEvent = new DesignEvent("PLAY:ARENA:" + result, null);
                    analyticsProvider.SendEvent(designEvent);

                    arenaSystem.EndBattle(config, enemiesKilled, config.rivaId, result, UIBattleController._instance.ShowFinishBattleMenu, () => UIBattleController._instance.ShowFinishBattleMenu(result, new Dictionary<string, DynamicCharacterPreBattleInfo>(), null));
                }
                else
                {
                    var designEvent = new DesignEvent("PLAY:CAMPAIGNRESULT:" + config.levelName + ":" + result.ToString(), null);
                    analyticsProvider.SendEvent(designEvent);

                    battleCallSystem.EndBattle(config, enemiesKilled, config.levelName, result, UIBattleController._instance.ShowFinishBattleMenu, () => UIBattleController._instance.ShowFinishBattleMenu(result, new Dictionary<string, DynamicCharacterPreBattleInfo>(), null));
                }
            }
		}

        /// <summary>
        /// Uses real time, so polling still goes on while Time.timeScale is 0 or changed.
        /// </summary>
        private IEnumerator WaitForPendingCall(ConfigGameplay.BATTLE_RESULT result)
        {
            while (pendingCallStart)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            FinishBattle(result);
        }

		/// <summary>
		/// Destroys the controllers of active characters, then the controllers and view GameObjects
		/// of the enemy teams of every wave from the current one onward. Enemy teams of earlier
		/// waves are not touched here.
		/// </summary>
		public void ClearAllActiveCharacters()
		{
			RenderSettings.ambientLight = Color.white;
			foreach (RingsBattleCharacterController controller in activeCharacters.Values)
			{
				controller.Destroy();
			}

			for (int i = currentWaveIndex; i < config.battleWaves.Count; i++)
			{
				List<RingsBattleCharacterController> characters = GetCharactersByPlayerId(config.battleWaves[i].enemyPlayer.id);
				for (int j = 0; j < characters.Count; j++)
				{
					characters[j].Destroy();
					Destroy(characters[j].view.gameObject);
				}
			}

			UIBattleController._instance.Clear();
		}

		/// <summary>
		/// Picks the menu zone that GameMenuUI opens next, then enters a scene through the kernel.
		/// The tutorial check comes first, then arena, then campaign or tower.
		/// </summary>
		public void GoBackScene()
		{
			var sceneContext = ProjectContext.Instance;
			var container = sceneContext.Container;

			// On the first call the model is created with scene FIRST_SCENE_INDEX and one empty
			// wave; later calls reuse it.
			if (_battleLevelStaticModel == null)
			{
				_battleLevelStaticModel = new BattleLevelStaticModel();
				_battleLevelStaticModel.sceneId = FIRST_SCENE_INDEX;
                _battleLevelStaticModel.battleWaves.Add(new BattleWaveStaticModel());
			}

			if (TaskInitTutorial.TutorialRunnig)
			{
				GameMenuUI.forceMenu_zoneKey = string.Empty;
			}
			else if (config.battleType == BattleType.ARENA)
			{
				GameMenuUI.forceMenu_zoneKey = "ARENA";
			}
			else
			{
				// Throws InvalidCastException if the injected game model is not a
				// RingsGameStaticModel.
				RingsGameStaticModel gameModelRings = (RingsGameStaticModel)this.gameModel;

				List<string> zoneKeys = gameModelRings.GetZoneModelKeys();

				List<string> chapterKeys = new List<string>();

				// Chapter keys keep the order returned by GetZoneModelKeys; that order decides
				// which chapter counts as next.
				for (int i = 0; i < zoneKeys.Count; i++)
				{
					if (zoneKeys[i].Contains("CHAPTER"))
						chapterKeys.Add(zoneKeys[i]);
				}

				// The match ignores case. If no key matches, chapterIndex stays 0 and the first
				// chapter is used.
				int chapterIndex = 0;
				for (int i = 0; i < chapterKeys.Count; i++)
				{
					if (chapterKeys[i].ToUpper() == config.chapterName.ToUpper())
					{
						chapterIndex = i;
						break;
					}
				}
                if (ChapterMenuUI.changeChapterIfVictory && battleResult == ConfigGameplay.BATTLE_RESULT.VICTORY)
				{
                    // Notified for the chapter just played, before the index moves on to the next
                    // one.
                    messageBus.Notify(new EndChapter(chapterKeys[chapterIndex].ToUpper()));
                }
                // Moves to the next chapter unless this is the last one. With keys CHAPTER1 and
                // CHAPTER2 and chapter CHAPTER2 played, the index stays 1, so a victory sets
                // UNLOCK_CHAPTER2.
                if (chapterIndex < chapterKeys.Count - 1)
				{
					chapterIndex ++;
				}

                // Tower battles take priority over the chapter rules above.
                if (config.isTower)
                {
                    GameMenuUI.forceMenu_zoneKey = "TOWER";
                }
                else if (ChapterMenuUI.changeChapterIfVictory && battleResult == ConfigGameplay.BATTLE_RESULT.VICTORY)
				{
					GameMenuUI.forceMenu_zoneKey = "UNLOCK_" + chapterKeys[chapterIndex].ToUpper();
				}
                else if (ChapterMenuUI.keepLastLevel)
                {
                    GameMenuUI.forceMenu_zoneKey = config.chapterName.ToUpper();
                }
                else
				{
					GameMenuUI.forceMenu_zoneKey = config.chapterName.ToUpper();
				}
			}
			// The scene is looked up by the stored scene ID in the kernel settings.
			container.Resolve<zaltanix.kernel.Kernel>().EnterScene(container.Resolve<zaltanix.kernel.Kernel>().settings.GetSceneById(_battleLevelStaticModel.sceneId));
		}

		/// <summary>
		/// Enemies take slots in dictionary order. Local characters are placed only on wave 0 and
		/// keep their views on later waves. countChar keeps growing across waves, so each view name
		/// gets a new suffix.
		/// </summary>
		private void SetCharactersInitialPositions()
		{
			int playerCharacterSetuped = 0;
			int enemyCharacterSetuped = 0;

			// Clamped so that a terrainSection outside the list still picks the first or last
			// section.
			int section = Mathf.Clamp(currentBattleWave.terrainSection, 0, battleTerrain.sections.Count - 1);
			SectionBattleTerrain battleSection = battleTerrain.sections[section];

			foreach (RingsBattleCharacterController character in activeCharacters.Values)
			{
				// Compares the owner by reference with config.localPlayer, whereas other methods
				// check Owner.local.
				if (character.Owner == config.localPlayer)
				{
					if (currentWaveIndex == 0)
					{
						if (playerCharacterSetuped < battleSection.localCharactersPositions.Count)
						{
							character.view.Initialize(battleSection.localCharactersPositions[playerCharacterSetuped].transform, Vector3.zero, OnClickView);
							character.view.name += "_local" + countChar;
							playerCharacterSetuped++;
							countChar++;
							character.Enable();
						}
						else
						{
							Debug.LogError("Error: Se han intentado instanciar más personajes aliados que posiciones hay en el escenario");
						}

					}
				}
				else
				{
					if (enemyCharacterSetuped < battleSection.enemyCharactersPositions.Count)
					{
						Transform position = battleSection.enemyCharactersPositions[enemyCharacterSetuped].transform;

						// On a boss wave every enemy is moved to the boss position when one is
						// set, overriding its slot.
						if (IsBossWave())
						{
							if (battleSection.enemyBossPosition != null)
							{
								position = battleSection.enemyBossPosition.transform;
							}
						}

						character.view.Initialize(position, Vector3.zero, OnClickView);
						character.view.name += "_enemy" + countChar;

						// Enlarges the first enemy of the last campaign wave when that wave is not
						// a boss wave. In a 3-wave campaign without a boss, the first enemy placed
						// on wave index 2 is scaled by 1.5.
						if (!IsBossWave() && config.battleType == BattleType.CAMPAIGN && currentWaveIndex == config.battleWaves.Count - 1 && enemyCharacterSetuped == 0)
							character.view.transform.localScale *= 1.5f;


						enemyCharacterSetuped++;
						countChar++;
						character.Enable();
					}
					else
					{
						Debug.LogError("Error: Se han intentado instanciar más personajes enemigos que posiciones hay en el escenario");
					}
				}
			}

			if (onCameraChange != null)
				onCameraChange.Invoke();
		}

		/// <summary>
		/// Invokes the camera callback every frame after Update while it is set. ConfigureBattle,
		/// InitCamera on wave 0 and FinishBattle clear it.
		/// </summary>
		void LateUpdate()
		{
			if (onCameraChange != null)
				onCameraChange.Invoke();
		}

		/// <summary>
		/// Registered with each view in SetCharactersInitialPositions. Clicks on characters that
		/// are no longer active are ignored.
		/// </summary>
		private void OnClickView(RingsBattleCharacterModel _owner)
		{
			if (activeCharacters.ContainsKey(_owner.Id) == true)
			{
				RingsBattleCharacterController selectedController = activeCharacters[_owner.Id];
				if (selectedController != null)
				{
					selectedController.OnClickView();

					Focus(selectedController);
				}
			}
		}

		/// <summary>
		/// In manual mode any clicked character is highlighted and stored as focusInManual, which
		/// CharacterFinishedTurn clears. In automatic mode only non-local characters can be
		/// focused: clicking the focused one turns the focus off, and clicking another moves the
		/// highlight to it.
		/// </summary>
		private void Focus(RingsBattleCharacterController controller)
		{
			if (GetBattleConfig().automaticBattle == false)
			{
				if (controller != null)
				{
					controller.view.SetAsFocus(true);
					focusInManual = controller;
				}
				return;
			}

			//Marcamos la nueva posición en automatico
			if (controller != null && !controller.Owner.local)
			{
				if (focusInAuto != null)
				{
					if (focusInAuto.ID.Equals(controller.ID))
					{
						focusInAuto.view.SetAsFocus(false);
						focusInAuto = null;
					}
					else
					{
						focusInAuto.view.SetAsFocus(false);
						focusInAuto = controller;
						focusInAuto.view.SetAsFocus(true);
					}
				}
				else
				{
					focusInAuto = controller;
					focusInAuto.view.SetAsFocus(true);
				}
			}

		}

		/// <summary>
		/// Guards the skill-camera swap against running twice. ExecuteTurn sets it to true on each
		/// own turn, so the swap can be tried once per turn.
		/// </summary>
		bool inOriginalPositions = false;

		/// <summary>
		/// Switches to the local skill camera, hides the other local characters and moves the
		/// acting character to the skill position. Random.Range with ints returns 0 to 99, so with
		/// ChangePercentage 30 the values 0 to 30 go ahead: 31 chances in 100.
		/// </summary>
		public void SetCharactersLocalSkillPositions()
		{
			if (!inOriginalPositions) //No deben hacer nada si no estan ya en sus posiciones originales
				return;

			if (!ringsGameConfig.ChangeCameraForSKills)
				return;

			if (UnityEngine.Random.Range(0, 100) > ringsGameConfig.ChangePercentage)
				return;

			inOriginalPositions = false;

			battleTerrain.sections[currentBattleWave.terrainSection].sectionCamera.gameObject.SetActive(false);
			battleTerrain.sections[currentBattleWave.terrainSection].bossCamera.gameObject.SetActive(false);
			battleTerrain.sections[currentBattleWave.terrainSection].localSkillCamera.gameObject.SetActive(true);

			foreach (RingsBattleCharacterController controller in activeCharacters.Values)
			{
				if (controller.Owner == config.localPlayer)
				{
					if (controller != GetCurrentTurnCharacter())
						controller.view.SendToUnderworld();
				}
			}

			GetCurrentTurnCharacter().view.SendToPosition(battleTerrain.sections[currentBattleWave.terrainSection].localSkillPosition);

			if (onCameraChange != null)
				onCameraChange.Invoke();

		}

		/// <summary>
		/// Undoes SetCharactersLocalSkillPositions: it turns on the camera that fits the wave type,
		/// turns off the skill camera and puts the local characters back.
		/// </summary>
		public void SetCharactersOriginalPositions()
		{

			if (inOriginalPositions) //Si ya estan en sus posiciones originales no hacer nada
				return;

			inOriginalPositions = true;
			battleTerrain.sections[currentBattleWave.terrainSection].bossCamera.gameObject.SetActive(IsBossWave());
			battleTerrain.sections[currentBattleWave.terrainSection].sectionCamera.gameObject.SetActive(!IsBossWave());
			battleTerrain.sections[currentBattleWave.terrainSection].localSkillCamera.gameObject.SetActive(false);

			foreach (RingsBattleCharacterController controller in activeCharacters.Values)
			{
				if (controller.Owner == config.localPlayer)
				{
					controller.view.RestorePosition();
				}
			}

			if (onCameraChange != null)
				onCameraChange.Invoke();

		}

		/// <summary>
		/// Only the character that holds the turn can end it. Ending the turn decides whether the
		/// battle goes on with NewTurn or the wave ends.
		/// </summary>
		public void CharacterFinishedTurn(string turnFinishedID)
		{
			//Chequemos que quien ha terminado su turno es el personaje que ha de hacerlo, si no lo es metemos un error y salimos
			if (currentTurnCharacter != turnFinishedID)
			{
				Debug.LogError("El personaje " + turnFinishedID + " ha intentado terminar su turno cuando le tocaba a " + currentTurnCharacter);
				return;
			}

			//El personaje que ha terminado el turno ya no es el que debe estar actuando ahora
			currentTurnCharacter = string.Empty;

			//Si estaba en manual modo automatico
			ChangeAutomaticMode();

			//Quitamos el marco de focus manual
			if (focusInManual != null)
			{
				focusInManual.view.SetAsFocus(false);
				focusInManual = null;
			}


			//Recolocamos la cámara
			if (TeamTurn == TeamTurn.OWN)
			{
				SetCharactersOriginalPositions();
			}

			//Chequeamos si algún equipo no tiene personajes para así terminar el combate
			bool emptyEnemyTeam = true;
			bool emptyLocalTeam = true;
			// Only active characters count, so a team whose members are all in deadCharacters is
			// empty. Both empty gives DRAW, an empty enemy side gives VICTORY, and an empty local
			// side gives DEFEAT.
			foreach (RingsBattleCharacterController controllerCharacter in activeCharacters.Values)
			{
				if (controllerCharacter.Owner.local)
				{
					emptyLocalTeam = false;
				}
				else
				{
					emptyEnemyTeam = false;
				}

			}
			if (!emptyEnemyTeam && !emptyLocalTeam)
			{
				NewTurn();
			}
			else
			{
				if (emptyEnemyTeam && emptyLocalTeam) FinishWave(ConfigGameplay.BATTLE_RESULT.DRAW);
				else if (emptyEnemyTeam) FinishWave(ConfigGameplay.BATTLE_RESULT.VICTORY);
				else FinishWave(ConfigGameplay.BATTLE_RESULT.DEFEAT);

			}

		}

		/// <summary>
		/// turnInteration counts NewTurn calls. WaitAndStartNewTurn compares it to tell whether a
		/// new turn has started since a death.
		/// </summary>
		int TURNS_TO_PREDICT = 6;
		int turnInteration = 0;
		Coroutine waitAndStartNewTurn;
		/// <summary>
		/// The first entry of the list from tm.NextTurn is the character to act next. Every listed
		/// character gets its progress updated for the UI, and the progress bar animation then
		/// calls ExecuteTurn.
		/// </summary>
		public void NewTurn()
		{
			turnInteration++;

			//El turno ha de comenzar si o si, cancelamos la rutina
			if (waitAndStartNewTurn != null)
				StopCoroutine(waitAndStartNewTurn);


			List<string> alivesTurns = tm.GetNextTurnsPrediction(TURNS_TO_PREDICT);                       //Interesante para la ui

			List<TurnCharacter> listTurn = tm.NextTurn();
			Debug.Log("#PROGRESS# ---- NEW TURN");
			//Asignar los progresos del nuevo turno (A todos los personajes)
			for (int i = 0; i < listTurn.Count; i++)
			{
				// The indexer expects every ID the turn manager returns to be active, which holds
				// as long as deaths and revivals go through this class.
				activeCharacters[listTurn[i].id].SetProgress(listTurn[i].progress);

			}

			currentTurn = listTurn[0].id;

			if (GetCurrentTurnCharacter().Owner.local)
			{
				teamTurn = TeamTurn.OWN;
			}
			else
			{
				teamTurn = TeamTurn.ENEMY;
			}

            UIBattleController._instance.UpdateProgressbar(ExecuteTurn);

			PrintStateOfBattle();
        }

		/// <summary>
		/// currentTurn is the character chosen by NewTurn. currentTurnCharacter is set only when
		/// ExecuteTurn actually hands over the turn and is cleared when the turn ends, so a late or
		/// duplicate CharacterFinishedTurn gets rejected.
		/// </summary>
		private string currentTurn = string.Empty;
		private string currentTurnCharacter = string.Empty;

		//Aqui estoy dándole el turno al personaje que ha seleccionado el tm
		public void ExecuteTurn()
		{
			// If the chosen character is no longer active, the turn is ended at once so that the
			// battle moves on.
			currentTurnCharacter = currentTurn;

			if (activeCharacters.ContainsKey(currentTurn))
			{
				activeCharacters[currentTurn].ExecuteTurnStart();
				if (TeamTurn == TeamTurn.OWN)
				{
					inOriginalPositions = true;
					SetCharactersLocalSkillPositions();
				}
			}
			else
			{
				//Si el personaje no existe devolvemos que fue su turno
				CharacterFinishedTurn(currentTurnCharacter);
			}
		}

		/// <summary>
		/// Returns null when the turn holder is not active, for example after it has died.
		/// </summary>
		public RingsBattleCharacterController GetCurrentTurnCharacter()
		{
			if (activeCharacters.ContainsKey(currentTurn))
			{
				return activeCharacters[currentTurn];
			}
			return null;
		}

		/// <summary>
		/// Each character joins the turn manager with its agility and its current progress, so
		/// progress carries over between waves. Dictionary.Add throws on a repeated ID, so
		/// character IDs must be unique across teams.
		/// </summary>
		private void InitTurnManager(List<string> playersId)
		{
			if (currentWaveIndex == 0)
			{
				tm = new TurnManager();
				tm.SetBattleManager(this);
				activeCharacters.Clear();
			}

			for (int i = 0; i < playersId.Count; i++)
			{
				List<RingsBattleCharacterController> characters = GetCharactersByPlayerId(playersId[i]);
				for (int j = 0; j < characters.Count; j++)
				{
					tm.AddCharacter(characters[j].ID, characters[j].GetAgility(), characters[j].GetProgress());
					activeCharacters.Add(characters[j].ID, characters[j]);
					Debug.Log("#InitBattle#  Added character " + characters[j].ID);
				}
			}				
		}

		/// <summary>
		/// The local player is checked first, then the first wave whose enemy player has this ID.
		/// The team's own list object is returned. An unknown ID logs an error and gets a new empty
		/// list.
		/// </summary>
		private List<RingsBattleCharacterController> GetCharactersByPlayerId(string id)
		{
			if(config.localPlayer.id == id)
				return config.localPlayer.team.battleCharacters;

			for (int i = 0; i < config.battleWaves.Count; i++)
			{
				BattleWave wave = config.battleWaves[i];				

				if (wave.enemyPlayer.id == id)
					return wave.enemyPlayer.team.battleCharacters;
			}

			Debug.LogError("#BattleManager# The player with id: " + id + " doesn't have any characters in his team");
			return new List<RingsBattleCharacterController>();
		}

		/// <summary>
		/// Finds characters that are still in activeCharacters but are in state
		/// DEAD_IN_CURRENT_SKILL, which means before CharacterHasDied has moved them out.
		/// </summary>
		public List<RingsBattleCharacterController> GetAllCharactersKillInLastSkill()
		{
			List<RingsBattleCharacterController> killCharacterInLastSkill = new List<RingsBattleCharacterController>();
			foreach (string id in activeCharacters.Keys)
			{
				if (activeCharacters[id].CharacterState == CharacterState.DEAD_IN_CURRENT_SKILL)
				{
					killCharacterInLastSkill.Add(activeCharacters[id]);
				}
			}
			return killCharacterInLastSkill;
		}

		/// <summary>
		/// Works in this order: record a killed enemy, remove the character from the turn manager,
		/// activeCharacters and the progress bar, play Die, store it as dead, drop an auto focus on
		/// it, and notify the bus. deadCharacters.Add throws if the ID is already dead.
		/// </summary>
		public void CharacterHasDied(string id)
		{
			Debug.Log("#Dead character# " + id + "has died");
			if (!activeCharacters.ContainsKey(id))
			{
				Debug.LogError("#BattleManager# The character " + id + "has died, but it can't be found in the characters dictionary");
			}
			else
			{
				RingsBattleCharacterController controller = activeCharacters[id];
				if (!controller.Owner.local)
				{
					enemiesKilled.Add(controller.ID, new DynamicCharacterPreBattleInfo(controller.ID, controller.StaticID, controller.GetLevel(), 0, 0));
				}
				tm.RemoveCharacter(id);
				activeCharacters.Remove(id);

                UIBattleController._instance.GetProgressBar().RemoveCharacter(id);
                controller.Die();
				deadCharacters.Add(id, controller);
				if (focusInAuto != null)
				{
					if (focusInAuto.ID.Equals(id))
					{
						focusInAuto = null;
					}
				}

				MessageCharacterDead messageCharacterDead = new MessageCharacterDead(controller);
				messageBus.Notify(messageCharacterDead);

				//El personaje que ha muerto estaba ejecutando su turno, esperar unos segundos y terminar el turno
				if (currentTurnCharacter == id)
				{
					// Kept in a field so that NewTurn can stop it if a new turn starts before the
					// delay runs out.
					waitAndStartNewTurn = StartCoroutine(WaitAndStartNewTurn(id, turnInteration));
				}
			}
		}

		/// <summary>
		/// After 3 seconds the turn ends only if nothing has changed: the same character still
		/// holds the turn, no NewTurn has run, and it has not been revived. If it died at iteration
		/// 7 and NewTurn has since raised the counter to 8, nothing happens.
		/// </summary>
		IEnumerator WaitAndStartNewTurn(string id, int iteration)
		{
			yield return new WaitForSeconds(3);
			if (currentTurnCharacter == id && turnInteration == iteration && deadCharacters.ContainsKey(id))
			{
				//Al morir debemos comprobar de que equipo estabamos hablando para recolocar las cámaras y determinar si el combate termina
				CharacterFinishedTurn(id);
			}
		}

		public void ReviveCharacter(string id)
		{
			if (!IsADeadCharacter(id))
			{
				Debug.LogError("#BattleManager# Trying to revive the character " + id + " , but it doesn´t exist in the deadCharacters list");
			}
			else
			{
				RingsBattleCharacterController controller = deadCharacters[id];

				if (!controller.Owner.local)
				{
					enemiesKilled.Remove(controller.ID);
				}
				// A revived character rejoins the turn order with zero progress.
				tm.AddCharacter(id, controller.GetAgility(), 0);

				deadCharacters.Remove(id);
				activeCharacters.Add(id, controller);

				controller.Enable();
				controller.Revive();
			}
		}

		/// <summary>
		/// Also returns true for an active character whose own state reports it as dead.
		/// </summary>
		private bool IsADeadCharacter(string id)
		{
			if (deadCharacters.ContainsKey(id))
			{
				return true;
			}
			else
			{
				if (activeCharacters.ContainsKey(id))
				{
					RingsBattleCharacterController controller = activeCharacters[id];
					if (controller.IsDead())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The invoker's team is taken from the active or the dead dictionary, so a dead invoker
		/// can still target other characters. invokerTeamId stays empty when the invoker is in
		/// neither. Only active characters are ever returned, and the _ALL and plain variants
		/// select the same set here.
		/// </summary>
		public List<RingsBattleCharacterController> GetAllCharactersByTargetType(string invoker, EffectTargetType type, ELEMENT_TYPE element = ELEMENT_TYPE.NONE)
		{
			List<RingsBattleCharacterController> characters = new List<RingsBattleCharacterController>();
			string invokerTeamId = string.Empty;

            try
            {
                if (activeCharacters.ContainsKey(invoker))
                {
                    invokerTeamId = activeCharacters[invoker].Owner.team.teamId;
                }
                else if (deadCharacters.ContainsKey(invoker))
                {
                    invokerTeamId = deadCharacters[invoker].Owner.team.teamId;
                }
            }
			catch (Exception)
			{
                Debug.Log("A");
            }

			switch (type)
			{
				case EffectTargetType.SELF:
					if (activeCharacters.Keys.Contains(invoker))
					{
						characters.Add(activeCharacters[invoker]);
					}
					break;
				case EffectTargetType.TEAM_ALL:
				case EffectTargetType.TEAM:
					foreach (string id in activeCharacters.Keys)
					{
						if (activeCharacters[id].Owner.team.teamId == invokerTeamId)
						{
							characters.Add(activeCharacters[id]);
						}
					}
					break;
				case EffectTargetType.TEAM_ELEMENT:
				case EffectTargetType.TEAM_ELEMENT_ALL:
					foreach (string id in activeCharacters.Keys)
					{
						if (activeCharacters[id].Owner.team.teamId == invokerTeamId && activeCharacters[id].GetElementType() == element)
						{
							characters.Add(activeCharacters[id]);
						}
					}
					break;
				case EffectTargetType.ENEMY_ALL:
				case EffectTargetType.ENEMY:
					foreach (string id in activeCharacters.Keys)
					{
						if (activeCharacters[id].Owner.team.teamId != invokerTeamId)
						{
							characters.Add(activeCharacters[id]);
						}
					}
					break;
				case EffectTargetType.ENEMY_ELEMENT:
				case EffectTargetType.ENEMY_ELEMENT_ALL:
					foreach (string id in activeCharacters.Keys)
					{
						if (activeCharacters[id].Owner.team.teamId != invokerTeamId && activeCharacters[id].GetElementType() == element)
						{
							characters.Add(activeCharacters[id]);
						}
					}
					break;
				// Starts at a random index and scans the dictionary in a circle, taking the first
				// match. With 5 active characters and rnd 3, the order checked is 3, 4, 0, 1, 2.
				// At most one character is returned, and none when nobody matches.
				case EffectTargetType.ENEMY_RND:
					int rnd = UnityEngine.Random.Range(0, activeCharacters.Count);
					for (int i = 0; i < activeCharacters.Count; i++)
					{
						int _rnd = (i + rnd) % activeCharacters.Count;
						if (activeCharacters.ElementAt(_rnd).Value.Owner.team.teamId != invokerTeamId)
						{
							characters.Add(activeCharacters.ElementAt(_rnd).Value);
							break;
						}
					}
					break;
				case EffectTargetType.TEAM_RND:
					int rnd2 = UnityEngine.Random.Range(0, activeCharacters.Count);
					for (int i = 0; i < activeCharacters.Count; i++)
					{
						int _rnd = (i + rnd2) % activeCharacters.Count;
						if (activeCharacters.ElementAt(_rnd).Value.Owner.team.teamId == invokerTeamId)
						{
							characters.Add(activeCharacters.ElementAt(_rnd).Value);
							break;
						}
					}
					break;
				default:
					break;
			}
			return characters;
		}

		/// <summary>
		/// myTeam true returns the members of teamId, and false returns everyone else. alive false
		/// reads deadCharacters instead of activeCharacters.
		/// </summary>
		public List<RingsBattleCharacterController> GetAliveCharactersForTeam(string teamId, bool myTeam, bool alive = true)
		{
			List<RingsBattleCharacterController> characters = new List<RingsBattleCharacterController>();

			var curDict = alive ? activeCharacters : deadCharacters;
			foreach (string id in curDict.Keys)
			{
				if (curDict[id].Owner.team.teamId == teamId)
				{
					if (myTeam)
						characters.Add(curDict[id]);
				}
				else if (!myTeam)
				{
					characters.Add(curDict[id]);
				}
			}
			return characters;
		}
		
		/// <summary>
		/// Works out dead members as the roster minus active IDs: the local roster, or the enemy
		/// roster of the current wave. The roster is copied before removal. If roster A, B, C has A
		/// and C active, the result is [B].
		/// </summary>
		public List<RingsBattleCharacterController> GetDeadCharactersForTeam(string teamId, bool myTeam)
		{
			List<RingsBattleCharacterController> characters = new List<RingsBattleCharacterController>();

			if (teamId == config.localPlayer.team.teamId)
			{
				characters = new List<RingsBattleCharacterController>(config.localPlayer.team.battleCharacters);
			}
			else
			{
				characters = new List<RingsBattleCharacterController>(config.battleWaves[currentWaveIndex].enemyPlayer.team.battleCharacters);
			}

			foreach (RingsBattleCharacterController controller in activeCharacters.Values)
			{
				for(int i = 0; i < characters.Count; i++)
				{
					if (controller.ID == characters[i].ID)
					{
						characters.RemoveAt(i);
						break;
					}
				}
			}
			
			return characters;
		}

		public List<RingsBattleCharacterController> GetAllCharactersForTeam(string teamId, bool myTeam)
		{
			List<RingsBattleCharacterController> characters = new List<RingsBattleCharacterController>();
			characters.AddRange(GetAliveCharactersForTeam(teamId, myTeam, true));
			// When myTeam is false the dead list comes from the other side. For teamId local, that
			// means alive enemies plus the dead of the current wave's enemy team.
			string deadTeamId = myTeam ? teamId : (teamId == config.localPlayer.team.teamId ? config.battleWaves[currentWaveIndex].enemyPlayer.team.teamId : config.localPlayer.team.teamId);
			characters.AddRange(GetDeadCharactersForTeam(deadTeamId, true));

			return characters;
		}

		/// <summary>
		/// MAX and MIN use strict comparison, so on a tie the earliest character wins: values 5, 8,
		/// 8 with MAX select the second one. An empty list returns null for MAX and MIN. Any other
		/// search type picks a random entry.
		/// </summary>
		public RingsBattleCharacterController FindCharacter(List<RingsBattleCharacterController> characterList, StatType stat, ConfigGameplay.CHARACTER_SEARCH_TYPE searchType)
		{
			//Conseguimos el personaje con más/menos valor del stat
			float initValue = 0.0f;

			if (searchType == ConfigGameplay.CHARACTER_SEARCH_TYPE.MAX)
			{
				initValue = float.MinValue;
			}
			else if (searchType == ConfigGameplay.CHARACTER_SEARCH_TYPE.MIN)
			{
				initValue = float.MaxValue;
			}
			else
			{
				return characterList[UnityEngine.Random.Range(0, characterList.Count)];
			}

			RingsBattleCharacterController characterSelected = null;
			for (int i = 0; i < characterList.Count; i++)
			{
				float value = characterList[i].GetStatValue(stat);
				if (searchType == ConfigGameplay.CHARACTER_SEARCH_TYPE.MAX)
				{
					if (value > initValue)
					{
						characterSelected = characterList[i];
						initValue = value;
					}
				}
				else if (searchType == ConfigGameplay.CHARACTER_SEARCH_TYPE.MIN)
				{
					if (value < initValue)
					{
						characterSelected = characterList[i];
						initValue = value;
					}
				}
			}
			return characterSelected;
		}

		/// <summary>
		/// Builds a rich-text log with the ID padded to 20 characters, progress in four digits,
		/// stats and buffs for each active character.
		/// </summary>
		private void PrintStateOfBattle() {
			string state = "<color=magenta>----BATTLE STATUS ---- </color>\n";

			foreach (RingsBattleCharacterController ctrl in activeCharacters.Values)
			{
				state += "\n"+ " +  ID: " + string.Format("{0,-20}", ctrl.ID) + " PROGRESS: " + string.Format("{0:0000}", tm.GetCharacterProgress(ctrl.ID));
				state += "\n" + "                  STATS " + ctrl.GetStatsStatus();
				state += "\n" + "                  BUFFS: ";
				foreach (Buff buff in ctrl.Buffs)
				{
					state += "<color=magenta> [Type:" + buff.EffectType + " Stat: " + buff.StatModifier.type + " Amount: " + buff.StatModifier.GetValue() + "  Duration: " + buff.DurationValue + "]</color>\n";
				}
				state += "\n" + "\n";
			}

			Debug.Log("#Status# " + state);
		}

		public RingsBattleCharacterController GetActiveCharacterById(string id, bool showLog = true)
		{
			if (activeCharacters.ContainsKey(id))
			{
				return activeCharacters[id];
			}
			if (showLog) Debug.LogError("#BattleManager# The character with ID " + id + " doesn't exists in the dictionary activeCharacters");
			return null;
		}

		/*Devuelve el índice según el progreso que lleva un personaje respecto de los otros
		 Ej: si el personaje id pasado es el que lleva menos progreso, devuelve 0
		     si es el segundo que lleva menos progreso, devuelve 1 y asi sucesivamente
		 */
		public int GetActiveCharacterRelativeProgressIndexById(string id)
		{
			// Uses strict less-than, so ties get the same index: with progress 10, 20, 20 both
			// characters at 20 get 1. Throws if the ID is not active.
			int relativeIndex = 0;
			foreach (RingsBattleCharacterController controller in activeCharacters.Values)
			{
				if(controller.GetProgress() < activeCharacters[id].GetProgress())
				{
					relativeIndex++;
				}
			}

			return relativeIndex;
		}

		/// <summary>
		/// The requested mode is stored here and reaches config.automaticBattle only through
		/// ChangeAutomaticMode, at the end of a turn or at once when forced.
		/// </summary>
		bool automaticMode = false;
		public void SetBattleAutomaticMode(bool _automatic, bool force = false)
		{
			automaticMode = _automatic;
			if (force)
			{
				ChangeAutomaticMode();
			}
		}

		public void ChangeAutomaticMode()
		{
			
			// Focus reads this config flag to choose between manual and automatic targeting.
			// Switching to manual also clears the automatic highlight.
			config.automaticBattle = automaticMode;
			if (automaticMode == false)
			{
				if (focusInAuto != null)
				{
					focusInAuto.view.SetAsFocus(false);
				}
				focusInAuto = null;
			}
		}

		public BattleConfig GetBattleConfig()
		{
			return config;
		}

		/// <summary>
		/// Sets the automatic focus without changing any highlight on the views.
		/// </summary>
		public void SetFocus(RingsBattleCharacterController _focus)		
		{
			focusInAuto = _focus;
		}

		public RingsBattleCharacterController GetFocus()
		{
			return focusInAuto;
		}

		public bool HaveFocus()
		{
			return focusInAuto != null;
		}	
		
		/// <summary>
		/// Removes the extra-turn subscription added in InitializeBattle, so messageBus must
		/// already be resolved.
		/// </summary>
		void Destroy() {
			messageBus.UnSubscribe<MessageEventExtraTurn>(this.MessageEventExtraTurn);
		}

		public int GetCurrentWaveIndex()
		{
			return currentWaveIndex;
		}

		public int GetActiveCharactersAmount()
		{
			return activeCharacters.Count;
		}

		/// <summary>
		/// Shakes whichever camera InitCamera enabled for this wave type.
		/// </summary>
		public void ShakeCamera() {
			if(IsBossWave()) {
				battleTerrain.sections[currentBattleWave.terrainSection].bossCamera.GetComponent<BattleCamera>().Shake(0.4f, 1.2f);
			} else {
				battleTerrain.sections[currentBattleWave.terrainSection].sectionCamera.GetComponent<BattleCamera>().Shake(0.4f, 1.2f);
			}
		}

		/// <summary>
		/// Returns false for unknown or dead IDs, since only activeCharacters is searched.
		/// </summary>
		public bool IsLocalCharacter(string id)
		{
			if (!activeCharacters.ContainsKey(id))
				return false;
			return activeCharacters[id].Owner.local;
		}
	}
}
