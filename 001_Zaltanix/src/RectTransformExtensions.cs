using UnityEngine;

public static class RectTransformExtensions
{
	// The RectTransform a UI component sits on.
	public static RectTransform rectTransform(this Component component)
	{
		return component.transform as RectTransform;
	}
}
