namespace zaltanix.video
{
	// A service that shows rewarded video ads (VideoAdProvider is the base of each).
	public interface IVideoAdProvider
	{
	}
}
