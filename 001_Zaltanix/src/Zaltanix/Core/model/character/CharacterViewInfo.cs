using UnityEngine;

namespace zaltanix.core.model.character
{
	/// <summary>
	/// A character shown in a selection zone: its template and instance ids, the placeholder it stands on and its view.
	/// </summary>
	public class CharacterViewInfo
	{
		public string id;
		public string dynamicId;
		public int placeholderIndex;
		public MonoBehaviour view;
	}
}
