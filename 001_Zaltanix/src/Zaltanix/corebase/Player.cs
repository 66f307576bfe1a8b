namespace zaltanix.corebase
{
	public class Player
	{
		public Player(PlayerDynamicModel data)
		{
			Data = data;
		}

		public PlayerDynamicModel Data { get; private set; }

		public string Id
		{
			get { return Data.id; }
		}
	}
}
