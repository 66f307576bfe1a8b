using HedgehogTeam.EasyTouch;

public partial class DragHandler
{
	// Swiping turns the camera around the tower; the last swipe is kept for the inertia after it.
	void HandleOn_Swipe(Gesture gesture)
	{
		if (currentState != CAMERA_STATE.NORMAL)
			return;
		lastSwipeGesture = gesture.deltaPosition;
		NewSliderValue(lastSlideValue + lastSwipeGesture.x * Xspeed + lastSwipeGesture.y * Yspeed);
	}
}
