using HedgehogTeam.EasyTouch;

namespace Zaltanix.Rings.UI
{
	public partial class BuildingConstructorManager
	{
		// A tap on the island selects the building placeholder tapped, if any.
		private void OnTouchEnter(Gesture gesture)
		{
			if (gesture.pickedObject == null)
				return;
			OnPlaceholderSelected(gesture.pickedObject.GetComponentInParent<BuildingPlaceholder>());
		}
	}
}
