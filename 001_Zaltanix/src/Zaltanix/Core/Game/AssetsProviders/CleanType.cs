namespace Zaltanix.Core.Game.AssetsProviders
{
	// When a loaded asset is let go: MENU and HARD assets when a scene is unloaded; the others stay loaded for the
	// whole run, until UnloadResource.
	public enum CleanType
	{
		NONE,
		MENU,
		HARD,
		Core,
		DONT_CLEAN,
		CleanNone
	}
}
