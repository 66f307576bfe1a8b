using UnityEngine;

namespace zaltanix.resources
{
	/// <summary>
	/// Reads a value from a table of ranges: range[i] is the upper end of the i-th range and value[i] its value.
	/// </summary>
	public class ResourcesWarehouse
	{
		public int ValueByRange(int amount, int[] range, int[] value)
		{
			for (int i = 0; i < range.Length; i++)
			{
				if (amount <= range[i])
					return value[i];
			}
			return value[value.Length - 1];
		}

		// Between two range ends the value goes in a straight line (from 0 below the first one); past the last
		// end it grows in the proportion of the last range.
		public int InterpolatedValueByRange(int amount, int[] range, int[] value)
		{
			if (amount <= 0)
				return 0;
			int lowAmount = 0;
			int lowValue = 0;
			for (int i = 0; i < range.Length; i++)
			{
				if (amount <= range[i])
				{
					float t = (float)(amount - lowAmount) / (range[i] - lowAmount);
					return Mathf.CeilToInt(lowValue + t * (value[i] - lowValue));
				}
				lowAmount = range[i];
				lowValue = value[i];
			}
			return Mathf.CeilToInt((float)amount * lowValue / lowAmount);
		}
	}
}
