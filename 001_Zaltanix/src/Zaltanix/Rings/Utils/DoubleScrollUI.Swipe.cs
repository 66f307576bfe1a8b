using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
	public partial class DoubleScrollUI
	{
		// A swipe more up-down than sideways scrolls the outer list, and the inner ones stay still meanwhile.
		private void HandleOn_SwipeStart(Gesture gesture)
		{
			verticalDragEnabled = Mathf.Abs(gesture.deltaPosition.y) > Mathf.Abs(gesture.deltaPosition.x);
			if (!verticalDragEnabled)
				return;
			scroll.vertical = false;
			for (int i = 0; i < insideScrolls.Count; i++)
				insideScrolls[i].horizontal = false;
		}

		private void HandleOn_Swipe(Gesture gesture)
		{
			if (!verticalDragEnabled)
				return;
			float move = gesture.deltaPosition.y * speedMultiplier;
			scroll.content.anchoredPosition += new Vector2(0, move);
			if (Time.deltaTime > 0)
				lastVelocity = new Vector3(0, move / Time.deltaTime, 0);
		}
	}
}
