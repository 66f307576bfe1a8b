using HedgehogTeam.EasyTouch;

namespace Zaltanix.Rings.UI
{
	public partial class BossIslandController
	{
		// A tap on the boss (its view or button) tells who listens which boss it was.
		private void OnClickBoss(Gesture gesture)
		{
			if (gesture.pickedObject == null || clickCallback == null || !view.activeInHierarchy)
				return;
			if (gesture.pickedObject.transform.IsChildOf(transform))
				clickCallback(id);
		}
	}
}
