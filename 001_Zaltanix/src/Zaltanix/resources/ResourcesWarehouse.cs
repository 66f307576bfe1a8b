using System;

namespace zaltanix.resources
{
	// Prices an amount of a resource by a table of ranges: ranges[i] (ascending) is an amount and values[i] its price.
	public class ResourcesWarehouse
	{
		// The price of the first range the amount fits in; past the last range, at the last range's price per unit.
		public int ValueByRange(int amount, int[] ranges, int[] values)
		{
			if (amount <= 0 || !IsTable(ranges, values))
			{
				return 0;
			}
			int last = ranges.Length - 1;
			for (int i = 0; i <= last; i++)
			{
				if (amount <= ranges[i])
				{
					return values[i];
				}
			}
			return (int)Math.Ceiling((double)amount * values[last] / ranges[last]);
		}

		// The price on the line between the ranges around the amount (from 0 for the first one), rounded up; past the
		// last range, at the last range's price per unit.
		public int InterpolatedValueByRange(int amount, int[] ranges, int[] values)
		{
			if (amount <= 0 || !IsTable(ranges, values))
			{
				return 0;
			}
			int last = ranges.Length - 1;
			int fromAmount = 0;
			int fromValue = 0;
			for (int i = 0; i <= last; i++)
			{
				if (amount <= ranges[i])
				{
					double part = ranges[i] == fromAmount ? 1.0 : (double)(amount - fromAmount) / (ranges[i] - fromAmount);
					return (int)Math.Ceiling(fromValue + part * (values[i] - fromValue));
				}
				fromAmount = ranges[i];
				fromValue = values[i];
			}
			return (int)Math.Ceiling((double)amount * values[last] / ranges[last]);
		}

		private static bool IsTable(int[] ranges, int[] values)
		{
			return ranges != null && values != null && ranges.Length > 0 && ranges.Length == values.Length && ranges[ranges.Length - 1] > 0;
		}
	}
}
