namespace Zaltanix.Controllers.Tutorial
{
	// Decides whether the tutorial may start for this player.
	public interface ITutorialCondition
	{
		bool CanEnableTutorial();
	}
}
