using HedgehogTeam.EasyTouch;
using Zaltanix.Rings.Tower;
using Zaltanix.Rings.UI;

public partial class CreateLevels
{
	// A tap on a level of the tower, while the tower menu is on screen, goes to fight that level.
	private void OnTouchEnter(Gesture gesture)
	{
		if (gesture.pickedObject == null)
			return;
		LevelMarkerController marker = gesture.pickedObject.GetComponentInParent<LevelMarkerController>();
		TowerMenu menu = MenuProvider.GetMenu<TowerMenu>(TYPE_MENU.TowerMenu);
		if (marker != null && menu != null && MenuProvider.currentMenu == menu)
			menu.OnGoFight(marker.GetLevel() - 1);
	}
}
