using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zaltanix.Events
{
	// The input module the tutorial steers. While clickableObject is null every touch goes through. Otherwise a touch
	// on the object of that name (or on anything, when it is "") goes through and calls onTouchHandled; a touch on one
	// of clickableWithoutCallbackObjects goes through without a callback; any other touch is swallowed and calls
	// onTouchUnhandled.
	public class FilteredInputModule : StandaloneInputModule
	{
		// seconds WaitAndTimeout waits
		public float timeout = 10f;

		[NonSerialized] public string clickableObject;
		[NonSerialized] public string[] clickableWithoutCallbackObjects;
		[NonSerialized] public Action onTouchHandled;
		[NonSerialized] public Action onTouchUnhandled;

		// Whether a touch on target reaches it.
		public bool FilterTouch(GameObject target)
		{
			if (clickableObject == null)
			{
				return true;
			}
			if (clickableObject.Length == 0 || IsOrIsInside(target, clickableObject))
			{
				if (onTouchHandled != null)
				{
					onTouchHandled();
				}
				return true;
			}
			if (clickableWithoutCallbackObjects != null && Array.Exists(clickableWithoutCallbackObjects, name => IsOrIsInside(target, name)))
			{
				return true;
			}
			if (onTouchUnhandled != null)
			{
				onTouchUnhandled();
			}
			return false;
		}

		// Calls onTimeout if the player has not done the step in time (the caller stops it when he has).
		public IEnumerator WaitAndTimeout(Action onTimeout)
		{
			yield return new WaitForSeconds(timeout);
			if (onTimeout != null)
			{
				onTimeout();
			}
		}

		private static bool IsOrIsInside(GameObject target, string name)
		{
			for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
			{
				if (t.name == name)
				{
					return true;
				}
			}
			return false;
		}
	}
}
