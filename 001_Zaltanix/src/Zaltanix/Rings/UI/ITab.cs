using UnityEngine;

namespace Zaltanix.Rings.UI
{
	// One tab of a TabGroup: its place in the group, the colour the tab bar takes and how long the change lasts.
	public interface ITab
	{
		int Index { get; }
		Color Color { get; }
		float TransitionTime { get; }
		void SetSelected();
	}
}
