using System;
using System.Collections.Generic;
using zaltanix.buildings.records;

namespace zaltanix.buildings
{
	// The rules of the island's buildings, worked on the player's building models: creating, upgrading (in time or at
	// once for premium), cancelling and finishing builds, boosting, and the production that mines store and give.
	// Each operation leaves what it did in lastOperation; the times are the server's, in seconds.
	public class BuildingsController
	{
		public StringMap<BuildingStaticModel> buildings_templates = new StringMap<BuildingStaticModel>();
		public StringMap<BuildingDynamicModel> buildings_data = new StringMap<BuildingDynamicModel>();
		public ResourcesController resources = new ResourcesController();

		public int time { get; private set; }
		public BuildingOperationRecord lastOperation { get; private set; }

		// The main building is made with the island; its id is its template's.
		public string main_building_id
		{
			get
			{
				foreach (BuildingStaticModel template in buildings_templates.Values)
				{
					if (template.main)
						return template.id;
				}
				return null;
			}
		}

		public void Clear()
		{
			buildings_templates.clear();
			buildings_data.clear();
			lastOperation = null;
		}

		public void SetData(haxe.root.Array buildings)
		{
			buildings_data.clear();
			for (int i = 0; i < buildings.length; i++)
			{
				BuildingDynamicModel building = (BuildingDynamicModel)buildings[i];
				buildings_data.set(building.id, building);
			}
		}

		public BuildingDynamicModel GetData(string id)
		{
			return buildings_data.get(id);
		}

		public void UpdateTime(int time)
		{
			this.time = time;
		}

		public bool Create(string id, string templateId, bool spendResources)
		{
			return DoCreate(id, templateId, spendResources, false);
		}

		public bool CreateInstantly(string id, string templateId, bool spendResources)
		{
			return DoCreate(id, templateId, spendResources, true);
		}

		public bool Build(string id, int level, bool spendResources)
		{
			return DoBuild(id, level, spendResources, false);
		}

		public bool BuildInstantly(string id, int level, bool spendResources)
		{
			return DoBuild(id, level, spendResources, true);
		}

		// Gives back what the build under way cost; a building being made goes away, an upgrade goes back a level.
		public bool CancelBuild(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building == null || building.bIsBuilding == 0)
				return Fail(ErrorCodes.BuildingsInvalidOperation);
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			Cost cost = LevelCost(template, building.level);
			foreach (KeyValuePair<string, int> pair in cost.amounts)
				resources.Add(pair.Key, pair.Value);
			if (building.level == 0)
				buildings_data.remove(id);
			else
			{
				building.level--;
				building.bIsBuilding = 0;
				building.lastProductionTime = time;
			}
			return Succeed(cost, 0);
		}

		// True when the building is not (or no longer) under construction.
		public bool CheckBuildCompletion(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building == null)
				return false;
			if (building.bIsBuilding != 0 && RemainingBuildTime(building) <= 0)
				Complete(building);
			return building.bIsBuilding == 0;
		}

		public bool FinishBuild(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building == null || building.bIsBuilding == 0)
				return Fail(ErrorCodes.BuildingsInvalidOperation);
			if (RemainingBuildTime(building) > 0)
				return Fail(ErrorCodes.BuildingsNotFinished);
			return Succeed(new Cost(), Complete(building));
		}

		public bool FinishBuildInstantly(string id, bool spendResources)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building == null || building.bIsBuilding == 0)
				return Fail(ErrorCodes.BuildingsInvalidOperation);
			Cost cost = new Cost();
			cost.AddPremiumForTime(resources, RemainingBuildTime(building));
			if (spendResources && !Pay(cost))
				return Fail(ErrorCodes.BuildingsNotEnoughResources);
			return Succeed(cost, Complete(building));
		}

		public int CalculateBuildRemainingTime(string id, int level)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building != null && building.bIsBuilding != 0)
				return RemainingBuildTime(building);
			BuildingStaticModel template = building != null ? buildings_templates.get(building.templateId) : null;
			return template != null && level < template.build_duration.Length ? template.build_duration[level] : 0;
		}

		// Boosting multiplies the production for a while; what was produced before is kept at the old rate.
		public bool BoostProduction(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			BuildingStaticModel template = building != null ? buildings_templates.get(building.templateId) : null;
			if (template == null || building.bIsBuilding != 0 || building.bIsBoosted != 0 || string.IsNullOrEmpty(template.boost_resource))
				return Fail(ErrorCodes.BuildingsInvalidOperation);
			Cost cost = new Cost();
			cost.Add(template.boost_resource, template.boost_cost);
			if (!Pay(cost))
				return Fail(ErrorCodes.BuildingsNotEnoughResources);
			Produce(building, template, false);
			building.bIsBoosted = 1;
			building.boostEndTime = time + template.boost_duration;
			return Succeed(cost, 0);
		}

		// True while the boost lasts.
		public bool UpdateBoostState(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building == null || building.bIsBoosted == 0)
				return false;
			if (time < building.boostEndTime)
				return true;
			Produce(building, buildings_templates.get(building.templateId), false);
			building.bIsBoosted = 0;
			return false;
		}

		public int CalculateRemainingBoostTime(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building == null || building.bIsBoosted == 0)
				return 0;
			return Math.Max(0, building.boostEndTime - time);
		}

		// The building stores what it produced since its last production, up to its storage.
		public void ProduceResources(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building != null)
				Produce(building, buildings_templates.get(building.templateId), false);
		}

		// As ProduceResources, but the building also stops when the player's warehouse could not take more.
		public void ProduceCombinedResources(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			if (building != null)
				Produce(building, buildings_templates.get(building.templateId), true);
		}

		// Gives the player what the building stored; returns that amount.
		public int CollectResources(string id)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			BuildingStaticModel template = building != null ? buildings_templates.get(building.templateId) : null;
			if (template == null || building.level >= template.resource_produced.Length)
			{
				Fail(ErrorCodes.BuildingsInvalidOperation);
				return 0;
			}
			int amount = building.stored;
			string resource = template.resource_produced[building.level];
			building.stored = 0;
			resources.Add(resource, amount);
			Cost given = new Cost();
			given.Add(resource, amount);
			Succeed(given, 0);
			return amount;
		}

		// What all the finished buildings that produce the resource can store.
		public int CalculateMaxCapacity(string resource)
		{
			int capacity = 0;
			foreach (BuildingDynamicModel building in AllBuildings())
			{
				BuildingStaticModel template = buildings_templates.get(building.templateId);
				if (template != null && building.bIsBuilding == 0 && building.level < template.resource_produced.Length
					&& template.resource_produced[building.level] == resource)
				{
					capacity += template.resource_storage[building.level];
				}
			}
			return capacity;
		}

		private bool DoCreate(string id, string templateId, bool spendResources, bool instantly)
		{
			BuildingStaticModel template = buildings_templates.get(templateId);
			if (template == null || string.IsNullOrEmpty(id) || buildings_data.exists(id) || template.build_cost_1.Length == 0)
				return Fail(ErrorCodes.BuildingsInvalidOperation);
			Cost cost = LevelCost(template, 0);
			if (instantly)
				cost.AddPremiumForTime(resources, Duration(template, 0));
			if (spendResources && !Pay(cost))
				return Fail(ErrorCodes.BuildingsNotEnoughResources);

			BuildingDynamicModel building = new BuildingDynamicModel();
			building.id = id;
			building.templateId = templateId;
			building.level = 0;
			building.buildStartTime = time;
			building.lastProductionTime = time;
			building.bIsBuilding = 1;
			buildings_data.set(id, building);
			int xp = instantly || Duration(template, 0) == 0 ? Complete(building) : 0;
			return Succeed(cost, xp);
		}

		private bool DoBuild(string id, int level, bool spendResources, bool instantly)
		{
			BuildingDynamicModel building = buildings_data.get(id);
			BuildingStaticModel template = building != null ? buildings_templates.get(building.templateId) : null;
			if (template == null || building.bIsBuilding != 0 || level != building.level + 1 || level >= template.build_cost_1.Length)
				return Fail(ErrorCodes.BuildingsInvalidOperation);
			Cost cost = LevelCost(template, level);
			if (instantly)
				cost.AddPremiumForTime(resources, Duration(template, level));
			if (spendResources && !Pay(cost))
				return Fail(ErrorCodes.BuildingsNotEnoughResources);

			Produce(building, template, false);
			building.level = level;
			building.buildStartTime = time;
			building.bIsBuilding = 1;
			int xp = instantly || Duration(template, level) == 0 ? Complete(building) : 0;
			return Succeed(cost, xp);
		}

		// Ends the construction: the building produces from now; returns the experience the level gives.
		private int Complete(BuildingDynamicModel building)
		{
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			building.bIsBuilding = 0;
			building.lastProductionTime = time;
			return building.level < template.xp.Length ? template.xp[building.level] : 0;
		}

		private void Produce(BuildingDynamicModel building, BuildingStaticModel template, bool combined)
		{
			if (template == null || building.bIsBuilding != 0 || building.level >= template.resource_production.Length)
				return;
			int perHour = template.resource_production[building.level];
			int limit = building.level < template.resource_storage.Length ? template.resource_storage[building.level] : 0;
			if (combined)
			{
				string resource = template.resource_produced[building.level];
				limit = Math.Min(limit, Math.Max(0, CalculateMaxCapacity(resource) - resources.Get(resource)));
			}
			if (perHour <= 0 || time <= building.lastProductionTime)
				return;

			int boostedUntil = building.bIsBoosted != 0 ? Math.Min(time, building.boostEndTime) : building.lastProductionTime;
			long boostedSeconds = Math.Max(0, boostedUntil - building.lastProductionTime);
			long seconds = time - building.lastProductionTime;
			long units = (seconds + boostedSeconds * (template.boost_factor - 1)) * perHour;
			int produced = (int)(units / 3600);
			if (building.stored + produced >= limit)
			{
				building.stored = Math.Max(building.stored, limit);
				building.lastProductionTime = time;
				return;
			}
			building.stored += produced;
			// The part of a unit not made yet is kept by not moving the production time over it.
			int leftover = (int)((units % 3600) / perHour);
			building.lastProductionTime = time - Math.Min(leftover, (int)seconds);
		}

		private int RemainingBuildTime(BuildingDynamicModel building)
		{
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			return Math.Max(0, building.buildStartTime + Duration(template, building.level) - time);
		}

		private static int Duration(BuildingStaticModel template, int level)
		{
			return level < template.build_duration.Length ? template.build_duration[level] : 0;
		}

		private static Cost LevelCost(BuildingStaticModel template, int level)
		{
			Cost cost = new Cost();
			if (level < template.build_cost_1.Length)
				cost.Add(template.build_resource_1[level], template.build_cost_1[level]);
			if (level < template.build_cost_2.Length)
				cost.Add(template.build_resource_2[level], template.build_cost_2[level]);
			return cost;
		}

		private bool Pay(Cost cost)
		{
			foreach (KeyValuePair<string, int> pair in cost.amounts)
			{
				if (resources.Get(pair.Key) < pair.Value)
					return false;
			}
			foreach (KeyValuePair<string, int> pair in cost.amounts)
				resources.Add(pair.Key, -pair.Value);
			return true;
		}

		private IEnumerable<BuildingDynamicModel> AllBuildings()
		{
			return buildings_data.Values;
		}

		private bool Succeed(Cost cost, int xp)
		{
			List<string> names = new List<string>(cost.amounts.Keys);
			List<int> amounts = new List<int>(cost.amounts.Values);
			lastOperation = new BuildingOperationRecord(ErrorCodes.None, names.ToArray(), amounts.ToArray(), xp);
			return true;
		}

		private bool Fail(int errorCode)
		{
			lastOperation = new BuildingOperationRecord(errorCode, new string[0], new int[0], 0);
			return false;
		}

		// Resources an operation moves, by name.
		private class Cost
		{
			public readonly Dictionary<string, int> amounts = new Dictionary<string, int>();

			public void Add(string resource, int amount)
			{
				if (string.IsNullOrEmpty(resource) || amount == 0)
					return;
				int current;
				amounts.TryGetValue(resource, out current);
				amounts[resource] = current + amount;
			}

			public void AddPremiumForTime(ResourcesController resources, int seconds)
			{
				if (resources.premium_resource != null)
					Add(resources.premium_resource, resources.CalculateConversionToPremium(ResourcesController.TIME, seconds));
			}
		}
	}
}
