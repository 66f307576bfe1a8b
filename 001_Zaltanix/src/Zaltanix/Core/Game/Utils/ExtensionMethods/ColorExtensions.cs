using UnityEngine;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
	public static class ColorExtensions
	{
		// The colour as RRGGBBAA hex digits, as rich text's <color=#...> takes it.
		public static string ColorToHex(this Color32 color)
		{
			return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
		}
	}
}
