namespace Zaltanix.Rings.UI
{
	// One step of the activity reward bar: its quest, how far along the bar it sits and whether it was reached and
	// claimed; staticData is the step's place on screen.
	public class RewardStepWidget
	{
		public string idQuest;
		public int targetValue;
		public float percentValue;
		public bool isCompleted;
		public bool isCollected;
		public StaticStepWidget staticData;
	}
}
