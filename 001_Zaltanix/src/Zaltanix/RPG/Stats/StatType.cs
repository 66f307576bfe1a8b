namespace Zaltanix.RPG.Stats
{
	public class StatType
	{
		public static readonly StatType NONE = new StatType("NONE");
		public static readonly StatType HP = new StatType("HP");

		private readonly string name;

		public StatType(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
