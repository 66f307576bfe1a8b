using System.Collections.Generic;
using Newtonsoft.Json;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.json;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zenject;

namespace zaltanix.corebase
{
	/// <summary>
	/// A player's data (characters, items, inventories, buildings, progress, quests, sales, ...), by id, as the server
	/// sends it in JSON. Each part that comes is merged into the one kept: its entries replace the kept ones (the same
	/// objects take the new values) and an entry sent as null is removed.
	/// </summary>
	public class GameDynamicModel<TPlayer, TCharacter, TItem, TBuilding, TInventory, TProgress, TQuest, TQuestGroup, TStatistics, TInBox, TSale, TIncrementalSale, TFriends, TSuggestedFriends> : IGameDynamicModel
		where TCharacter : CharacterDynamicModel
		where TItem : ItemDynamicModel
		where TBuilding : BuildingDynamicModel
		where TInventory : InventoryDynamicModel
		where TProgress : ProgressDynamicModel
		where TQuest : QuestDynamicModel
		where TQuestGroup : QuestGroupDynamicModel
		where TStatistics : StatisticsDynamicModel
		where TSale : SaleDynamicModel
		where TInBox : class, new()
		where TFriends : class, new()
		where TSuggestedFriends : class, new()
	{
		[Inject]
		protected IJsonSystem _jsonSystem;

		[JsonProperty]
		protected string main_character;

		protected Dictionary<string, TPlayer> _players = new Dictionary<string, TPlayer>();
		protected Dictionary<string, TCharacter> _characters = new Dictionary<string, TCharacter>();
		protected Dictionary<string, TItem> _items = new Dictionary<string, TItem>();
		protected Dictionary<string, TBuilding> _buildings = new Dictionary<string, TBuilding>();
		protected Dictionary<string, TInventory> _inventories = new Dictionary<string, TInventory>();
		protected Dictionary<string, TProgress> _progress = new Dictionary<string, TProgress>();
		protected Dictionary<string, TQuest> _quests = new Dictionary<string, TQuest>();
		protected Dictionary<string, TQuestGroup> _questGroups = new Dictionary<string, TQuestGroup>();
		protected Dictionary<string, TStatistics> _statistics = new Dictionary<string, TStatistics>();
		protected Dictionary<string, TSale> _sales = new Dictionary<string, TSale>();
		protected Dictionary<string, TIncrementalSale> _incrementalSales = new Dictionary<string, TIncrementalSale>();

		[JsonProperty]
		public TInBox inbox = new TInBox();

		[JsonProperty]
		public TFriends friends = new TFriends();

		[JsonProperty]
		public TSuggestedFriends suggested_friends = new TSuggestedFriends();

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TPlayer> players
		{
			get { return _players; }
			set { _jsonSystem.PopulateDictionary(_players, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TCharacter> characters
		{
			get { return _characters; }
			set { _jsonSystem.PopulateDictionary(_characters, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TItem> items
		{
			get { return _items; }
			set { _jsonSystem.PopulateDictionary(_items, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TBuilding> buildings
		{
			get { return _buildings; }
			set { _jsonSystem.PopulateDictionary(_buildings, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TInventory> inventories
		{
			get { return _inventories; }
			set { _jsonSystem.PopulateDictionary(_inventories, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TProgress> progress
		{
			get { return _progress; }
			set { _jsonSystem.PopulateDictionary(_progress, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TQuest> quests
		{
			get { return _quests; }
			set { _jsonSystem.PopulateDictionary(_quests, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TQuestGroup> questGroups
		{
			get { return _questGroups; }
			set { _jsonSystem.PopulateDictionary(_questGroups, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TStatistics> statistics
		{
			get { return _statistics; }
			set { _jsonSystem.PopulateDictionary(_statistics, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TSale> sales
		{
			get { return _sales; }
			set { _jsonSystem.PopulateDictionary(_sales, value); }
		}

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, TIncrementalSale> incremental_sales
		{
			get { return _incrementalSales; }
			set { _jsonSystem.PopulateDictionary(_incrementalSales, value); }
		}

		[JsonIgnore]
		public IEnumerable<string> Characters
		{
			get { return _characters.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Items
		{
			get { return _items.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Buildings
		{
			get { return _buildings.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Inventories
		{
			get { return _inventories.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Sales
		{
			get { return _sales.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Statistics
		{
			get { return _statistics.Keys; }
		}

		public void Populate(string json)
		{
			_jsonSystem.PopulateObject(json, this);
		}

		public TCharacter GetMainCharacter()
		{
			return GetCharacter(main_character);
		}

		public TCharacter GetCharacter(string id)
		{
			return Get(_characters, id);
		}

		public int GetCharacterCount()
		{
			return _characters.Count;
		}

		public TItem GetItem(string id)
		{
			return Get(_items, id);
		}

		public void SetItem(string id, ItemDynamicModel item)
		{
			_items[id] = (TItem)item;
		}

		public TBuilding GetBuilding(string id)
		{
			return Get(_buildings, id);
		}

		public TBuilding[] GetBuildingsArray()
		{
			return new List<TBuilding>(_buildings.Values).ToArray();
		}

		public void SetBuilding(string id, BuildingDynamicModel building)
		{
			_buildings[id] = (TBuilding)building;
		}

		public TInventory GetInventory(string id)
		{
			return Get(_inventories, id);
		}

		public TProgress GetProgressByTemplateId(string templateId)
		{
			return Get(_progress, templateId);
		}

		public TSale GetSale(string id)
		{
			return Get(_sales, id);
		}

		public void RemoveSale(string id)
		{
			_sales.Remove(id);
		}

		public TStatistics GetStatistic(string id)
		{
			return Get(_statistics, id);
		}

		private static T Get<T>(Dictionary<string, T> models, string id) where T : class
		{
			T model;
			if (id != null && models.TryGetValue(id, out model))
				return model;
			return null;
		}

		CharacterDynamicModel IGameDynamicModel.GetMainCharacter()
		{
			return GetMainCharacter();
		}

		CharacterDynamicModel IGameDynamicModel.GetCharacter(string id)
		{
			return GetCharacter(id);
		}

		BuildingDynamicModel IGameDynamicModel.GetBuilding(string id)
		{
			return GetBuilding(id);
		}

		BuildingDynamicModel[] IGameDynamicModel.GetBuildingsArray()
		{
			return GetBuildingsArray();
		}

		ProgressDynamicModel IGameDynamicModel.GetProgressByTemplateId(string templateId)
		{
			return GetProgressByTemplateId(templateId);
		}

		SaleDynamicModel IGameDynamicModel.GetSale(string id)
		{
			return GetSale(id);
		}

		StatisticsDynamicModel IGameDynamicModel.GetStatistic(string id)
		{
			return GetStatistic(id);
		}
	}
}
