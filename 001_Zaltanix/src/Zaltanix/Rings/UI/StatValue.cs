namespace Zaltanix.Rings.UI
{
	// A stat as the stat widgets show it: its base value and its current value.
	public struct StatValue
	{
		public float baseValue;
		public float currentValue;
	}
}
