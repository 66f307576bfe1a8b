namespace Zaltanix.RPG.Stats
{
	// The current value never goes below min.
	public class MinStatLockerDecorator : StatLockerDecorator
	{
		private float min;

		public MinStatLockerDecorator(IStat stat, float min) : base(stat)
		{
			this.min = min;
		}

		protected override float Lock(float value, float baseValue)
		{
			return value < min ? min : value;
		}
	}
}
