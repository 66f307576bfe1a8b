namespace Zaltanix.Core.Game.Arenas
{
	public class Arena
	{
		public Arena(ArenaStaticModel template)
		{
			Template = template;
		}

		public ArenaStaticModel Template { get; private set; }

		public string Id
		{
			get { return Template.id; }
		}

		public bool Contains(int elo)
		{
			return elo >= Template.min_elo && elo <= Template.max_elo;
		}
	}
}
