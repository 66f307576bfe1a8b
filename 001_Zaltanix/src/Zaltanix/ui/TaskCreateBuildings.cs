/*
 * Task that sets up the building buttons and the constructor manager on its first run, and on
 * later runs only destroys the summon menu's invoked character.
 */
using zaltanix.taskmanager;
using Zaltanix.Rings.UI;
using Zenject;

namespace zaltanix.ui
{
    public class TaskCreateBuildings : Task
    {
		[Inject]
		private BuildingConstructorManager buildingManager;
		[Inject]
		private BuildingsButtonsWarehouse buildingsButtonsWarehouse;
		private bool started = false;

        protected override void DoStart()
        {
			// started belongs to this task object, so the setup branch runs once per instance.
			if (!started)
			{
				started = true;
				buildingsButtonsWarehouse.Initialize();
				buildingManager.Setup();
				this.Complete();
			}
			else
			{
				MenuProvider.GetMenu<SummonMenuUI>(TYPE_MENU.SummonMenuUI).DestroyInvokedCharacter();
				this.Complete();
			}
        }
    }
}
