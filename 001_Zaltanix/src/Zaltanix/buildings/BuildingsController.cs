using System.Collections.Generic;
using UnityEngine;
using zaltanix.buildings.records;

namespace zaltanix.buildings
{
	/// <summary>
	/// The buildings logic (the same the server runs): making, upgrading, finishing, cancelling and boosting buildings,
	/// and the resources they produce, at the time it is told. Each operation checks and pays its costs in the
	/// resources it keeps, and leaves what it did in lastOperation. Building takes the time of the level's build
	/// duration; done instantly, that time is paid in the premium resource. A building produces its resource by hour
	/// into its store (up to its storage), and collecting moves the store into the resources.
	/// </summary>
	public class BuildingsController
	{
		public StringMap<BuildingStaticModel> buildings_templates = new StringMap<BuildingStaticModel>();

		public StringMap<BuildingDynamicModel> buildings_data = new StringMap<BuildingDynamicModel>();

		public ResourcesController resources = new ResourcesController();

		public BuildingOperationRecord lastOperation;

		public int time;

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

		public void UpdateTime(int time)
		{
			this.time = time;
		}

		public BuildingDynamicModel GetData(string id)
		{
			return buildings_data.get(id);
		}

		#region building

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

		public bool FinishBuild(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBuilding == 0)
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			if (CalculateBuildRemainingTime(id, building.level) > 0)
				return Fail(zaltanix.ErrorCodes.BuildingsNotFinished);
			Finish(building, new List<string>(), new List<int>());
			return true;
		}

		public bool FinishBuildInstantly(string id, bool spendResources)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBuilding == 0)
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			List<string> costResources = new List<string>();
			List<int> costAmounts = new List<int>();
			AddTimeCost(CalculateBuildRemainingTime(id, building.level), costResources, costAmounts);
			if (!Pay(costResources, costAmounts, spendResources))
				return false;
			Finish(building, costResources, costAmounts);
			return true;
		}

		public bool CancelBuild(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBuilding == 0)
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			List<string> refundResources = new List<string>();
			List<int> refundAmounts = new List<int>();
			AddLevelCosts(buildings_templates.get(building.templateId), building.level, refundResources, refundAmounts);
			for (int i = 0; i < refundResources.Count; i++)
				resources.Add(refundResources[i], refundAmounts[i]);
			building.bIsBuilding = 0;
			building.level--;
			if (building.level < 0)
				buildings_data.remove(id);
			Record(zaltanix.ErrorCodes.None, refundResources, refundAmounts, 0);
			return true;
		}

		public bool CheckBuildCompletion(string id)
		{
			BuildingDynamicModel building = GetData(id);
			return building != null && building.bIsBuilding != 0 && CalculateBuildRemainingTime(id, building.level) == 0;
		}

		public int CalculateBuildRemainingTime(string id, int level)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBuilding == 0)
				return 0;
			int duration = ValueAt(buildings_templates.get(building.templateId).build_duration, level);
			return Mathf.Max(0, building.buildStartTime + duration - time);
		}

		private bool DoCreate(string id, string templateId, bool spendResources, bool instantly)
		{
			BuildingStaticModel template = buildings_templates.get(templateId);
			if (template == null || buildings_data.exists(id))
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			BuildingDynamicModel building = new BuildingDynamicModel();
			building.id = id;
			building.templateId = templateId;
			building.level = 0;
			building.lastProductionTime = time;
			if (!StartLevel(building, template, spendResources, instantly))
				return false;
			buildings_data.set(id, building);
			return true;
		}

		private bool DoBuild(string id, int level, bool spendResources, bool instantly)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBuilding != 0 || level != building.level + 1)
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			if (level > MaxLevel(template))
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			ProduceResources(id);
			building.level = level;
			if (StartLevel(building, template, spendResources, instantly))
				return true;
			building.level = level - 1;
			return false;
		}

		// Pays the level's costs (and its build time, done instantly) and starts building it, or finishes it at once
		// when it takes no time.
		private bool StartLevel(BuildingDynamicModel building, BuildingStaticModel template, bool spendResources, bool instantly)
		{
			int duration = ValueAt(template.build_duration, building.level);
			List<string> costResources = new List<string>();
			List<int> costAmounts = new List<int>();
			AddLevelCosts(template, building.level, costResources, costAmounts);
			if (instantly)
				AddTimeCost(duration, costResources, costAmounts);
			if (!Pay(costResources, costAmounts, spendResources))
				return false;
			building.buildStartTime = time;
			if (instantly || duration <= 0)
			{
				Finish(building, costResources, costAmounts);
				return true;
			}
			building.bIsBuilding = 1;
			Record(zaltanix.ErrorCodes.None, costResources, costAmounts, 0);
			return true;
		}

		private void Finish(BuildingDynamicModel building, List<string> costResources, List<int> costAmounts)
		{
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			building.bIsBuilding = 0;
			building.lastProductionTime = time;
			Record(zaltanix.ErrorCodes.None, costResources, costAmounts, ValueAt(template.xp, building.level));
		}

		private void AddLevelCosts(BuildingStaticModel template, int level, List<string> costResources, List<int> costAmounts)
		{
			AddCost(At(template.build_resource_1, level), ValueAt(template.build_cost_1, level), costResources, costAmounts);
			AddCost(At(template.build_resource_2, level), ValueAt(template.build_cost_2, level), costResources, costAmounts);
		}

		private void AddTimeCost(int seconds, List<string> costResources, List<int> costAmounts)
		{
			AddCost(resources.premium_resource, resources.CalculateConversionToPremium(ResourcesController.TIME, seconds), costResources, costAmounts);
		}

		private static void AddCost(string resource, int amount, List<string> costResources, List<int> costAmounts)
		{
			if (string.IsNullOrEmpty(resource) || amount <= 0)
				return;
			int index = costResources.IndexOf(resource);
			if (index >= 0)
			{
				costAmounts[index] += amount;
				return;
			}
			costResources.Add(resource);
			costAmounts.Add(amount);
		}

		// Without spending, the operation is recorded as costing nothing.
		private bool Pay(List<string> costResources, List<int> costAmounts, bool spendResources)
		{
			if (!spendResources)
			{
				for (int i = 0; i < costAmounts.Count; i++)
					costAmounts[i] = 0;
				return true;
			}
			for (int i = 0; i < costResources.Count; i++)
			{
				if (resources.Get(costResources[i]) < costAmounts[i])
					return Fail(zaltanix.ErrorCodes.BuildingsNotEnoughResources);
			}
			for (int i = 0; i < costResources.Count; i++)
				resources.Add(costResources[i], -costAmounts[i]);
			return true;
		}

		#endregion

		#region production

		public bool BoostProduction(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBuilding != 0 || building.bIsBoosted != 0)
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			if (template.boost_duration <= 0)
				return Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
			List<string> costResources = new List<string>();
			List<int> costAmounts = new List<int>();
			AddCost(template.boost_resource, template.boost_cost, costResources, costAmounts);
			if (!Pay(costResources, costAmounts, true))
				return false;
			ProduceResources(id);
			building.bIsBoosted = 1;
			building.boostEndTime = time + template.boost_duration;
			Record(zaltanix.ErrorCodes.None, costResources, costAmounts, 0);
			return true;
		}

		public bool UpdateBoostState(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBoosted == 0 || time < building.boostEndTime)
				return false;
			int now = time;
			time = building.boostEndTime;
			ProduceResources(id);
			time = now;
			building.bIsBoosted = 0;
			return true;
		}

		public int CalculateRemainingBoostTime(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null || building.bIsBoosted == 0)
				return 0;
			return Mathf.Max(0, building.boostEndTime - time);
		}

		public void ProduceResources(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building != null)
				Produce(building, ValueAt(buildings_templates.get(building.templateId).resource_storage, building.level));
		}

		// Produces into the store as much as the room left in the player's capacity for the resource allows too.
		public void ProduceCombinedResources(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null)
				return;
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			string resource = At(template.resource_produced, building.level);
			int room = Mathf.Max(0, CalculateMaxCapacity(resource) - resources.Get(resource));
			Produce(building, Mathf.Min(ValueAt(template.resource_storage, building.level), room));
		}

		public int CollectResources(string id)
		{
			BuildingDynamicModel building = GetData(id);
			if (building == null)
			{
				Fail(zaltanix.ErrorCodes.BuildingsInvalidOperation);
				return 0;
			}
			string resource = At(buildings_templates.get(building.templateId).resource_produced, building.level);
			int collected = building.stored;
			building.stored = 0;
			if (!string.IsNullOrEmpty(resource))
				resources.Add(resource, collected);
			Record(zaltanix.ErrorCodes.None, new List<string> { resource }, new List<int> { collected }, 0);
			return collected;
		}

		public int CalculateMaxCapacity(string resource)
		{
			int capacity = 0;
			foreach (BuildingDynamicModel building in buildings_data.Values)
			{
				BuildingStaticModel template = buildings_templates.get(building.templateId);
				if (template != null && At(template.resource_produced, building.level) == resource)
					capacity += ValueAt(template.resource_storage, building.level);
			}
			return capacity;
		}

		// Whole units made since the last production go to the store, up to the limit; the time of a part unit is
		// kept for the next one. Nothing is made while the building is being built.
		private void Produce(BuildingDynamicModel building, int limit)
		{
			BuildingStaticModel template = buildings_templates.get(building.templateId);
			int perHour = ValueAt(template.resource_production, building.level);
			if (building.bIsBoosted != 0)
				perHour *= Mathf.Max(1, template.boost_factor);
			if (building.bIsBuilding != 0 || perHour <= 0)
			{
				building.lastProductionTime = Mathf.Max(building.lastProductionTime, time);
				return;
			}
			if (time <= building.lastProductionTime)
				return;
			long elapsed = time - building.lastProductionTime;
			int units = (int)(elapsed * perHour / 3600);
			if (building.stored + units >= limit)
			{
				building.stored = Mathf.Max(building.stored, limit);
				building.lastProductionTime = time;
				return;
			}
			building.stored += units;
			building.lastProductionTime += (int)((long)units * 3600 / perHour);
		}

		#endregion

		private static int MaxLevel(BuildingStaticModel template)
		{
			return template.max_level > 0 ? template.max_level : template.build_cost_1.Length - 1;
		}

		private static int ValueAt(int[] values, int level)
		{
			return values != null && level >= 0 && level < values.Length ? values[level] : 0;
		}

		private static string At(string[] values, int level)
		{
			return values != null && level >= 0 && level < values.Length ? values[level] : null;
		}

		private bool Fail(int errorCode)
		{
			Record(errorCode, new List<string>(), new List<int>(), 0);
			return false;
		}

		private void Record(int errorCode, List<string> operationResources, List<int> operationAmounts, int xp)
		{
			lastOperation = new BuildingOperationRecord(errorCode, operationResources.ToArray(), operationAmounts.ToArray(), xp);
		}
	}
}
