namespace Zaltanix.Rings.Camera
{
	public partial class CameraPathController
	{
		// A sideways swipe moves the camera's target along its path; Update follows it.
		private void HandleOn_Swipe(HedgehogTeam.EasyTouch.Gesture gesture)
		{
			if (_isZooming || !enableInteraction || movementStatus != MovementStatus.SWIPE)
				return;
			_targetTime -= gesture.deltaPosition.x * MOVEMENT_INPUT_FACTOR;
		}
	}
}
