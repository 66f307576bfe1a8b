/*
 * Holds the Rings game's static configuration and exposes lookups over it. Json.NET deserializes
 * the data into private dictionaries keyed by id, on top of the generic GameStaticModel base. Most
 * getters use TryGetValue and return null or the type's default for an unknown key. The zone, zone
 * level, skill, skill cost, effect and level area getters also log an error through
 * Debug.LogError. Season lookups build keys from a prefix ("DAILY_", "SEASON_" or "TOWER_") plus
 * an id, player leveling uses "LEVEL_" plus a number, and Zenject injection triggers creation of
 * the ring bonus calculator, which receives this model.
 */
using System;
using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.resources;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.Rings.Explorer;
using Zaltanix.Rings.InApp;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Player;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Sales;
using Zaltanix.Rings.Tower;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Base.Merchant;
using Zaltanix.Rings.GameEvent;

namespace Zaltanix.Rings.Base
{
    /// <summary>
    /// The fourteen type arguments choose the concrete static model types the generic base works
    /// with; the Rings-only tables are the fields below.
    /// </summary>
    public class RingsGameStaticModel : GameStaticModel<RingsInAppStaticModel, InGameStaticModel, ResourceStaticModel, RingsCharacterStaticModel, LevelingStaticModel, ItemStaticModel, BuildingStaticModel, InventoryStaticModel, RingsConfigurationStaticModel,
        GachaSpinStaticModel, BundleModel, Core.Game.Arenas.ArenaStaticModel, Core.Game.Base.Model.Quests.QuestStaticModel, Core.Game.Base.Model.Quests.QuestGroupStaticModel>
    {
        /// <summary>
        /// [JsonProperty] lets Json.NET fill these private fields; each dictionary starts empty, so
        /// a section absent from the data still gives an empty table rather than null.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, SkillStaticModel> skills = new Dictionary<string, SkillStaticModel>();
        [JsonProperty]
        private Dictionary<string, EffectStaticModel> effects = new Dictionary<string, EffectStaticModel>();
        [JsonProperty]
        private Dictionary<string, LevelAreaStaticModel> levelAreas = new Dictionary<string, LevelAreaStaticModel>();
        [JsonProperty]
        private Dictionary<string, SkillLevelUpCost> skillCosts = new Dictionary<string, SkillLevelUpCost>();
        [JsonProperty]
        private Dictionary<string, TempleStaticModel> temples = new Dictionary<string, TempleStaticModel>();
        [JsonProperty]
        private Dictionary<string, MerchantShopStaticModel> merchants = new Dictionary<string, MerchantShopStaticModel>();
        [JsonProperty]
        private Dictionary<string, PlayerLevelingStaticModel> playerLeveling = new Dictionary<string, PlayerLevelingStaticModel>();
        /// <summary>
        /// One table holds daily, season and tower entries; the key prefix ("DAILY_", "SEASON_",
        /// "TOWER_") tells them apart, and the season methods below filter on it.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, ArenaSeasonStaticModel> arenaSeasonInfo = new Dictionary<string, ArenaSeasonStaticModel>();		
        [JsonProperty]
        private Dictionary<string, RingBonusModel> ringsBonuses = new Dictionary<string, RingBonusModel>();
        [JsonProperty]
        private Dictionary<string, ItemRingStaticModel> ringsDefinition = new Dictionary<string, ItemRingStaticModel>();
        /// <summary>
        /// Keyed by boss id; each entry names its chapter in id_chapter, which GetBossIdByChapter
        /// searches.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, BossSummonInfoModel> bossInfo = new Dictionary<string, BossSummonInfoModel>();
        [JsonProperty]
        private Dictionary<string, RunneRewardsModel> runesRewards = new Dictionary<string, RunneRewardsModel>();

        /// <summary>
        /// Keyed by integer level; Json.NET converts the JSON object's string keys to int when
        /// reading.
        /// </summary>
        [JsonProperty]
        private Dictionary<int, ExplorerLevel> explorerLevels = new Dictionary<int, ExplorerLevel>();

        [JsonProperty]
        private Dictionary<string, ExplorerTier> explorerTiers = new Dictionary<string, ExplorerTier>();

        [JsonProperty]
        private Dictionary<string, RingsSaleDescriptionStaticModel> salesDescription = new Dictionary<string, RingsSaleDescriptionStaticModel>();
        [JsonProperty]
        private Dictionary<string, SaleItemData> saleItemsData = new Dictionary<string, SaleItemData>();

        [JsonProperty]
        private Dictionary<string, TowerSpecialPrizes> towerSpecialPrizes = new Dictionary<string, TowerSpecialPrizes>();
        [JsonProperty]
        private Dictionary<string, GameEventModel> events = new Dictionary<string, GameEventModel>();

        [JsonProperty]
        private Dictionary<string, ZoneModel> zones = new Dictionary<string, ZoneModel>();
        [JsonProperty]
        private Dictionary<string, ZoneLevelModel> zoneLevels = new Dictionary<string, ZoneLevelModel>();

        /// <summary>
        /// Returns the dictionary's live key view, not a copy, so it reflects later changes and
        /// cannot be enumerated while merchants is being modified.
        /// </summary>
        public IEnumerable<string> MerchantsIds
        {
            get
            {
                return merchants.Keys;
            }
        }

        /// <summary>
        /// Stays null until Zenject runs OnInject.
        /// </summary>
        private ItemRingBonusCalculator ringsItemBonusCalculator;

        public ItemRingBonusCalculator RingsItemBonusCalculator
        {
            get { return ringsItemBonusCalculator; }
        }

        /// <summary>
        /// Zenject calls [Inject] methods after filling injected members, so the calculator is
        /// built once this model is set up and is handed this instance.
        /// </summary>
        [Inject]
        void OnInject()
        {
            this.ringsItemBonusCalculator = new ItemRingBonusCalculator(this);
        }

        /// <summary>
        /// Looks up the level's entry and returns its tier name, which GetTierValuesByTierName then
        /// takes as its key.
        /// </summary>
        public string GetTierNameByLevel(int level)
        {
            ExplorerLevel explorerLevel;

            this.explorerLevels.TryGetValue(level, out explorerLevel);

            return explorerLevel.tier;
        }
        /// <summary>
        /// Returns the default value of ExplorerTier when the tier name is unknown, since
        /// TryGetValue sets its out value to default on a miss.
        /// </summary>
        public ExplorerTier GetTierValuesByTierName(string tier)
        {
            ExplorerTier explorerTier;

            this.explorerTiers.TryGetValue(tier, out explorerTier);

            return explorerTier;
        }

        /// <summary>
        /// Returns the type's default value for an unknown zone key; no error is logged.
        /// </summary>
        public TowerSpecialPrizes GetTowerPrizeByZonekey(string zonekey)
        {
            TowerSpecialPrizes prizes;
            towerSpecialPrizes.TryGetValue(zonekey, out prizes);
            return prizes;
        }
        
        #region ------> SEASONS & TOWER <------
		/// <summary>
		/// Collects every entry whose key starts with "TOWER_"; the order follows dictionary
		/// enumeration and is not sorted.
		/// </summary>
		public List<ArenaSeasonStaticModel> GetTowerSeason()
        {
			string TOWER = "TOWER_";
			List<ArenaSeasonStaticModel> seasons = new List<ArenaSeasonStaticModel>();
			foreach(KeyValuePair<string,ArenaSeasonStaticModel> pair in arenaSeasonInfo)
			{
				if(pair.Key.StartsWith(TOWER))
				{
					seasons.Add(pair.Value);
				}
			}
            return seasons;
        }
		
		/// <summary>
		/// Builds the key from the prefix and the id; for example, id "3" with _isDaily true looks
		/// up "DAILY_3". Returns null when the key is absent.
		/// </summary>
		public ArenaSeasonStaticModel GetSeasonModel(string _id, bool _isDaily){
			string sesasonWord	= _isDaily ? "DAILY_" : "SEASON_";
			var key				= sesasonWord + _id;
			ArenaSeasonStaticModel season = null;
            arenaSeasonInfo.TryGetValue(key, out season);
            return season;
        }
		
		/// <summary>
		/// Uses the same prefix rule as GetSeasonModel but returns every match, so "TOWER_" entries
		/// are never included here.
		/// </summary>
		public List<ArenaSeasonStaticModel> GetAllSeasonModel(bool _isDaily = false){
            string sesasonWord = _isDaily ? "DAILY_" : "SEASON_";
            List<ArenaSeasonStaticModel> all = new List<ArenaSeasonStaticModel>();
            foreach (KeyValuePair<string, ArenaSeasonStaticModel> pair in arenaSeasonInfo)
            {
                if (pair.Key.StartsWith(sesasonWord))
                {
                    all.Add(pair.Value);
                }
            }
            return all;
        }
		
        /// <summary>
        /// Yields the same entries as GetTowerSeason: each value whose key starts with "TOWER_".
        /// </summary>
        public List<ArenaSeasonStaticModel> GetAllTowerSeasonModel()
        {
            string TOWER = "TOWER_";
            List<ArenaSeasonStaticModel> all = new List<ArenaSeasonStaticModel>();
            foreach (KeyValuePair<string, ArenaSeasonStaticModel> pair in arenaSeasonInfo)
            {
                if (pair.Key.StartsWith(TOWER))
                {
                    all.Add(pair.Value);
                }
            }
            return all;
        }
		
        #endregion

        /// <summary>
        /// Returns the default for an unknown id; RingsSalesWarehouse calls this and
        /// GetSaleItemData while resolving sales.
        /// </summary>
        public RingsSaleDescriptionStaticModel GetSaleDescription(string id)
        {
            RingsSaleDescriptionStaticModel saleDescription;
            salesDescription.TryGetValue(id, out saleDescription);
            return saleDescription;
        }

        public SaleItemData GetSaleItemData(string id)
        {
            SaleItemData itemData;
            saleItemsData.TryGetValue(id, out itemData);
            return itemData;
        }

		//---------------- BOSSES ----------------		
		public List<string> GetAllBossInfoKeys()
		{
            // Returns a copy of the keys, so callers may change the list without touching
            // bossInfo.
            return new List<string>(bossInfo.Keys);
		}
		
		public BossSummonInfoModel GetBossInfo(string _key)
		{
            BossSummonInfoModel model = null;
            bossInfo.TryGetValue(_key, out model);
            return model;
		}
        /// <summary>
        /// A linear scan that returns the first boss key whose id_chapter matches, or string.Empty
        /// when none does. If several bosses match, dictionary enumeration order decides which one
        /// is returned.
        /// </summary>
        public string GetBossIdByChapter(string _key)
        {
            foreach(KeyValuePair<string,BossSummonInfoModel> pair in bossInfo)
            {
                if (pair.Value.id_chapter.Equals(_key))
                    return pair.Key;
            }
            return string.Empty;
        }

		//---------------- player leveling ----------------
        private PlayerLevelingController _playerLevelingController = new PlayerLevelingController();
		
        /// <summary>
        /// Recreates the controller if it is null, so the getter never returns null; only this
        /// class can replace it.
        /// </summary>
        public PlayerLevelingController playerLevelingController
        {
            get
            {
                if(_playerLevelingController == null)
                {
                    _playerLevelingController = new PlayerLevelingController();
                }

                return _playerLevelingController;
            }

            private set { this._playerLevelingController = value; }
        }
		
		/// <summary>
		/// Level 5 looks up "LEVEL_5"; returns null when that key is absent.
		/// </summary>
		public PlayerLevelingStaticModel GetPlayerLeveling(int _level)
		{
            string level = "LEVEL_" + _level.ToString(); 
            PlayerLevelingStaticModel model = null;
            playerLeveling.TryGetValue(level, out model);
            return model;		
		}
		
		/// <summary>
		/// Parses next_level by removing its six-character "LEVEL_" prefix, so "LEVEL_12" gives 12.
		/// Returns -1 when next_level is empty or lacks the prefix. A non-numeric tail such as
		/// "LEVEL_X" gives 0, because int.TryParse sets its out value to 0 on failure.
		/// </summary>
		public int GetPlayerLevelingNextLevel(int _level)
		{
            PlayerLevelingStaticModel model = GetPlayerLeveling(_level);
            int nextLevel = -1;
            if (!string.IsNullOrEmpty(model.next_level) && model.next_level.StartsWith("LEVEL_"))
            {
                string number = model.next_level.Remove(0, 6);
                int.TryParse(number, out nextLevel);
            }
            return nextLevel;
		}
		
		public MerchantShopStaticModel GetMerchant(string id)
		{
			MerchantShopStaticModel model = null;
			merchants.TryGetValue(id, out model);
			return model;
		}		
		
		/// <summary>
		/// Reads the same skillCosts table as GetSkillCostById, but does not log a miss.
		/// </summary>
		public SkillLevelUpCost GetSkillCostByTier(string tier)
		{
			SkillLevelUpCost model = null;
			skillCosts.TryGetValue(tier, out model);
			return model;
		}
        //usado para los bonos de la cuenta del jugador, que no provienen de logros
		public RingBonusModel GetRingBonusModel(string id)
		{
            RingBonusModel model = null;
			ringsBonuses.TryGetValue(id, out model);
			return model;
			
		}		
		
		//usado para los bonos de los logors del jugador
        public ItemRingStaticModel GetRingModel(string id)
        {
            ItemRingStaticModel model = null;
            ringsDefinition.TryGetValue(id, out model);
            return model;
        }
		
        #region Packs Zones / Levels

        /// <summary>
        /// Returns the live value collection, not a copy.
        /// </summary>
        public IEnumerable<LevelAreaStaticModel> LevelAreas()
        {
            return this.levelAreas.Values;
        }

        public IEnumerable<ZoneModel> Zones()
        {
            return this.zones.Values;
        }

        public int GetZoneModelCount()
        {
            return this.zones.Count;
        }

        public int GetZoneLevelModelCount()
        {
            return this.zoneLevels.Count;
        }
		/// <summary>
		/// Copies the zone ids into a new list.
		/// </summary>
		public List<string> GetZoneModelKeys()
		{
			List<string> list = new List<string>();
			
			foreach (KeyValuePair<string, ZoneModel> pair in this.zones)
			{
				list.Add(pair.Key);
			}
			
			return list;
		}
		
		/// <summary>
		/// Returns a fresh copy of the zone's level id array for the chosen difficulty, so callers
		/// can change it. A null or empty array, or the MAX value, gives an empty list.
		/// </summary>
		public List<string> GetZoneLevelModelKeysByZoneAndDifficult(string _idZone, DIFFICULT_TYPE _diff)
		{
			List<string> list = new List<string>();
			
			ZoneModel zoneModel = GetZoneModel(_idZone);
			
			switch(_diff)
			{
				case DIFFICULT_TYPE.EASY:
					if(zoneModel.easy != null && zoneModel.easy.Length > 0)
						return new List<string>(zoneModel.easy);
					else return new List<string>();
				case DIFFICULT_TYPE.MEDIUM:
					if(zoneModel.medium != null && zoneModel.medium.Length > 0)
						return new List<string>(zoneModel.medium);
					else return new List<string>();
				case DIFFICULT_TYPE.HARD:
					if(zoneModel.hard != null && zoneModel.hard.Length > 0)
						return new List<string>(zoneModel.hard);
					else return new List<string>();
			}
			
			return list;
		}

        public List<string> GetZoneLevelModelKeys()
        {
            List<string> list = new List<string>();

            foreach (KeyValuePair<string, ZoneLevelModel> pair in this.zoneLevels)
            {
                list.Add(pair.Key);
            }

            return list;
        }

        /// <summary>
        /// Logs an error and returns null for an unknown id, so callers have to check for null.
        /// </summary>
        public ZoneModel GetZoneModel(string id)
        {
            ZoneModel zone = null;
			
			if (this.zones.TryGetValue(id, out zone))
            {
                return zone;
            }
			
            Debug.LogError("#StaticModel# Trying to get a non existent zone " + id);

            return zone;
        }

        public ZoneLevelModel GetZoneLevelModel(string id)
        {
			ZoneLevelModel zoneLevel = null;

            if (this.zoneLevels.TryGetValue(id, out zoneLevel))
            {
                return zoneLevel;
            }

            Debug.LogError("#StaticModel# Trying to get a non existent zoneLevel " + id);

            return zoneLevel;
        }

        /// <summary>
        /// MAX has no case in GetZoneLevelModelKeysByZoneAndDifficult and therefore yields an empty
        /// list there.
        /// </summary>
        public enum DIFFICULT_TYPE
        {
            EASY,
            MEDIUM,
            HARD,
            MAX
        }

        /// <summary>
        /// Follows the same pattern as GetZoneModel: a miss logs an error and returns null.
        /// </summary>
        public SkillStaticModel GetSkillStaticModelById(string id)
        {
            SkillStaticModel skillResult = null;
            if (this.skills.TryGetValue(id, out skillResult))
            {
                return skillResult;
            }
            Debug.LogError("#StaticModel# Trying to get a non existent skill " + id);
            return skillResult;
        }

        public SkillLevelUpCost GetSkillCostById(string id)
        {
            SkillLevelUpCost skillResult = null;
            if (this.skillCosts.TryGetValue(id, out skillResult))
            {
                return skillResult;
            }
            Debug.LogError("#StaticModel# Trying to get a non existent skill Cost " + id);
            return skillResult;
        }

        public EffectStaticModel GetEffectStaticModelById(string id)
        {
            EffectStaticModel effectResult = null;
            if (this.effects.TryGetValue(id, out effectResult))
            {
                return effectResult;
            }
            Debug.LogError("#StaticModel# Trying to get a non existent effect " + id);
            return effectResult;
        }

        public LevelAreaStaticModel GetLevelAreaStaticModelById(string id)
        {
            LevelAreaStaticModel levelAreaResult = null;
            if (this.levelAreas.TryGetValue(id, out levelAreaResult))
            {
                return levelAreaResult;
            }
            Debug.LogError("#StaticModel# Trying to get a non existent level area " + id);
            return levelAreaResult;
        }

        /// <summary>
        /// Inserts or overwrites the entry, so a duplicate id replaces the earlier area instead of
        /// throwing, as Add alone would.
        /// </summary>
        public void AddLevelAreaStaticModel(string id, LevelAreaStaticModel levelArea)
        {
            if (this.levelAreas.ContainsKey(id))
            {
                this.levelAreas[id] = levelArea;
            }
            else
            {
                this.levelAreas.Add(id, levelArea);
            }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so changes made by callers alter this model.
        /// </summary>
        public Dictionary<string, SkillStaticModel> GetAllSkillStaticModel()
        {
            return skills;
        }

        /// <summary>
        /// Returns a new list holding a copy of the skill ids.
        /// </summary>
        public List<string> GetNameOfAllTheSkills()
        {
            List<string> skillsName = new List<string>(skills.Keys);
            return skillsName;
        }

        #endregion

        /// <summary>
        /// Returns null for an unknown temple id without logging.
        /// </summary>
        public TempleStaticModel GetTempleById(string templeId)
        {
            if (this.temples.ContainsKey(templeId))
            {
                return temples[templeId];
            }
            return null;
        }

        /// <summary>
        /// Returns a copy of the rune's character list, or an empty list for an unknown rune id.
        /// </summary>
        public List<string> GetRunesCharactersRewards(string _runeId)
        {
            if (this.runesRewards.ContainsKey(_runeId))
            {
                return new List<string>(runesRewards[_runeId].characters);
            }
            return new List<string>();
        }
    }

    /// <summary>
    /// Holds the skill upgrade cost for one tier. resources and amount are parallel arrays, so
    /// amount[i] is the quantity of resources[i].
    /// </summary>
    public class SkillLevelUpCost
    {
        public string tier;
        public string[] resources;
        public int[] amount;
        public int price;

        /// <summary>
        /// Returns the amount at the first index whose resource name matches. Returns null when the
        /// name is absent or amount is too short for that index. For example, resources
        /// {"gold","gem"} with amount {100} gives 100 for "gold" and null for "gem".
        /// </summary>
        public int? GetAmountNeededForResource(string resource)
        {
            for(int i = 0; i < this.resources.Length; i++)
            {
                if(this.resources[i] != resource)
                {
                    continue;
                }

                if(i < this.amount.Length)
                {
                    return this.amount[i];
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }
}
