namespace Zaltanix.Rings.UI.Tweens
{
	// A tween of the UI, handed to its own OnStart and OnEnd.
	public interface IRingsTween
	{
	}
}
