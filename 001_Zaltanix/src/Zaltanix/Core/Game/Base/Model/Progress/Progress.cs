namespace Zaltanix.Core.Game.Base.Model.Progress
{
	public class Progress
	{
		public Progress(ProgressDynamicModel data)
		{
			Data = data;
		}

		public ProgressDynamicModel Data { get; private set; }

		public string Id
		{
			get { return Data.id; }
		}

		public int CurrentLevel
		{
			get { return Data.currentLevel; }
		}
	}
}
