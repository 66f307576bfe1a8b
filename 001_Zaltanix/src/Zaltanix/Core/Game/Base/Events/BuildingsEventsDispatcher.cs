using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Core.Game.Base.Events
{
	/// <summary>
	/// Ends the buildings' timed works when their time comes: a building whose construction (or level up) has run its
	/// time is finished through the building system (which tells the server), and a boost whose time is over is taken
	/// off. The next end due is worked out again after each answer of the server, which may have started or ended
	/// works; until then nothing is looked at.
	/// </summary>
	public class BuildingsEventsDispatcher : IInitializable, ITickable
	{
		private const int NONE_DUE = int.MaxValue;

		[Inject]
		private IMessageBusGlobalSubscriber messageBus;

		[Inject]
		private BuildingSystem buildingSystem;

		[Inject]
		private IGameStaticModel gameStaticModel;

		[Inject(Id = "localplayer")]
		private IGameDynamicModel gameDynamicModel;

		[Inject]
		private ServerTimeController serverTime;

		private int nextDue = NONE_DUE;
		private bool dueChanged = true;

		public void Initialize()
		{
			messageBus.Subscribe<OnCallBaseOk>(OnServerAnswer);
		}

		public void Tick()
		{
			int now = serverTime.GetServerTimestamp();
			if (dueChanged)
			{
				nextDue = FindNextDue();
				dueChanged = false;
			}
			if (now < nextDue)
			{
				return;
			}
			foreach (BuildingDynamicModel building in gameDynamicModel.GetBuildingsArray())
			{
				if (building.bIsBuilding != 0 && GetBuildEnd(building) <= now)
				{
					buildingSystem.UpdateTime();
					if (buildingSystem.CheckBuildCompletion(building.id))
					{
						buildingSystem.FinishBuild(building.id);
					}
				}
				if (building.bIsBoosted != 0 && building.boostEndTime <= now)
				{
					buildingSystem.UpdateBoostState(building.id);
				}
			}
			nextDue = FindNextDue();
			if (nextDue <= now)
			{
				// a work the building system could not end yet (its buildings are not loaded): tried again in a second
				nextDue = now + 1;
			}
		}

		private void OnServerAnswer(IMessageBusEvent answer)
		{
			dueChanged = true;
		}

		private int FindNextDue()
		{
			int due = NONE_DUE;
			foreach (BuildingDynamicModel building in gameDynamicModel.GetBuildingsArray())
			{
				if (building.bIsBuilding != 0 && GetBuildEnd(building) < due)
				{
					due = GetBuildEnd(building);
				}
				if (building.bIsBoosted != 0 && building.boostEndTime < due)
				{
					due = building.boostEndTime;
				}
			}
			return due;
		}

		private int GetBuildEnd(BuildingDynamicModel building)
		{
			BuildingStaticModel template = gameStaticModel.GetBuilding(building.templateId);
			if (template == null || building.level < 0 || building.level >= template.build_duration.Length)
			{
				return building.buildStartTime;
			}
			return building.buildStartTime + template.build_duration[building.level];
		}
	}
}
