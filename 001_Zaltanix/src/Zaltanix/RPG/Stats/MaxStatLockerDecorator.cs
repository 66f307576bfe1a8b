namespace Zaltanix.RPG.Stats
{
	// The current value never goes above the base value (HP never above the maximum).
	public class MaxStatLockerDecorator : StatLockerDecorator
	{
		public MaxStatLockerDecorator(IStat stat) : base(stat)
		{
		}

		protected override float Lock(float value, float baseValue)
		{
			return value > baseValue ? baseValue : value;
		}
	}
}
