/*
 * Runs the team-selection screen shown before a battle: the player's roster fills two grids of
 * character widgets, picked characters are spawned onto team placeholders, and the rival's
 * characters fill a fixed set of enemy widgets. One of the Setup overloads (campaign/tower or
 * arena) or SetData stores the chapter, zone and enemies, and Initialize then copies them into the
 * shared BattleLevelConfig and builds the BattleLevelStaticModel waves, so those fields must be
 * set first. Picks and removals both go through AddRemoveCharacterId, which keeps charactersIds
 * and usedCharacters in step, updates the fight button and publishes SelectedCharacterEvent.
 * Entering registers a one-level area in the static model and switches scene. The team is saved to
 * PlayerPrefs on FreeResources and replayed when the menu is enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.json;
using zaltanix.kernel;
using zaltanix.ar;
using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Tower;
using Zaltanix.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;



namespace Zaltanix.Rings.UI
{
	/// <summary>
	/// Published on the bus after each add (selected true) or removal (selected false); templateIds
	/// receives the menu's own charactersIds list, not a copy, so later changes to the selection
	/// show through it.
	/// </summary>
	public struct SelectedCharacterEvent : Zaltanix.Messaging.IMessageBusEvent
    {
        public bool selected;
        public List<string> templateIds;

        public SelectedCharacterEvent(bool selected, List<string> templateIds)
        {
            this.selected = selected;
            this.templateIds = templateIds;
        }
    }

	public class BattleCharacterSelectionMenu : BaseMenuUI
	{
		/// <summary>
		/// Becomes the sceneId of the level model, which DoEnter looks up through the kernel
		/// settings.
		/// </summary>
		private const int FIRST_SCENE_INDEX = 3;

		public DragManager dragManager;
		/// <summary>
		/// Both this field and _gameDynamicModel are injected with the "localplayer" id; characters
		/// are read through player, while sorting, lookups and counting go through
		/// _gameDynamicModel.
		/// </summary>
		[Inject(Id = "localplayer")] public IGameDynamicModel player;
		[Inject]               private IAssetProvider                         assetProvider;
		[Inject]               private IGameStaticModel gameStaticModel;
		[Inject(Id = "localplayer")]
		private IGameDynamicModel _gameDynamicModel;

		[Inject] private Messaging.IMessageBus bus;
		[Inject] private Zaltanix.Rings.Calls.Arena.ArenaSystem arenaSystem;
		[Inject] private IAREngine                               arEngine;
		[Inject] protected zaltanix.coreserver.controllers.ServerTimeController _serverTime;

		/// <summary>
		/// New roster widgets alternate between these two grids by creation order.
		/// </summary>
		[SerializeField] private GameObject charactersGrid1, charactersGrid2;
		[SerializeField]         private GameObject characterWidget;

		[SerializeField] public  GameObject     selectionZone;
		[SerializeField]         private Button fightButton;
		[SerializeField] private Button fightARButton;
		[SerializeField] private ParticleSystem fightButtonParticles;
		[SerializeField] private ParticleSystem FX_AppearParticles;
		/// <summary>
		/// Team slots; their count caps how many characters can be selected at once.
		/// </summary>
		public List<GameObject> teamPlaceholders = new List<GameObject>();

		private RingsGameStaticModel                 _gameStaticModel;
		private IWarehouse<RingsCharacterModel>      _characterWarehouse;
		private IJsonSystem                          _jsonSystem;
		private zaltanix.kernel.Kernel                               _kernel;
		private bool                                 isBoss  = false;
		private string                               chapterId, currentExternalZone;
		private BattleLevelConfig _battleLevelConfig;
		private BattleLevelStaticModel               _battleLevelStaticModel;
		private BattleWaveStaticModel                _playerCharactersStaticModel;
		private List<string>                         charactersIds = new List<string>();
		/// <summary>
		/// Pre-placed enemy widgets; only the first min(widgets, enemies) are filled.
		/// </summary>
		[SerializeField]private List<CharacterInfoWidget>             enemyCharacters             = new List<CharacterInfoWidget>();
		private List<CharacterInfoWidget>             allPlayerCharacters         = new List<CharacterInfoWidget>();
		/// <summary>
		/// One entry per selected character, holding its placeholder slot; view stays null until
		/// InstantiateView's short delay has passed.
		/// </summary>
		private List<CharacterViewInfo>               usedCharacters              = new List<CharacterViewInfo>();
		private List<ArenaRivalCharacter>             enemies                     = new List<ArenaRivalCharacter>();
		/// <summary>
		/// Appear effect per placeholder index, reused on each spawn into that slot.
		/// </summary>
		private Dictionary<int, ParticleSystem>       FX_AppearDic                = new Dictionary<int, ParticleSystem>();
		private bool                                  battleLevelConfigBound      = false;
		private RingsGameDynamicModel                 rivalGameModel;
		private bool                                  campaing         = true;
		private bool                                  fromArena        = false;
		private bool                                  isTower          = false;
		private bool                                  arenaReady;
		private string                                rivalId = string.Empty;
		private bool                                  enterButtonFlag;
		/// <summary>
		/// True while a saved team is being replayed; OnEnterButtonClick refuses to start a battle
		/// while it is set.
		/// </summary>
		private bool                                  showingCharacters;
		/// <summary>
		/// -1 until Initialize sets 0 outside the tutorial; a positive value from
		/// SetMinCharactersSelected switches SetFightButtonColor into threshold mode.
		/// </summary>
		private int minCharsToOpenButton = -1;

		private void Awake()
		{
			// Pre-creates effects for slots 0 to 4; InstantiateView creates more on demand for
			// higher slot indices.
			for (int i = 0; i < 5; i++)
			{
				ParticleSystem t = Instantiate(FX_AppearParticles, transform);
				FX_AppearDic.Add(i, t);
			}
		}

		/// <summary>
		/// Arena overload: the enemy list is cleared and rebuilt from the rival's own characters,
		/// and the tower flag is forced off. arenaReady is not set here but later, by
		/// SetEnemiesByArenaRival during Initialize.
		/// </summary>
		public void Setup(string _chapterId, string _zoneLevel, string _rivalId, RingsGameDynamicModel rivalGameModel, bool campaing = true, bool isBoss = false)
		{
			this.fromArena = true;
			this.fightButtonParticles.gameObject.SetActive(false);
			this.isTower = false;
			this.isBoss = isBoss;
			chapterId = _chapterId;
			this.campaing = campaing;
			this.rivalId = _rivalId;
			this.rivalGameModel = rivalGameModel;
			this.enemies.Clear();
			currentExternalZone = _zoneLevel;
			// Resolves the static model here when Setup runs before Initialize has done so,
			// because the widget code below reads rarities from it.
			if (_gameStaticModel == null)
			{
				_gameStaticModel        = (RingsGameStaticModel)ProjectContext.Instance.Container.Resolve<IGameStaticModel>();
			}
			AddDynamicCharacters();
			CreateEnemies();
			AddEnemies();
		}

		public void SetupTower(string _chapterId, string _zoneLevel, List<ArenaRivalCharacter> enemies)
		{
			// A tower fight runs as a campaign-style, non-boss level, so its waves come from the
			// zone level.
			this.Setup(_chapterId, _zoneLevel, enemies, true, false, true);
		}

		/// <summary>
		/// Stores the caller's enemy list object itself, so later changes by either side are
		/// shared; rivalId and rivalGameModel are left as they were.
		/// </summary>
		public void Setup(string _chapterId, string _zoneLevel, List<ArenaRivalCharacter> enemies, bool campaing = true, bool isBoss = false, bool isTower = false)
		{
			this.fromArena = false;
			this.fightButtonParticles.gameObject.SetActive(false);
			this.isBoss = isBoss;
			chapterId = _chapterId;
			this.campaing = campaing;
			this.enemies = enemies;
			this.isTower = isTower;
			currentExternalZone = _zoneLevel;
			if (_gameStaticModel == null)
			{
				_gameStaticModel        = (RingsGameStaticModel)ProjectContext.Instance.Container.Resolve<IGameStaticModel>();
			}
			AddDynamicCharacters();
			AddEnemies();
		}

		/// <summary>
		/// Hides every pooled roster widget, then reactivates and reuses them in sorted-character
		/// order, instantiating new ones only when the pool runs out. With an empty pool and five
		/// characters, widgets 0, 2 and 4 go to grid 1 and widgets 1 and 3 to grid 2, each tilted
		/// 10 degrees about z.
		/// </summary>
		private void AddDynamicCharacters()
		{
			for (int i = 0; i < allPlayerCharacters.Count; i++)
			{
				allPlayerCharacters[i].gameObject.SetActive(false);
			}
			int cont = 0;
			var list = ((RingsGameDynamicModel)_gameDynamicModel).GetSortedCharacters();
			for (int i = 0; i < list.Count; i++)
			{
				string charId = list[i].Id;
				CharacterInfoWidget widget;
				if (cont >= allPlayerCharacters.Count)
				{
					Transform grid = charactersGrid2.transform;
					if (cont % 2 == 0)
					{
						grid = charactersGrid1.transform;
					}
					widget = Instantiate(characterWidget, grid).GetComponent<CharacterInfoWidget>();
					widget.transform.localRotation = Quaternion.Euler(0, 0, 10f);
					allPlayerCharacters.Add(widget);
				}
				else
				{
					widget = allPlayerCharacters[cont];
					widget.gameObject.SetActive(true);
				}

				RingsCharacterDynamicModel dyno = (RingsCharacterDynamicModel) player.GetCharacter(charId);
				ArenaRivalCharacter arc = new ArenaRivalCharacter();
				arc.staticId = dyno.templateId;
				arc.dynamicId = dyno.id;
				// Rarity comes from the static template, while id and level come from the player's
				// instance.
				arc.rarity = this._gameStaticModel.GetCharacter(dyno.templateId).rarity;
				arc.level = dyno.level;
				if (isTower)
				{
					// Remaining tower cooldown in server-time units; it turns negative once the
					// character is available again.
					int timeRemaining = dyno.TowerNextAvailableTime - _serverTime.GetServerTimestamp();
					widget.Init(this.assetProvider, gameStaticModel, arc, bus, dragManager, AddRemoveCharacterId, false, timeRemaining);
				}
				else
				{
					widget.Init(this.assetProvider, gameStaticModel, arc, bus, dragManager, AddRemoveCharacterId);
				}
				cont++;
			}
		}

		/// <summary>
		/// Appends to enemies without clearing it, so each caller clears the list first.
		/// </summary>
		private void CreateEnemies()
		{
			foreach (string charId in rivalGameModel.Characters)
			{
				RingsCharacterModel rcm = rivalGameModel.characterWarehouse.Find(charId);
				ArenaRivalCharacter arc = new ArenaRivalCharacter();
				arc.staticId = rcm.TemplateId;
				arc.dynamicId = rcm.Id;
				arc.level = rcm.GetLevel();
				arc.rarity = rcm.rarity;
				enemies.Add(arc);
			}
		}

		/// <summary>
		/// Example with three enemy widgets and two enemies: widgets 0 and 1 are disposed and
		/// re-initialised with no selection callback, and widget 2 is hidden.
		/// </summary>
		private void AddEnemies()
		{
			int lastId = 0;
			for (int i = 0; i < enemyCharacters.Count && i < enemies.Count; i++)
			{
				lastId = i;
				CharacterInfoWidget widget = enemyCharacters[i];
				widget.Dispose();
				widget.gameObject.SetActive(true);
				widget.Init(this.assetProvider, gameStaticModel, enemies[i], dragManager, null);
			}
			for(int i = lastId+1; i < enemyCharacters.Count; i++)
			{
				enemyCharacters[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Outside the tutorial the button threshold drops to 0; during the tutorial it keeps -1 or
		/// whatever SetMinCharactersSelected gave it. The config fields are written from the values
		/// Setup stored.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			if(!TaskInitTutorial.TutorialRunnig)
			{
				minCharsToOpenButton = 0;
			}
			enterButtonFlag      = false;
			_gameStaticModel        = (RingsGameStaticModel)ProjectContext.Instance.Container.Resolve<IGameStaticModel>();
			_characterWarehouse     = ProjectContext.Instance.Container.Resolve<IWarehouse<RingsCharacterModel>>();
			_jsonSystem             = ProjectContext.Instance.Container.Resolve<IJsonSystem>();
			_kernel                 = ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>();
			_battleLevelConfig      = ProjectContext.Instance.Container.Resolve<BattleLevelConfig>();
			_battleLevelConfig.isAR = false;
			_battleLevelConfig.chapterId                 = chapterId;
			_battleLevelConfig.levelAreaId               = currentExternalZone;

			// Group 0 and level 0 match SetLevelArea, which registers a single group holding only
			// _battleLevelStaticModel.
			_battleLevelConfig.levelGroup = 0;
			_battleLevelConfig.level      = 0;
			_battleLevelConfig.isBoss     = isBoss;
			_battleLevelConfig.isTower = isTower;

			// Created once and reused on later openings; its placeholder wave is replaced below by
			// the zone or arena waves.
			if (_battleLevelStaticModel == null)
			{
				_battleLevelStaticModel     = new BattleLevelStaticModel();
				_battleLevelStaticModel.sceneId   = FIRST_SCENE_INDEX;
				BattleWaveStaticModel wave1 = new BattleWaveStaticModel();
				_battleLevelStaticModel.battleWaves.Add(wave1);
			}

			if (campaing || isTower)
			{
				SetLevelAreaByZoneLevel(currentExternalZone);
			}
			else
			{
				SetEnemiesByArenaRival();
			}

			selectionZone.gameObject.SetActive(true);
			SetFightButtonColor();
		}

		/// <summary>
		/// Replays the saved team unless a tutorial is running or this is a tower fight; the AR
		/// button shows only when the engine supports AR and no tutorial runs.
		/// </summary>
		protected override void InitializeAfterEnable()
		{
			base.InitializeAfterEnable();
			if (!TaskInitTutorial.TutorialRunnig && !isTower)
			{
				GetCharactersBuild();
			}

			Debug.Log("ARKit Supported: " + arEngine.IsSupported());
			if (arEngine.IsSupported() && !TaskInitTutorial.TutorialRunnig)
			{
				fightARButton.gameObject.SetActive(true);
			} else {
				fightARButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Collects up to five waves in order; GetWave returns null for empty or "none" waves, and
		/// those are skipped, so a zone using waves 1 and 3 yields a two-wave list.
		/// </summary>
		private void SetLevelAreaByZoneLevel(string _levelZone)
		{
			ZoneLevelModel zoneLevel               = _gameStaticModel.GetZoneLevelModel(_levelZone);
			List<BattleWaveStaticModel> waveModels = new List<BattleWaveStaticModel>();
			var wave1 = GetWave(zoneLevel.wave1_characters, zoneLevel.wave1_levels);
			if (wave1 != null)
			{
				waveModels.Add(wave1);
			}
			var wave2 = GetWave(zoneLevel.wave2_characters, zoneLevel.wave2_levels);
			if (wave2 != null)
			{
				waveModels.Add(wave2);
			}
			var wave3 = GetWave(zoneLevel.wave3_characters, zoneLevel.wave3_levels);
			if (wave3 != null)
			{
				waveModels.Add(wave3);
			}
			var wave4 = GetWave(zoneLevel.wave4_characters, zoneLevel.wave4_levels);
			if (wave4 != null)
			{
				waveModels.Add(wave4);
			}
			var wave5 = GetWave(zoneLevel.wave5_characters, zoneLevel.wave5_levels);
			if (wave5 != null)
			{
				waveModels.Add(wave5);
			}
			_battleLevelStaticModel.battleWaves = waveModels;
		}

		/// <summary>
		/// Sets arenaReady, which OnEnterButtonClick needs outside campaign mode. It stores the
		/// rival's character models in arenaRivals and builds one wave from the enemy list, turning
		/// levels into strings that GetWave parses back.
		/// </summary>
		private void SetEnemiesByArenaRival()
		{
			arenaReady = true;
			this._battleLevelStaticModel.arenaRivals.Clear();
			List<BattleWaveStaticModel> waveModels = new List<BattleWaveStaticModel>();
			string[] characterIDs = new string[enemies.Count];
			string[] levels = new string[enemies.Count];
			this._battleLevelStaticModel.rivalId = rivalId;
			foreach (string charId in rivalGameModel.Characters)
			{
				RingsCharacterModel rcm = rivalGameModel.characterWarehouse.Find(charId);
				ArenaRivalCharacter arc = new ArenaRivalCharacter();
				this._battleLevelStaticModel.arenaRivals.Add(rcm);
			}
			for (int i = 0; i < enemies.Count; i++)
			{
				characterIDs[i] = enemies[i].staticId;
				levels[i] = enemies[i].level.ToString();
			}
			var waveX = GetWave(characterIDs, levels);
			waveModels.Add(waveX);
			_battleLevelStaticModel.battleWaves = waveModels;
		}

		/// <summary>
		/// Pairs characters with levels up to the shorter array, so chars [a, b] with levels ["5"]
		/// give one enemy, a at level 5. Any "none" entry discards the whole wave, even entries
		/// already added. Levels go through int.Parse, so a non-numeric level throws
		/// FormatException.
		/// </summary>
		private BattleWaveStaticModel GetWave(string[] _chars, string[] _levels)
		{
			if (_chars == null || _chars.Length == 0)
			{
				return null;
			}

			BattleWaveStaticModel waveStaticModel = new BattleWaveStaticModel();
			for (int j = 0; j < _chars.Length && j < _levels.Length; j++)
			{
				if (_chars[j].Equals("none"))
				{
					return null;
				}
				BattleEnemyStaticModel enemy = new BattleEnemyStaticModel();
				enemy.templateId = enemy.id = _chars[j];
				enemy.level      = int.Parse(_levels[j]);
				waveStaticModel.enemies.Add(enemy);
			}
			return waveStaticModel;
		}

		/// <summary>
		/// Gives up silently when nothing is picked, entry has already begun, an arena fight has no
		/// rival wave yet, or a saved team is still being replayed. Setting enterButtonFlag before
		/// entering blocks double taps until Initialize or FreeResources resets it.
		/// </summary>
		protected void OnEnterButtonClick()
		{
			if (AudioCollection._instance != null) AudioCollection._instance.Play("ui_click");
			if (charactersIds.Count <= 0 || enterButtonFlag)
			{
				return;
			}
			if (!campaing && !arenaReady)
			{
				return;
			}
			if (showingCharacters)
			{
				return;
			}
			enterButtonFlag = true;
			SetLevelArea();
			DoEnter();
		}

		public void OnFightNormal()
		{
			// The AR flag must be written before the shared entry path, because the config is what
			// carries the mode.
			_battleLevelConfig.isAR = false;
			OnEnterButtonClick();
		}

		public void OnFightAR()
		{
			// The AR variant also logs an analytics event before entering.
			var de = new DesignEvent("PLAY:AR_MODE");
			analyticsProvider.SendEvent(de);
			_battleLevelConfig.isAR = true;
			OnEnterButtonClick();
		}

		/// <summary>
		/// Wraps the single level in one group inside an area keyed by the config's levelAreaId,
		/// then registers it in the static model so the battle can find the level through the area
		/// id with group 0 and level 0.
		/// </summary>
		private void SetLevelArea()
		{
			LevelGroupStaticModel modelGroup = new LevelGroupStaticModel();
			modelGroup.levels = new BattleLevelStaticModel[] { _battleLevelStaticModel };
			LevelAreaStaticModel model       = new LevelAreaStaticModel();
			model.id                         = _battleLevelConfig.levelAreaId;
			model.groups                     = new LevelGroupStaticModel[] { modelGroup };
			var de = new DesignEvent("PLAY:CAMPAING");
			analyticsProvider.SendEvent(de);
			_gameStaticModel.AddLevelAreaStaticModel(model.id, model);
		}

		/// <summary>
		/// Copies the team into the config, resolves the scene from the level's sceneId, enters it
		/// and then hides this menu.
		/// </summary>
		private void DoEnter()
		{
			SetPlayerCharacters();
			SceneModel sceneModel;
			DiContainer cont = ProjectContext.Instance.Container;
			sceneModel = _kernel.settings.GetSceneById(_battleLevelStaticModel.sceneId);
			_kernel.EnterScene(sceneModel, null);
			Hide();
		}

		/// <summary>
		/// Builds a new id list from the selection, so later edits to charactersIds do not change
		/// the config; the level's playerWave is set to an empty wave.
		/// </summary>
		private void SetPlayerCharacters()
		{
			BattleWaveStaticModel wave = new BattleWaveStaticModel();
			_battleLevelConfig.playerCharacterIds = new List<string>();
			for (int i = 0; i < charactersIds.Count; i++)
			{
				_battleLevelConfig.playerCharacterIds.Add(charactersIds[i]);
			}
			_battleLevelStaticModel.playerWave = wave;
		}

		/// <summary>
		/// Finds the character in the given slot and toggles it, which removes it because it is
		/// already selected; an empty slot does nothing.
		/// </summary>
		public void RemoveCharacterByIndex(int index)
		{
			for(int i=0;i < usedCharacters.Count;i++)
			{
				if(usedCharacters[i].placeholderIndex == index)
				{
					AddRemoveCharacterId(usedCharacters[i].id);
					break;
				}
			}
		}

		/// <summary>
		/// Toggles a character in or out of the team. In tower mode, any level other than the
		/// current one shows a popup and changes nothing, for adds and removals alike. A new pick
		/// is ignored once every placeholder is taken.
		/// </summary>
		void AddRemoveCharacterId(string characterId)
		{
			if (isTower)
			{
				TowerMenu.TOWER_LEVEL_TYPE type = MenuProvider.GetMenu<TowerMenu>(TYPE_MENU.TowerMenu).GetLevelType();
				if (type != TowerMenu.TOWER_LEVEL_TYPE.CURRENT)
				{
					string title = LanguageWrapper.Get("BU_TOWER_TITLE", LanguageSheetType.BUILDER);
					string text = string.Empty;
					if (type == TowerMenu.TOWER_LEVEL_TYPE.PAST)
					{
						text = LanguageWrapper.Get("BU_TOWER_ALREADY_COMPLETED", LanguageSheetType.BUILDER);
					}
					else
					{
						text = LanguageWrapper.Get("BU_TOWER_PREVIOUS_NOT_COMPLETED", LanguageSheetType.BUILDER);
					}
					MenuProvider.EnablePopup(title, text, null, null);
					return;
				}
			}
			
			if (charactersIds.Contains(characterId))
			{
				CharacterViewInfo v = new CharacterViewInfo();
				for (int i = 0; i < usedCharacters.Count; i++)
				{
					if (usedCharacters[i].id == characterId)
					{
						v = usedCharacters[i];
						break;
					}
				}

				// A default CharacterViewInfo has a null view, so both a missing entry and a
				// character whose view is still waiting in InstantiateView end here, and the
				// selection is left unchanged.
				if (v.view == null)
				{
					Debug.LogError("Error: info.view no encontrado para el personaje " + characterId);
					return;
				}
				
				usedCharacters.Remove(v);
				Destroy(v.view.gameObject);
				charactersIds.Remove(characterId);
				
				// Releases the slot's placeholder before the roster widgets are unmarked and the
				// button is refreshed.
				teamPlaceholders[v.placeholderIndex].GetComponent<CharacterSelectionPlaceholder>().FreeResources();
				
				for(int i=0;i < allPlayerCharacters.Count;i++)
				{
					// A widget counts as this character when its template id contains or equals
					// the id.
					if(allPlayerCharacters[i].GetTemplateId().Contains(characterId) || allPlayerCharacters[i].GetTemplateId()==characterId)
					{
						allPlayerCharacters[i].SetSelected(false);
					}
				}
				SetFightButtonColor();
				bus.Notify(new SelectedCharacterEvent(false, charactersIds));
			}
			else if (teamPlaceholders.Count > usedCharacters.Count)
			{
				StartCoroutine(InstantiateView(characterId));
			}
		}

		/// <summary>
		/// The id and slot are recorded at once, so the count and the slot reservation hold during
		/// the 0.15 s wait; only the view is spawned afterwards.
		/// </summary>
		private IEnumerator InstantiateView(string characterId)
		{
			RingsCharacterStaticModel currentStaticChar = (RingsCharacterStaticModel)this._gameStaticModel.GetCharacter(characterId);
			RingsBattleCharacterView currentView = assetProvider.ProvideResourceByName<RingsBattleCharacterView>(currentStaticChar.view);
			int placeholderIndex = GetFirstFreePlaceholder();
			ParticleSystem fxParticles;
			// Reuses the slot's effect, creating one for slots beyond the five made in Awake.
			if (FX_AppearDic.ContainsKey(placeholderIndex))
			{
				fxParticles = FX_AppearDic[placeholderIndex];
			}
			else
			{
				fxParticles = Instantiate(FX_AppearParticles, transform);
				FX_AppearDic.Add(placeholderIndex, fxParticles);
			}
			fxParticles.transform.position = teamPlaceholders[placeholderIndex].transform.position + new Vector3(0, 0.1f, 0);
			fxParticles.transform.localScale = Vector3.one;
			fxParticles.transform.localRotation = Quaternion.identity;
			fxParticles.Play();
			charactersIds.Add(characterId);
			
				
			CharacterViewInfo charViewInfo = new CharacterViewInfo();
			charViewInfo.id                = characterId;
			charViewInfo.placeholderIndex  = placeholderIndex;
			usedCharacters.Add(charViewInfo);
			
			AudioCollection._instance.Play("select_character");
			yield return new WaitForSeconds(0.15f);
			
			currentView                         = Instantiate(currentView, teamPlaceholders[placeholderIndex].transform);
			currentView.transform.localPosition = Vector3.zero;
			currentView.transform.localRotation = Quaternion.identity;
			// CharacterViewInfo is a struct, so this sets only the local copy; the loop below
			// writes a new value back into the list entry.
			charViewInfo.view = currentView;
			for (int i = 0; i < usedCharacters.Count; i++)
			{
				if (usedCharacters[i].id == characterId)
				{
					CharacterViewInfo info = new CharacterViewInfo();
					info.id = characterId;
					info.placeholderIndex = placeholderIndex;
					info.view = currentView;
					usedCharacters[i] = info;
					break;
				}
			}
			
			// Lets a tap on the placeholder toggle this character back out through
			// AddRemoveCharacterId.
			teamPlaceholders[placeholderIndex].GetComponent<CharacterSelectionPlaceholder>().Setup(characterId, AddRemoveCharacterId);
			
			for (int i = 0; i < allPlayerCharacters.Count; i++)
			{
				if (allPlayerCharacters[i].GetTemplateId().Contains(characterId) || allPlayerCharacters[i].GetTemplateId() == characterId)
				{
					allPlayerCharacters[i].SetSelected(true);
				}
			}

			SetFightButtonColor();
			bus.Notify(new SelectedCharacterEvent(true, charactersIds));
		}

		/// <summary>
		/// A positive value puts SetFightButtonColor into threshold mode; 0 or less keeps the
		/// default rule.
		/// </summary>
		public void SetMinCharactersSelected(int minChars)
		{
			minCharsToOpenButton = minChars;
		}
		
		/// <summary>
		/// Threshold mode (minimum &gt; 0): the button and particles turn on once the count reaches
		/// the minimum, so with a minimum of 3, two picks keep it disabled. Otherwise the button
		/// needs at least one pick, since Max(0, -1) is 0. Particles and FullSelected fire when the
		/// team equals the roster size or fills every slot: with 4 slots, a roster of 10 and 4
		/// picks, it is full.
		/// </summary>
		void SetFightButtonColor()
		{
			if (minCharsToOpenButton > 0)
			{
				if (charactersIds.Count >= minCharsToOpenButton)
				{
					fightButtonParticles.gameObject.SetActive(true);
					fightButton.interactable = true;
				}
				else
				{
					fightButtonParticles.gameObject.SetActive(false);
					fightButton.interactable = false;
				}
			}
			else
			{
				if (charactersIds.Count > Mathf.Max(0, minCharsToOpenButton))
				{
					fightButton.interactable = true;
				}
				else
				{
					fightButton.interactable = false;
				}
				int len = _gameDynamicModel.GetCharacterCount();
				bool full = len == charactersIds.Count || charactersIds.Count == this.teamPlaceholders.Count;
				if (full)
				{
					fightButtonParticles.gameObject.SetActive(true);
					bus.Notify(new FullSelected());
				}
				else
				{
					fightButtonParticles.gameObject.SetActive(false);
					bus.Notify(new NotFullSelected());
				}
			}
		}

		/// <summary>
		/// Returns the lowest slot index no selected character holds: with 5 slots and slots 0 and
		/// 2 taken, it returns 1. With every slot taken the list is empty and indexing throws
		/// ArgumentOutOfRangeException, so callers check for a free slot first.
		/// </summary>
		private int GetFirstFreePlaceholder()
		{
			List<int> availablePlaceholders = new List<int>();
			for(int i=0;i < teamPlaceholders.Count;i++)
			{
				availablePlaceholders.Add(i);
			}
			
			for(int i=0;i < usedCharacters.Count;i++)
			{
				availablePlaceholders.Remove(usedCharacters[i].placeholderIndex);
			}
			return availablePlaceholders[0];
		}

		public override void FreeResources()
		{
			base.FreeResources();
			// Saving must come before Clear, which empties charactersIds.
			SaveCharactersBuild();
			this.Clear();
			selectionZone.gameObject.SetActive(false);
			enterButtonFlag = false;
			foreach (CharacterInfoWidget c in allPlayerCharacters)
			{
				c.Dispose();
			}
			for (int i = 0; i < this.enemies.Count && i < this.enemyCharacters.Count; i++)
			{
				CharacterInfoWidget widget = this.enemyCharacters[i];
				widget.Dispose();
			}

			for (int i = 0; i < teamPlaceholders.Count; i++)
			{
				teamPlaceholders[i].GetComponent<CharacterSelectionPlaceholder>().FreeResources();
			}
		}

		/// <summary>
		/// Destroys spawned team views and empties both selection lists; entries still waiting for
		/// their view have nothing to destroy.
		/// </summary>
		public void Clear()
		{
			CharacterViewInfo info = new CharacterViewInfo();
			for (int i = 0; i < this.usedCharacters.Count; i++)
			{
				info = this.usedCharacters[i];
				if (info.view != null)
				{
					Destroy(info.view.gameObject);
				}
			}
			usedCharacters.Clear();
			charactersIds.Clear();
		}

		protected override void BlockingMenu()
		{
		}

		protected override void UnBlockingMenu()
		{
		}

		public override void GoBackMenu()
		{
			// In a campaign that is not a tower, the previous menu is cast to ChapterMenuUI and
			// set up again with this chapter before returning.
			if (campaing && !isTower)
			{
				ChapterMenuUI prevCampaing = (ChapterMenuUI) lastMenu;
				prevCampaing.Setup(chapterId);
			}

			base.GoBackMenu();
		}

		/// <summary>
		/// An empty team never overwrites a saved one. Campaign chapters without "TEMPLE" share one
		/// key: chapter "CH1" saves under "CAMPAING_CHARACTERS_BUILD2", while "TEMPLE_2" saves
		/// under "TEMPLE_2_CHARACTERS_BUILD2".
		/// </summary>
		void SaveCharactersBuild()
		{
			if (charactersIds.Count == 0)
			{
				return;
			}
			string name = chapterId;
			if (campaing && !name.Contains("TEMPLE"))
			{
				name = "CAMPAING";
			}
			string[] spawnChars = new string[charactersIds.Count];
			for (int i = 0; i < this.charactersIds.Count; i++)
			{
				spawnChars[i] = charactersIds[i];
			}
			name = name + "_CHARACTERS_BUILD2";
			PlayerPrefsX.SetStringArray(name, spawnChars);
		}

		/// <summary>
		/// Uses the same key as SaveCharactersBuild and replays only ids the player still owns,
		/// each after index/7 seconds. Example: saved [a, b, c] with b gone: a at 0 s and c at
		/// about 0.29 s, so skipped entries leave gaps; c is lastValid, so its coroutine clears
		/// showingCharacters.
		/// </summary>
		void GetCharactersBuild()
		{
			string name = chapterId;
			if (campaing && !name.Contains("TEMPLE"))
			{
				name = "CAMPAING";
			}
			name = name + "_CHARACTERS_BUILD2";
			string[] spawnChars = PlayerPrefsX.GetStringArray(name);
			int lastValid = System.Array.FindLastIndex(spawnChars, id => ((RingsGameDynamicModel)this._gameDynamicModel).GetCharacter(id) != null);
			if (lastValid >= 0)
			{
				showingCharacters = true;
			}
			else
			{
				showingCharacters = false;
			}

			for (int i = 0; i < spawnChars.Length; i++)
			{
				if (((RingsGameDynamicModel)this._gameDynamicModel).GetCharacter(spawnChars[i]) != null)
				{
					StartCoroutine(WaitRandomTimeAndShow(spawnChars[i], (float) i / 7, i == lastValid));
				}
			}
		}

		/// <summary>
		/// The delay comes from the caller. Because the add goes through the toggle, an id that is
		/// already selected gets removed instead; the last replayed character clears
		/// showingCharacters 0.25 s after its toggle.
		/// </summary>
		IEnumerator WaitRandomTimeAndShow(string charId, float waitTime, bool allowPlayButton = false)
		{
			yield return new WaitForSeconds(waitTime);
			AddRemoveCharacterId(charId);
			yield return new WaitForSeconds(0.25f);
			if (allowPlayButton)
			{
				showingCharacters = false;
			}
		}

		/// <summary>
		/// Snapshots the setup fields so the menu can be rebuilt later; enemies is the live list
		/// object.
		/// </summary>
		public override BaseMenuData GetData()
		{
			BattleCharacterSelectionMenuData data = new BattleCharacterSelectionMenuData();
			data.enemies = this.enemies;
			data.chapterId = this.chapterId;
			data.currentExternalZone = this.currentExternalZone;
			data.gameStaticModel = this._gameStaticModel;
			data.rivalId = this.rivalId;
			data.campaign = campaing;
			data.fromArena = fromArena;
			return data;
		}

		/// <summary>
		/// Data of any other type is ignored. In arena mode, enemies are rebuilt from the
		/// rivalGameModel still held in the field, clearing the list object taken from data.
		/// </summary>
		public override void SetData(BaseMenuData _data)
		{
			BattleCharacterSelectionMenuData data = _data as BattleCharacterSelectionMenuData;
			if (data == null)
				return;

			this.enemies = data.enemies;
			this.chapterId = data.chapterId;
			this.currentExternalZone = data.currentExternalZone;
			this._gameStaticModel = data.gameStaticModel;
			this.campaing = data.campaign;
			this.rivalId = data.rivalId;
			this.fromArena = data.fromArena;
			AddDynamicCharacters();
			if (this.fromArena)
			{
				this.enemies.Clear();
				CreateEnemies();
			}
			AddEnemies();
		}

		/// <summary>
		/// Value type: copies are independent and the default has a null id and view and slot 0,
		/// which AddRemoveCharacterId relies on to detect a missing view.
		/// </summary>
		private struct CharacterViewInfo
		{
			public string                id;
			public int                   placeholderIndex;
			public RingsBattleCharacterView view;
		}
	}

	/// <summary>
	/// Carries the fields GetData saves and SetData reads back.
	/// </summary>
	public class BattleCharacterSelectionMenuData : BaseMenuData
	{
		public List<ArenaRivalCharacter> enemies = new List<ArenaRivalCharacter>();
		public string chapterId;
		public string currentExternalZone;
		public RingsGameStaticModel gameStaticModel;
		public string rivalId;
		public bool campaign;
		public bool fromArena;
	}
}
