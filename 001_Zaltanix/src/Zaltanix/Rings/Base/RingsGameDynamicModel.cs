/*
 * Holds a player's saved game state, filled from JSON by Json.NET, and turns its dynamic entries
 * into runtime objects kept in keyed warehouses. Each Init method walks the keys of one dynamic
 * dictionary and pairs each entry with its static template from the injected RingsGameStaticModel.
 * It then builds the object through Zenject or a factory and registers it under the same key. Keys
 * that already have an object are skipped, so RefreshWarehouses can run again to add only new
 * entries, while Init clears most warehouses first for a full rebuild. JSON-fed dictionaries use
 * setters that copy new data into existing backing dictionaries through _jsonSystem.
 */
using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.coreserver.friends;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Game.Warehouses;
using Zaltanix.Rings.Base.Bosses;
using Zaltanix.Rings.Base.Merchant;
using Zaltanix.Rings.Base.Warehouses;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Explorer;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Sales;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Base
{
   /// <summary>
   /// The generic arguments fix the concrete model types of the base class, whose dictionaries
   /// (Buildings, Items, Inventories, Characters, _quests, _questGroups, progress, buildings) the
   /// Init methods and lookups below read.
   /// </summary>
   public class RingsGameDynamicModel : GameDynamicModel<PlayerDynamicModel, RingsCharacterDynamicModel, RingsItemDynamicModel, BuildingDynamicModel, InventoryDynamicModel, ProgressDynamicModel, QuestDynamicModel, QuestGroupDynamicModel, StatisticsDynamicModel, InBoxModel, RingsSaleDynamicModel, IncrementalSaleDynamicModel, FriendModel, SuggestedFriendsModel>
   {
      
      /// <summary>
      /// Zenject fills these fields after construction, so they are null until injection finishes;
      /// Init and RefreshWarehouses must only run on an injected instance.
      /// </summary>
      [Inject]
      private DiContainer _zenject;
   
      [Inject]
      private RingsGameStaticModel _gameStaticModel;
      
      [Inject]
      IWarehouse<ISale> _salesWarehouse;
      
      [Inject]
      private MerchantShopModel.Factory merchantFactory;
      
      [Inject]
      RingsCharacterFactory ringsCharacterFactory;

      public Zaltanix.Rings.Calls.Arena.ArenaInfo arena = new ArenaInfo();
      
      /// <summary>
      /// The warehouses are created with the model and never reassigned; Init empties them with
      /// Clear instead of replacing them.
      /// </summary>
      private RingsBuildingsWarehouse _buildingsWarehouse = new RingsBuildingsWarehouse();
      private RingsItemWarehouse _itemWarehouse = new RingsItemWarehouse();
      private Zaltanix.Rings.Items.RingsItemRingWarehouse _itemRingWarehouse = new Zaltanix.Rings.Items.RingsItemRingWarehouse();
      private Zaltanix.Rings.Inventories.RingsInventoryWarehouse _inventoryWarehouse = new Zaltanix.Rings.Inventories.RingsInventoryWarehouse();
      private RingsCharacterWarehouse _characterWarehouse = new RingsCharacterWarehouse();
      private MerchantWarehouse _merchantWarehouse = new MerchantWarehouse();
      private QuestsGroupsWarehouse _questGroupWarehouse = new QuestsGroupsWarehouse();
      private QuestsWarehouse _questsWarehouse = new QuestsWarehouse();
      private ProgressWarehouse _progressWarehouse = new ProgressWarehouse();
      private StatisticsWarehouse _statisticsWarehouse = new StatisticsWarehouse();

      public Dictionary<string, Zaltanix.Rings.RingsCharacter.RingsCharacterModel> frontCharacters;

      public Zaltanix.Rings.Ranking.RingsRanking global_ranking = new Zaltanix.Rings.Ranking.RingsRanking();
      public Zaltanix.Rings.Ranking.RingsRanking tower_ranking = new Zaltanix.Rings.Ranking.RingsRanking();
      public Zaltanix.Rings.Ranking.RingsRanking last_tower_ranking = new Zaltanix.Rings.Ranking.RingsRanking();

      /// <summary>
      /// Set only by Json.NET; InitExplorer wraps it, with its static tier, into Explorer.
      /// </summary>
      [JsonProperty]
      private ExplorerDynamicModel explorerDynamicModel;
      public ExplorerModel Explorer;

      /// <summary>
      /// Without the Clear calls, the Find checks in each Init method would keep objects built from
      /// earlier data, and RefreshWarehouses would only add keys that are new.
      /// </summary>
      public void Init()
      {
         _buildingsWarehouse.Clear();
         _characterWarehouse.Clear();
         _inventoryWarehouse.Clear();
         _itemWarehouse.Clear();
         _merchantWarehouse.Clear();
         _progressWarehouse.Clear();
         _questGroupWarehouse.Clear();
         _questsWarehouse.Clear();
         RefreshWarehouses();
      }
      
      /// <summary>
      /// Order matters: InitItems skips ring templates so InitItemRings can build them as ItemRing.
      /// Inventories and characters come after both item steps because they receive _itemWarehouse
      /// and look items up in it.
      /// </summary>
      public void RefreshWarehouses()
      {
         InitBuildings();
         InitItems();
         InitItemRings();
         InitInventories();
         InitCharacters();
         InitMerchants();
         InitQuestGroups();
         InitQuests();
         InitExplorer();
      }

      public void InitExplorer()
      {
         // With no explorer data deserialized, Explorer keeps its current value, which is null on
         // a new model.
         if (explorerDynamicModel == null)
         {
            return;
         }

         ExplorerTier tierStaticModel = _gameStaticModel.GetTierValuesByTierName(explorerDynamicModel.tier);
         Explorer = new ExplorerModel(tierStaticModel, explorerDynamicModel);
      }

      protected void InitQuests()
      {
         foreach (KeyValuePair<string ,QuestDynamicModel> pair in _quests)
         {
            // Quests already in the warehouse are kept; only keys added since the last refresh are
            // built.
            if (_questsWarehouse.Find(pair.Key) == null)
            {
               // The template is looked up by the quest's template_id, whereas quest groups below
               // are looked up by their dictionary key.
               QuestStaticModel questStaticModel = this._gameStaticModel.GetQuest(pair.Value.template_id);
               // A quest whose template the static model doesn't return is skipped and tried again
               // on every later refresh.
               if (questStaticModel != null)
               {
                  QuestDynamicModel questDynamicModel = pair.Value;
                  var quest = new Quest(questStaticModel, questDynamicModel);
                  _questsWarehouse.Register(pair.Key, quest);
               }
            }
         }
      }

      protected void InitQuestGroups()
      {
         foreach (KeyValuePair<string ,QuestGroupDynamicModel> pair in _questGroups)
         {
            if (_questGroupWarehouse.Find(pair.Key) == null)
            {
               QuestGroupStaticModel questGroupStaticModel = this._gameStaticModel.GetQuestGroup(pair.Key);
               if (questGroupStaticModel != null)
               {
                  QuestGroupDynamicModel questGroupDynamicModel = pair.Value;
                  var questGroup = new QuestGroup(questGroupStaticModel, questGroupDynamicModel);
                  _questGroupWarehouse.Register(pair.Key, questGroup);
               }
            }
         }
      }

      /// <summary>
      /// Yields keys of the raw merchant data, not of _merchantWarehouse, so a shop not yet built
      /// by InitMerchants still appears.
      /// </summary>
      public IEnumerable<string> Merchants
      {
         get { return _merchant_shops.Keys; }
      }

      protected void InitMerchants()
      {
         foreach (KeyValuePair<string ,MerchantShopDynamicModel> pair in _merchant_shops)
         {
            if (_merchantWarehouse.Find(pair.Key) == null)
            {
               // Unlike quests, no entry is skipped here: the shop is created and registered with
               // whatever GetMerchant returns for the key.
               MerchantShopStaticModel merchantShopStaticModel = this._gameStaticModel.GetMerchant(pair.Key);
               MerchantShopDynamicModel merchantShopDynamicModel = pair.Value;
               MerchantShopModel merchantShopModel = merchantFactory.Create();
               merchantShopModel.SetModels(merchantShopDynamicModel, merchantShopStaticModel);
               _merchantWarehouse.Register(pair.Key, merchantShopModel);
            }
         }
      }


      protected Dictionary<string, MerchantShopDynamicModel> _merchant_shops = new Dictionary<string, MerchantShopDynamicModel>();

      /// <summary>
      /// With ObjectCreationHandling.Replace, Json.NET builds a new dictionary and calls the setter
      /// instead of adding into the one the getter returns. The setter feeds it into the existing
      /// _merchant_shops, so Merchants and InitMerchants keep reading the same instance.
      /// </summary>
      [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
      public Dictionary<string, MerchantShopDynamicModel> merchant_shops { get { return _merchant_shops; } 
         set { _jsonSystem.PopulateDictionary(_merchant_shops, value); } }

      protected void InitBuildings()
      {
         foreach (string k in Buildings)
         {
            if (_buildingsWarehouse.Find(k) == null)
            {
               BuildingDynamicModel dBuilding = GetBuilding(k);
               // The static template is found by the building's templateId, while the warehouse
               // key is the dynamic dictionary key k.
               BuildingStaticModel sBuilding = _gameStaticModel.GetBuilding(dBuilding.templateId);
               zaltanix.buildings.Building building = _zenject.Resolve<zaltanix.buildings.Building>();
               building.Init(sBuilding, dBuilding);
               _buildingsWarehouse.Register(k, building);
            }
         }
         // Runs once after the loop on every refresh, even when nothing new was registered.
         _buildingsWarehouse.ResolvePending();
      }
      
      protected void InitItems()
      {
         foreach (string k in Items)
         {
            // An existing item is not rebuilt; if it reports NeedRefresh it is updated in place
            // with DoRefresh.
            Item model = _itemWarehouse.Find(k);
            if (model == null)
            {
               // Contains is an ordinal, case-sensitive substring test, so any template id with
               // lowercase "ring" anywhere in it is left to InitItemRings and stays out of
               // _itemWarehouse until that step runs.
               ItemDynamicModel dItem = GetItem(k);
               // pulamos a configuração de Rings
               if (dItem.templateId.Contains("ring"))
                  continue;
               ItemStaticModel sItem = _gameStaticModel.GetItem(dItem.templateId);
               model = (Item)_zenject.Resolve<Item>();
               model.Init(sItem, dItem);
               _itemWarehouse.Register(k, model);
            }
            else if (model.NeedRefresh)
            {
               model.DoRefresh();
            }
         }
         _itemWarehouse.ResolvePending();
      }
      
      protected void InitItemRings()
      {
         foreach (string k in Items)
         {
            Item model = _itemWarehouse.Find(k);
            // Because InitItems ran first, only ring keys are still missing here. Non-ring items
            // already present reach the NeedRefresh branch a second time in the same refresh.
            if (model == null)
            {
               ItemDynamicModel dItem = GetItem(k);
               // pegamos a configuração de Rings
               if (dItem.templateId.Contains("ring"))
               {
                  ItemRingStaticModel sItem = _gameStaticModel.GetRingModel(dItem.templateId);
                  model = _zenject.Resolve<ItemRing>();
                  model.Init(sItem, dItem);
                  // Registered in both warehouses under one key: itemRingWarehouse gives
                  // ring-typed access, and _itemWarehouse lets inventories and characters, which
                  // get only that warehouse, find rings like any other item.
                  _itemRingWarehouse.Register(k, (ItemRing)model);
                  _itemWarehouse.Register(k, model);
               }
            }
            else if (model.NeedRefresh)
            {
               model.DoRefresh();
            }
         }
         // Only the ring warehouse is resolved here; _itemWarehouse was resolved at the end of
         // InitItems, before the rings were added to it.
         _itemRingWarehouse.ResolvePending();
      }
      
      protected void InitInventories()
      {
         foreach (string k in Inventories)
         {
            if (_inventoryWarehouse.Find(k) == null)
            {
               InventoryDynamicModel dInventory = GetInventory(k);
               InventoryStaticModel sInventory = _gameStaticModel.GetInventory(dInventory.templateId);
               zaltanix.corebase.Inventory inventory = _zenject.Resolve<zaltanix.corebase.Inventory>();
               // The inventory receives _itemWarehouse and this model, which is why it is built
               // after both item steps.
               inventory.Init(sInventory, dInventory, _itemWarehouse, this);
               _inventoryWarehouse.Register(k, inventory);
            }
         }
         _inventoryWarehouse.ResolvePending();
      }
      
      protected void InitCharacters()
      {
         foreach (string k in Characters)
         {
            if (_characterWarehouse.Find(k) == null)
            {
               CharacterDynamicModel dCharacter = base.GetCharacter(k);
               CharacterStaticModel sCharacter = this._gameStaticModel.GetCharacter(dCharacter.templateId);
               // The factory receives the inventory and item warehouses, so characters are built
               // after both are filled.
               Character character = ringsCharacterFactory.Create(sCharacter, dCharacter, _inventoryWarehouse, _itemWarehouse);
               _characterWarehouse.Register(k, character);
            }
         }
         _characterWarehouse.ResolvePending();
      }

      /// <summary>
      /// These return the instances created with the model; since Init clears them in place,
      /// references held by callers stay current.
      /// </summary>
      public Zaltanix.Rings.Inventories.RingsInventoryWarehouse inventoryWarehouse { get { return _inventoryWarehouse; } }
      public RingsBuildingsWarehouse buildingsWarehouse { get { return _buildingsWarehouse; } }
      public RingsItemWarehouse itemWarehouse { get { return _itemWarehouse; } }
      public Zaltanix.Rings.Items.RingsItemRingWarehouse itemRingWarehouse { get { return _itemRingWarehouse; } }
      public RingsCharacterWarehouse characterWarehouse { get { return _characterWarehouse; } }
      public MerchantWarehouse merchantWarehouse { get { return _merchantWarehouse; } }
      public QuestsGroupsWarehouse questGroupWarehouse { get { return _questGroupWarehouse; } }
      public QuestsWarehouse questsWarehouse { get { return _questsWarehouse; } }
      public ProgressWarehouse progressWarehouse { get { return _progressWarehouse; } }
      public StatisticsWarehouse statisticsWarehouse { get { return _statisticsWarehouse; } }


      /// <summary>
      /// Boss data is kept only as JSON-fed dynamic models; no warehouse is built from it.
      /// </summary>
      protected Dictionary<string, BossDynamicModel> _bosses = new Dictionary<string, BossDynamicModel>();

      /// <summary>
      /// A JSON-fed dictionary of ItemRing objects, separate from _itemRingWarehouse, which
      /// InitItemRings builds from Items.
      /// </summary>
      protected Dictionary<string, ItemRing> _itemRings = new Dictionary<string, ItemRing>();
      
      protected Dictionary<string, RingsSaleDynamicModel> _customSales = new Dictionary<string, RingsSaleDynamicModel>();
      
      public IEnumerable<string> Bosses
      {
         get { return bosses.Keys; }
      }

      [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
      public Dictionary<string, BossDynamicModel> bosses
      {
         get { return _bosses; }
         set { _jsonSystem.PopulateDictionary(_bosses, value);}
      }

      /// <summary>
      /// TryGetValue leaves model null for an unknown id, so the result is null instead of an
      /// exception; a null id makes the dictionary throw ArgumentNullException.
      /// </summary>
      public BossDynamicModel GetBoss(string id)
      {
         BossDynamicModel model;
         bosses.TryGetValue(id, out model);
         return model;
      }

      /// <summary>
      /// Compares each building's templateId, not its key, scanning the base buildings dictionary
      /// and returning true on the first match.
      /// </summary>
      public bool HasBuilding(string id)
      {
         foreach (string k in this.buildings.Keys) {
            if (this.buildings[k].templateId == id) {
               return true;
            }
         }
         return false;
      }
      
      /// <summary>
      /// Descending order, since y is compared to x. Example: (rarity 5, level 3), (rarity 4, level
      /// 50), (rarity 5, level 10) sort to (5,10), (5,3), (4,50). List.Sort is unstable, so
      /// characters equal in both keep no guaranteed order.
      /// </summary>
      private static System.Comparison<RingsCharacterModel> byRarityThenLevel = delegate(RingsCharacterModel x, RingsCharacterModel y) {
         int num = y.Rarity.CompareTo(x.Rarity);
         if (num == 0) {
            return y.Level.CompareTo(x.Level);
         }
         return num;
      };
      
      public List<RingsCharacterModel> GetSortedCharacters()
      {
         List<RingsCharacterModel> list = new List<RingsCharacterModel>();
         foreach (var item in Characters)
         {
            // Relies on every key in Characters having been registered by InitCharacters, so call
            // this after RefreshWarehouses.
            RingsCharacterModel ringModel = _characterWarehouse.Find(item);
            // Characters with ElementType NONE or flagged as test characters are left out of the
            // list.
            if (ringModel.ElementType != ELEMENT_TYPE.NONE && !ringModel.IsATestCharacter)
            { 
               list.Add(ringModel);
            }
         }
         list.Sort(byRarityThenLevel);
         return list;
      }

      [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
      public Dictionary<string, ItemRing> ItemRings
      {
         get { return _itemRings; }
         set { _jsonSystem.PopulateDictionary(_itemRings, value);}
      }
      
      /// <summary>
      /// Checks progress by key, then fetches the model with GetProgressByTemplateId using the same
      /// id. It returns -1 when there is no entry, which keeps absence apart from a real level of
      /// 0.
      /// </summary>
      public int GetProgressLevel(string id)
      {
         if (progress.ContainsKey(id))
         {
            var model = GetProgressByTemplateId(id);
            return model.currentLevel;
         }
         return -1;
      }
      
      // --------- TOWERS --------

      [JsonProperty]
      private int towerCurrentSeason;

      /// <summary>
      /// The tower season, position and score fields are private and set only by Json.NET; the
      /// members below expose them read-only, and they stay 0 until data containing them is
      /// deserialized.
      /// </summary>
      [JsonProperty]
      private int towerLastSeason;

      [JsonProperty]
      private int towerNextSeason;

      [JsonProperty]
      private int tower_current_position;
      [JsonProperty]
      private long tower_current_score;

      [JsonProperty]
      private int tower_last_position;
      [JsonProperty]
      private long tower_last_score;

      public int GetTowerCurrentSeaon()
      {
         return towerCurrentSeason;
      }

      public int GetToweLastSeaon()
      {
         return towerLastSeason;
      }

      public int GetTowerNextSeaon()
      {
         return towerNextSeason;
      }
      
      public int TowerCurrentPosition
      {
         get { return tower_current_position; }
      }

      public long TowerCurrentScore
      {
         get { return tower_current_score; }
      }

      public int TowerLastPosition
      {
         get { return tower_last_position; }
      }

      public long TowerLastScore
      {
         get { return tower_last_score; }
      }

      /// <summary>
      /// Same Replace pattern as merchant_shops: Json.NET calls the setter, which feeds the new
      /// data into the existing _customSales.
      /// </summary>
      [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
      public Dictionary<string, RingsSaleDynamicModel> customSales
      {
         get { return _customSales; }
         set { _jsonSystem.PopulateDictionary(_customSales, value); }

      }
      
      /// <summary>
      /// Zenject factory type through which the container can create this model with its [Inject]
      /// fields filled.
      /// </summary>
      public new class Factory : Factory<RingsGameDynamicModel>
      {
      }
   }
}
