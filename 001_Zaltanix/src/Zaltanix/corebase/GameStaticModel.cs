using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase.user;
using zaltanix.json;
using zaltanix.resources;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zenject;

namespace zaltanix.corebase
{
	/// <summary>
	/// The game's static data (the same for every player), by id. It is filled from the JSON files of the static data
	/// folder when the model is injected; each file holds some of the model's members, and a game's model adds its own
	/// members beside these.
	/// </summary>
	public class GameStaticModel<TInApp, TInGame, TResource, TCharacter, TLeveling, TItem, TBuilding, TInventory, TConfiguration, TGachaSpin, TBundle, TArena, TQuest, TQuestGroup> : IGameStaticModel
		where TInApp : InAppStaticModel
		where TInGame : InGameStaticModel
		where TResource : ResourceStaticModel
		where TCharacter : CharacterStaticModel
		where TLeveling : LevelingStaticModel
		where TItem : ItemStaticModel
		where TBuilding : BuildingStaticModel
		where TInventory : InventoryStaticModel
		where TConfiguration : ConfigurationStaticModel
		where TGachaSpin : GachaSpinStaticModel
		where TBundle : BundleModel
		where TArena : ArenaStaticModel
		where TQuest : QuestStaticModel
		where TQuestGroup : QuestGroupStaticModel
	{
		public const string DATA_FOLDER = "Data/Static";

		[JsonProperty]
		private Dictionary<string, TInApp> inApps = new Dictionary<string, TInApp>();
		[JsonProperty]
		private Dictionary<string, TInGame> inGames = new Dictionary<string, TInGame>();
		[JsonProperty]
		private Dictionary<string, TResource> resources = new Dictionary<string, TResource>();
		[JsonProperty]
		public Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
		[JsonProperty]
		private Dictionary<string, LevelingStaticModel> leveling = new Dictionary<string, LevelingStaticModel>();
		[JsonProperty]
		private Dictionary<string, TItem> items = new Dictionary<string, TItem>();
		[JsonProperty]
		private Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
		[JsonProperty]
		private Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
		[JsonProperty]
		private TConfiguration configuration;
		[JsonProperty]
		private Dictionary<string, TGachaSpin> gachaSpins = new Dictionary<string, TGachaSpin>();
		[JsonProperty]
		private Dictionary<string, TBundle> bundles = new Dictionary<string, TBundle>();
		[JsonProperty]
		private Dictionary<string, TArena> arenas = new Dictionary<string, TArena>();
		[JsonProperty]
		public Dictionary<string, TQuest> quests = new Dictionary<string, TQuest>();
		[JsonProperty]
		private Dictionary<string, TQuestGroup> questGroups = new Dictionary<string, TQuestGroup>();

		[Inject(Id = "localplayer", Optional = true)]
		private UserModel localUser;

		[Inject]
		private void LoadStaticData(IJsonSystem jsonSystem)
		{
			TextAsset[] files = UnityEngine.Resources.LoadAll<TextAsset>(DATA_FOLDER);
			foreach (TextAsset file in files)
				jsonSystem.PopulateObject(file.text, this);
			Debug.Log("Static data loaded from " + files.Length + " files: " + characters.Count + " characters, " + items.Count + " items, " + buildings.Count + " buildings");
		}

		[JsonIgnore]
		public string LocalUserId
		{
			get { return localUser == null ? null : localUser.Id; }
		}

		[JsonIgnore]
		public IEnumerable<string> InApps
		{
			get { return inApps.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> InGames
		{
			get { return inGames.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Resources
		{
			get { return resources.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Characters
		{
			get { return characters.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Items
		{
			get { return items.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Buildings
		{
			get { return buildings.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> GachaSpins
		{
			get { return gachaSpins.Keys; }
		}

		[JsonIgnore]
		public IEnumerable<string> Bundles
		{
			get { return bundles.Keys; }
		}

		public TInApp GetInApp(string id)
		{
			return Get(inApps, id);
		}

		public TInGame GetInGame(string id)
		{
			return Get(inGames, id);
		}

		public TResource GetResource(string id)
		{
			return Get(resources, id);
		}

		public ResourceStaticModel[] GetResourcesArray()
		{
			return new List<ResourceStaticModel>(resources.Values).ToArray();
		}

		public TCharacter GetCharacter(string id)
		{
			return Get(characters, id);
		}

		public Dictionary<string, LevelingStaticModel> GetLeveling()
		{
			return leveling;
		}

		public TItem GetItem(string id)
		{
			return Get(items, id);
		}

		public TBuilding GetBuilding(string id)
		{
			return Get(buildings, id);
		}

		public TInventory GetInventory(string id)
		{
			return Get(inventories, id);
		}

		public TConfiguration GetConfiguration()
		{
			return configuration;
		}

		public TGachaSpin GetGachaSpin(string id)
		{
			return Get(gachaSpins, id);
		}

		public TBundle GetBundleModel(string id)
		{
			return Get(bundles, id);
		}

		public TArena GetArena(string id)
		{
			return Get(arenas, id);
		}

		public TQuest GetQuest(string id)
		{
			return Get(quests, id);
		}

		public TQuestGroup GetQuestGroup(string id)
		{
			return Get(questGroups, id);
		}

		private static T Get<T>(Dictionary<string, T> models, string id) where T : class
		{
			T model;
			if (id != null && models.TryGetValue(id, out model))
				return model;
			return null;
		}

		InAppStaticModel IGameStaticModel.GetInApp(string id)
		{
			return GetInApp(id);
		}

		ResourceStaticModel IGameStaticModel.GetResource(string id)
		{
			return GetResource(id);
		}

		CharacterStaticModel IGameStaticModel.GetCharacter(string id)
		{
			return GetCharacter(id);
		}

		ItemStaticModel IGameStaticModel.GetItem(string id)
		{
			return GetItem(id);
		}

		BuildingStaticModel IGameStaticModel.GetBuilding(string id)
		{
			return GetBuilding(id);
		}

		ConfigurationStaticModel IGameStaticModel.GetConfiguration()
		{
			return GetConfiguration();
		}

		GachaSpinStaticModel IGameStaticModel.GetGachaSpin(string id)
		{
			return GetGachaSpin(id);
		}

		BundleModel IGameStaticModel.GetBundleModel(string id)
		{
			return GetBundleModel(id);
		}

		QuestStaticModel IGameStaticModel.GetQuest(string id)
		{
			return GetQuest(id);
		}
	}
}
