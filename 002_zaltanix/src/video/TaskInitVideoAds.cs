using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.video
{
	// Starts the video ads once the player is known: the providers get the player and their callbacks, and a first
	// video is asked for (each video shown asks for the next one).
	public class TaskInitVideoAds : Task
	{
		[Inject]
		private VideoAdSystem videoAdSystem;

		protected override void DoStart()
		{
			videoAdSystem.Initialize();
			videoAdSystem.PreloadVideo();
			Complete();
		}
	}
}
