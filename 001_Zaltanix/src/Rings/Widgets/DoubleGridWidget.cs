using UnityEngine;
using UnityEngine.UI;

namespace Rings.Widgets
{
	// A scrollable grid of two rows: the objects added go to the upper and the lower row in turn.
	public class DoubleGridWidget : MonoBehaviour
	{
		public RectTransform upperRow;
		public RectTransform lowerRow;
		public ScrollRect scroll;

		private int count;

		public void Initialize()
		{
			scroll.horizontalNormalizedPosition = 0;
		}

		public void AddGameObject(GameObject _child)
		{
			_child.transform.SetParent(count % 2 == 0 ? upperRow : lowerRow, false);
			count++;
		}

		public void Clear()
		{
			foreach (RectTransform row in new[] { upperRow, lowerRow })
			{
				for (int i = row.childCount - 1; i >= 0; i--)
					Destroy(row.GetChild(i).gameObject);
			}
			count = 0;
		}
	}
}
