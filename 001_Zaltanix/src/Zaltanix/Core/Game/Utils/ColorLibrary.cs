using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
	// The colour palette asset that DIColorLibraryInstaller binds.
	public class ColorLibrary : ScriptableObject, IColorLibrary
	{
	}
}
