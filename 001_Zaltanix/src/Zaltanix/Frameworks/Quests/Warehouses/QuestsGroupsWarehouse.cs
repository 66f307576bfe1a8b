using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Quests;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
	public class QuestsGroupsWarehouse : DataWarehouse<QuestGroup>
	{
	}
}
