using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.UI
{
	/// <summary>
	/// Data para entrar a rings a colocar un anillo
	/// </summary>
	public class RingsMenuData : BaseMenuData
	{
		/// <summary>
		/// id del slot de anillos que se pretende asignar al personaje
		/// </summary>
		public int slotId;
		/// <summary>
		/// id del personaje al que se le quiere asignar un anillo
		/// </summary>
		public string characterId;
	}
}
