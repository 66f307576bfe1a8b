namespace Zaltanix.Core.Game.Utils
{
	// The game's colour palette.
	public interface IColorLibrary
	{
	}
}
