using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
	// A character placed in the team being chosen: which one, on which placeholder, and its 3D view.
	public class CharacterViewInfo
	{
		public string id;
		public string dynamicId;
		public int placeholderIndex;
		public RingsBattleCharacterView view;
	}
}
