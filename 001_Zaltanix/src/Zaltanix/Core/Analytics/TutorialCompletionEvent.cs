namespace Zaltanix.Core.Analytics
{
	// A tutorial the player finished.
	public class TutorialCompletionEvent : AnalyticsEvent
	{
		public readonly string tutorialId;

		public TutorialCompletionEvent(string tutorialId)
		{
			this.tutorialId = tutorialId;
		}

		public override string ToString()
		{
			return "tutorial completed " + tutorialId;
		}
	}
}
