/*
 * A startup task step that tells the building manager's boss island manager to initialize bosses,
 * then marks the task complete straight away.
 */
using zaltanix.taskmanager;
using Zaltanix.Rings.UI;
using Zenject;

namespace Zaltanix.Rings.Base.Bosses
{
	public class TaskInitBosses : Task
	{
		[Inject] private BuildingConstructorManager buildingManager;

		protected override void DoStart()
		{
			buildingManager.bossIslandManager.InitializeBosses();
			Complete();
		}
	}
}
