#if CG_DEBUG
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.corebase;
using zaltanix.json;
using zaltanix.kernel;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI {
    public class BattleEditorMenu : MonoBehaviour {
        // top
        public TextMeshProUGUI textLoadedLevel;
        public UIElement uiElement;

        public EnemiesEditorWidget enemiesWidget;
        public EnemiesEditorWidget playerCharactersWidget;
        public BattleWavesEditorWidget battleWavesWidget;

        public TMP_Dropdown levelSceneDropdown;
        public ToggleGroup bossToggleGroup;

        public Toggle useCampaignMenuToggle;

        public TMP_Dropdown zoneDropdown;
        public TMP_Dropdown zoneLevelDropdown;
        public TMP_Dropdown difficultDropdown;
        public TMP_Dropdown teamClassDropdown;
        public TMP_Dropdown enemyClassDropdown;

        private BattleLevelConfig _battleLevelConfig;
        private BattleLevelStaticModel _battleLevelStaticModel;
        private BattleWaveStaticModel _playerCharactersStaticModel;
        private RingsGameStaticModel _gameStaticModel;
        private IWarehouse<RingsCharacterModel> _characterWarehouse;
        private IJsonSystem _jsonSystem;
        private zaltanix.kernel.Kernel _kernel;

        private const int FIRST_SCENE_INDEX = 3;
        private const string KEY_SAVED_EDITOR_BATTLE_LEVEL = "savedEditorBattleLevel";
        private const string KEY_SAVED_EDITOR_BATTLE_LEVEL_CAMPAIGN = "savedEditorBattleLevelCampaign";
        private const string KEY_SAVED_EDITOR_PLAYER_CHARACTERS = "savedEditorPlayerCharacters";

        private List<string> _options;
        private List<string> _zoneOptions;
        private List<string> _zoneLevelOptions;
        private List<string> _difficultOptions;
        private zaltanix.kernel.Kernel kernel;

        private string currentExternalZone;
        private bool externalZoneLoaded;
        private bool externalZoneLoadedFlag;

		private string currentZone;
		private string currentZoneLevel;
		private string currentDifficult;
        private const int SCENE_GAME_ID = 1;

        private void Start(){
            var enumValues = Enum.GetValues(typeof(CLASS_TYPE));
            foreach (var enumClassValue in enumValues) {
                classOptions.Add(enumClassValue.ToString());
            }
            if (classOptions.Contains("NONE")){
                classOptions.Remove("NONE");
            }
        }
		
        public BattleLevelStaticModel savedEditorBattleLevel {
            get {
                var json = PlayerPrefs.GetString(KEY_SAVED_EDITOR_BATTLE_LEVEL, null);
                return _jsonSystem.DeserializeObject<BattleLevelStaticModel>(json);
            }
            set {
                var json = _jsonSystem.SerializeObject(value);
                PlayerPrefs.SetString(KEY_SAVED_EDITOR_BATTLE_LEVEL, json);
            }
        }
        public BattleLevelStaticModel savedEditorBattleLevelCampaign {
            get {
                var json = PlayerPrefs.GetString(KEY_SAVED_EDITOR_BATTLE_LEVEL_CAMPAIGN, null);
                return _jsonSystem.DeserializeObject<BattleLevelStaticModel>(json);
            }
            set {
                var json = _jsonSystem.SerializeObject(value);
                PlayerPrefs.SetString(KEY_SAVED_EDITOR_BATTLE_LEVEL_CAMPAIGN, json);
            }
        }
        public BattleWaveStaticModel savedEditorPlayerCharacters {
            get {
                var json = PlayerPrefs.GetString(KEY_SAVED_EDITOR_PLAYER_CHARACTERS, null);
                return _jsonSystem.DeserializeObject<BattleWaveStaticModel>(json);
            }
            set {
                var json = _jsonSystem.SerializeObject(value);
                PlayerPrefs.SetString(KEY_SAVED_EDITOR_PLAYER_CHARACTERS, json);
            }
        }

        public void Initialize() {
            gameObject.SetActive(true);
            _gameStaticModel = (RingsGameStaticModel)ProjectContext.Instance.Container.Resolve<IGameStaticModel>();
            _characterWarehouse = ProjectContext.Instance.Container.Resolve<IWarehouse<RingsCharacterModel>>();
            _jsonSystem = ProjectContext.Instance.Container.Resolve<IJsonSystem>();
            _kernel = ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>();

            _battleLevelConfig = ProjectContext.Instance.Container.Resolve<BattleLevelConfig>();
            _battleLevelConfig.levelAreaId = "BATTLE_EDITOR_AREA";
            _battleLevelConfig.levelGroup = 0;
            _battleLevelConfig.level = 0;

            if (_battleLevelStaticModel == null) {
                _battleLevelStaticModel = new BattleLevelStaticModel();
                _battleLevelStaticModel.sceneId = FIRST_SCENE_INDEX;
                _battleLevelStaticModel.battleWaves.Add(new BattleWaveStaticModel());
            }

            if (_playerCharactersStaticModel == null) {
                _playerCharactersStaticModel = new BattleWaveStaticModel();
            }

            if (_options == null) {
                _options = new List<string>(_kernel.settings.scenes.Length);
                for (var i = FIRST_SCENE_INDEX; i < _kernel.settings.scenes.Length; i++) {
                    var scene = _kernel.settings.scenes[i];
                    _options.Add(scene.sceneName);
                }
                levelSceneDropdown.ClearOptions();
                levelSceneDropdown.AddOptions(_options);
            }

            if (_zoneOptions == null) {
                _zoneOptions = new List<string>(_gameStaticModel.GetZoneModelCount());
                var zoneKeys = _gameStaticModel.GetZoneModelKeys();
                for (var i = 0; i < zoneKeys.Count; i++) {
                    _zoneOptions.Add(zoneKeys[i]);
                }
                zoneDropdown.ClearOptions();
                zoneDropdown.AddOptions(_zoneOptions);
            }

            if (_difficultOptions == null) {
                _difficultOptions = new List<string>(3);
                for (var i = 0; i < 3; i++) {
                    _difficultOptions.Add(((RingsGameStaticModel.DIFFICULT_TYPE) i).ToString());
                }
                difficultDropdown.ClearOptions();
                difficultDropdown.AddOptions(_difficultOptions);
            }
            Refresh();
            RefreshCampaignDropdowns();
            RefreshClassesDropdowns();

        }

        private void Refresh() {
            levelSceneDropdown.value = _kernel.settings.GetSceneIndexById(_battleLevelStaticModel.sceneId) - FIRST_SCENE_INDEX;
			currentDifficult = currentDifficult ?? _difficultOptions [0];
			currentZone = currentZone ?? _zoneOptions [0];

            playerCharactersWidget.SetBattleWave(_playerCharactersStaticModel);
            playerCharactersWidget.Enable();

            battleWavesWidget.SetBattleLevel(_battleLevelStaticModel);
            battleWavesWidget.SetCallback(SetSelectedBattleWave);
            battleWavesWidget.Enable();
        }

        private void RefreshCampaignDropdowns() {
            _zoneLevelOptions = null;
            if (_zoneLevelOptions == null) {
                RingsGameStaticModel.DIFFICULT_TYPE difficult = (RingsGameStaticModel.DIFFICULT_TYPE)Enum.Parse(typeof(RingsGameStaticModel.DIFFICULT_TYPE), currentDifficult);
                var zoneKeys = _gameStaticModel.GetZoneLevelModelKeysByZoneAndDifficult(currentZone,difficult);
                _zoneLevelOptions = new List<string>(zoneKeys.Count);
                for (var i = 0; i < zoneKeys.Count; i++) {
                    _zoneLevelOptions.Add(zoneKeys[i]);
                }
                zoneLevelDropdown.ClearOptions();
                zoneLevelDropdown.AddOptions(_zoneLevelOptions);
				currentZoneLevel = _zoneLevelOptions.FirstOrDefault();
            }
        }

        private void RefreshClassesDropdowns(){
            teamClassDropdown.ClearOptions();
            enemyClassDropdown.ClearOptions();
            teamClassDropdown.AddOptions(classOptions);
            enemyClassDropdown.AddOptions(classOptions);
        }

        private void SetSelectedBattleWave(BattleWaveStaticModel battleWave) {
            enemiesWidget.SetBossToggleGroup(bossToggleGroup);
            enemiesWidget.SetBattleWave(battleWave);
            enemiesWidget.Enable();
        }

        public void OnEnterLevelButtonClick()
        {
            DoEnter();
        }

        public void OnLoadCampaignLevelButtonClick(){
            if(!externalZoneLoaded){
                Debug.LogError("FALLO AL CARGAR CAMPAÑA");
            }
            SetLevelAreaByZoneLevel(currentExternalZone);
            _battleLevelStaticModel = savedEditorBattleLevelCampaign;
            Initialize();
            _battleLevelConfig.levelAreaId = currentExternalZone;
        }
        
        public void OnLoadDropDownLevelButtonClick(){
            _battleLevelConfig.chapterId = currentZone;
            var zoneLevel = currentZoneLevel;
            SetLevelAreaByZoneLevel(currentZoneLevel);
            _battleLevelStaticModel = savedEditorBattleLevelCampaign;
            Initialize();
            _battleLevelConfig.levelAreaId = zoneLevel;
        }

        public void OnLoadCustomLevelButtonClick(){
            _battleLevelStaticModel = savedEditorBattleLevel;
            Initialize();
            _battleLevelConfig.levelAreaId = "BATTLE_EDITOR_AREA";
        }

        public void OnSaveCustomLevelButtonClick(){
            SetLevelArea();
            savedEditorBattleLevel = _battleLevelStaticModel;
        }

        public void SetExternalZoneLevel(string _zoneLevel, bool active = true){
            if(active){
                currentExternalZone = _zoneLevel;
                textLoadedLevel.text = currentExternalZone;
                externalZoneLoadedFlag = externalZoneLoaded = true;
            }else {
                textLoadedLevel.text = "NONE";
                externalZoneLoadedFlag = externalZoneLoaded = false;
            }
        }

        public void DoEnter() {
            SetPlayerCharacters();
            var projectContext = ProjectContext.Instance.Container;
            kernel = projectContext.Resolve<zaltanix.kernel.Kernel>();
            var sceneModel = kernel.settings.GetSceneById(_battleLevelStaticModel.sceneId);
            kernel.EnterScene(sceneModel, null);

        }

        public void OnEnterButtonClick() {
            SetLevelArea();
            DoEnter();
        }

        private void SetPlayerCharacters() {
            var newPlayersStaticModel = new BattleWaveStaticModel();
            _battleLevelConfig.playerCharacterIds = new List<string>();
            for (var i = 0; i < _playerCharactersStaticModel.enemies.Count; i++) {
                var playerCharacter = _playerCharactersStaticModel.enemies[i];
                if (!string.IsNullOrEmpty(playerCharacter.templateId)) {
                    var characterDynamicModel = new RingsCharacterDynamicModelFake("BATTLE_EDITOR" + i, playerCharacter.templateId);
                    characterDynamicModel.level = playerCharacter.level;
                    var characterStaticModel = _gameStaticModel.characters[characterDynamicModel.templateId];
                    var characterModel = new RingsCharacterModel(characterStaticModel, characterDynamicModel, _gameStaticModel.GetLeveling(), new Dictionary<string, Inventory>(), null);
                    _characterWarehouse.Register(characterModel.Id, characterModel);
                    newPlayersStaticModel.enemies.Add(playerCharacter);
                } else {
                    _battleLevelConfig.playerCharacterIds.Add(playerCharacter.id);
                }
            }
            _battleLevelStaticModel.playerWave = newPlayersStaticModel;
        }

        private void SetLevelArea() {
            var levelGroup = new LevelGroupStaticModel();
            levelGroup.levels = new BattleLevelStaticModel[1];
            levelGroup.levels[0] = _battleLevelStaticModel;
            var levelArea = new LevelAreaStaticModel();
            levelArea.id = _battleLevelConfig.levelAreaId;
            levelArea.groups = new LevelGroupStaticModel[1];
            levelArea.groups[0] = levelGroup;
            _gameStaticModel.AddLevelAreaStaticModel(levelArea.id,levelArea);
        }

        private void SetLevelAreaByZoneLevel(string _levelZone) {
            ZoneLevelModel zoneLevel = _gameStaticModel.GetZoneLevelModel(_levelZone);

            List<BattleWaveStaticModel> battleWaveModels = new List<BattleWaveStaticModel>();
            BattleWaveStaticModel wave1 = GetWave(zoneLevel.wave1_characters,zoneLevel.wave1_levels);
            if (wave1 != null) battleWaveModels.Add(wave1); 
            BattleWaveStaticModel wave2 = GetWave(zoneLevel.wave2_characters,zoneLevel.wave2_levels);
            if (wave2 != null) battleWaveModels.Add(wave2); 
            BattleWaveStaticModel wave3 = GetWave(zoneLevel.wave3_characters,zoneLevel.wave3_levels);
            if (wave3 != null) battleWaveModels.Add(wave3); 
            BattleWaveStaticModel wave4 = GetWave(zoneLevel.wave4_characters,zoneLevel.wave4_levels);
            if (wave4 != null) battleWaveModels.Add(wave4); 
            BattleWaveStaticModel wave5 = GetWave(zoneLevel.wave5_characters,zoneLevel.wave5_levels);
            if (wave5 != null) battleWaveModels.Add(wave5); 

            _battleLevelStaticModel.battleWaves = battleWaveModels;

            savedEditorBattleLevelCampaign = _battleLevelStaticModel;
        }

        private void DebugString(string[] _debug, string _title){
            Debug.LogError(_title);
            if(_debug == null)
                return;   
            for (int i = 0; i < _debug.Length; i++){
                Debug.LogError(_debug[i]);
            }
        }

        private BattleWaveStaticModel GetWave(string[] _chars, string[] _levels){
            if(_chars == null || _chars.Length == 0) return null;
            
            BattleWaveStaticModel wave = new BattleWaveStaticModel();
            for(int i = 0; i < _chars.Length; i++){
                if(_chars[i].Equals("none")) return null;
                
                BattleEnemyStaticModel enemy = new BattleEnemyStaticModel();
                enemy.templateId = enemy.id = _chars[i];
                enemy.level = int.Parse(_levels[i]);
                wave.enemies.Add(enemy);
            }
            return wave;
        }
        #region Custom
        public void OnLevelSceneDropdownValueChanged(int newOption) {
            _battleLevelStaticModel.sceneId = _kernel.settings.scenes[newOption + FIRST_SCENE_INDEX].id;
        }

        public void OnZoneDropdownValueChanged(int newOption) {
            currentZone = _zoneOptions[newOption];
            RefreshCampaignDropdowns();
        }

        public void OnZoneLevelDropdownValueChanged(int newOption) {
            currentZoneLevel = _zoneLevelOptions[newOption];
        }
        
        public void OnDifficultDropdownValueChanged(int newOption) {
            currentDifficult = _difficultOptions[newOption];
            RefreshCampaignDropdowns();
        }

        #endregion
		#region gotogame

		public void GoGameScene ()
		{
			DiContainer projectContext;
			zaltanix.kernel.Kernel kernelcustom;
			SceneModel sceneModel;
			
			projectContext = ProjectContext.Instance.Container;
			kernelcustom = projectContext.Resolve<zaltanix.kernel.Kernel>();
			sceneModel = kernelcustom.settings.GetSceneById(SCENE_GAME_ID);
			kernelcustom.EnterScene(sceneModel, null);
		}
		#endregion
		#region EDITOR FEATURES

		private static bool isBound = false;

		private List<string> classOptions = new List<string>();

		private LevelAreaStaticModel GetLevelConfig(){
			var levelGroup = new LevelGroupStaticModel();
			levelGroup.levels = new BattleLevelStaticModel[1];
			levelGroup.levels[0] = _battleLevelStaticModel;
			var levelArea = new LevelAreaStaticModel();
			levelArea.id = _battleLevelConfig.levelAreaId;
			levelArea.groups = new LevelGroupStaticModel[1];
			levelArea.groups[0] = levelGroup;
			return levelArea;
		}

		public void SelectRandomCharacters(string characterNameFilter){
			var newPlayersStaticModel = new BattleWaveStaticModel();
			newPlayersStaticModel.enemies = GetRandomEnemyList(characterNameFilter);
			_playerCharactersStaticModel = newPlayersStaticModel;
			var battleWaves = _battleLevelStaticModel.battleWaves;
			_battleLevelStaticModel = new BattleLevelStaticModel();
			_battleLevelStaticModel.playerWave = newPlayersStaticModel;
			_battleLevelStaticModel.battleWaves = battleWaves;
			_battleLevelStaticModel.sceneId = FIRST_SCENE_INDEX;
			Initialize();
			_battleLevelConfig.levelAreaId = "BATTLE_EDITOR_AREA";
		}

		public void SelectRandomEnemies(string characterNameFilter){
			var oldPlayersStaticModel = _battleLevelStaticModel.playerWave;
			var newPlayersStaticModel = new BattleWaveStaticModel();
			newPlayersStaticModel.enemies = GetRandomEnemyList(characterNameFilter, true);
			var battleWaves = new List<BattleWaveStaticModel>();
			battleWaves.Add(newPlayersStaticModel);
			_battleLevelStaticModel = new BattleLevelStaticModel();
			_battleLevelStaticModel.playerWave = oldPlayersStaticModel;
			_battleLevelStaticModel.battleWaves = battleWaves;
			_battleLevelStaticModel.sceneId = FIRST_SCENE_INDEX;

			_battleLevelStaticModel.battleWaves.Clear();
			_battleLevelStaticModel.battleWaves.Add(newPlayersStaticModel);
			Initialize();
			_battleLevelConfig.levelAreaId = "BATTLE_EDITOR_AREA";
		}

		public void FindRandomEnemyList(){
			SelectRandomEnemies(string.Empty);
		}

		public void FindTeamList(){
			SelectRandomCharacters(string.Empty);
		}

		public List<BattleEnemyStaticModel> GetRandomEnemyList(string nameFilter = "", bool allowedRepeated = false){
			var enemyList = new List<BattleEnemyStaticModel>();
			var allNamesList = _gameStaticModel.Characters.ToList();
			var repeatedCheckList = new List<string>();
			var filteredNamesList = new List<string>();
			if (nameFilter != string.Empty){
				filteredNamesList = ApplyFilterToCharacterList(allNamesList, nameFilter);
			}else{
				filteredNamesList = allNamesList;
			}
			int eligibleCount = filteredNamesList.Where(n => !n.Contains("MAIN") && !n.Contains("TEST")).Distinct().Count();
			int maxCharactersLength = allowedRepeated && eligibleCount > 0 ? 4 : Math.Min(4, eligibleCount);
			bool condition = maxCharactersLength == 0;
			int index = 0;
			while(!condition)
			{
				//select from our list of characters a random one
				var charName = filteredNamesList.ElementAt(UnityEngine.Random.Range(0, filteredNamesList.Count));
				//if we are not allowing repeated characters, and that character is not in our memory list, we go next
				//This condition prevents repeated characters
				if(!allowedRepeated && repeatedCheckList.Contains(charName)){
					continue;
				}
				//if we are using a character that contains the words MAIN or TEST, we move to the next iteration of the cycle
				//This condition prevents main and test characters to enter our selected list
				if (charName.Contains("MAIN") || charName.Contains("TEST")){
					continue;
				}
				//we add the character to our repeated memory list
				repeatedCheckList.Add(charName);
				//we create a new instance of the character
				var newEnemy = new BattleEnemyStaticModel();
				newEnemy.templateId = charName;
				newEnemy.level = 1;
				enemyList.Add(newEnemy);
				index += 1;
				//this is our break condition
				if(index >= maxCharactersLength) condition = true;
			}
			return enemyList;
		}

		private List<string> ApplyFilterToCharacterList(List<string> allNames, string filter){
			var filteredNames = new List<string>();
			foreach (var charName in allNames){ 
				if (charName.Contains(filter)){
					filteredNames.Add(charName);
				}
			}
			return filteredNames;
		}

		public void OnTeamClassOptionChanged(int newOption) {
			SelectRandomCharacters(classOptions[newOption]);
		}
		public void OnEnemyClassOptionChanged(int newOption) {
			SelectRandomEnemies(classOptions[newOption]);
		}
		#endregion
	}
}
#endif
