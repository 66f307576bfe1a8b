namespace Zaltanix.Rings.UI.Tweens
{
	// Something in the UI that plays an animation or effect.
	public interface IPlayable
	{
		void Play();
	}
}
