using System;
using System.ComponentModel;
using System.Reflection;


namespace Zaltanix.ExtensionMethods {
	public static class ReflectionHelpers  {

		/// <summary>
		/// Returns the first [Description] text on an enum member, or the member's name when it has
		/// none.
		/// </summary>
		public static string GetCustomDescription(object objEnum)
		{
			var fi= objEnum.GetType().GetField(objEnum.ToString());
			var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute),false);
			return (attributes.Length > 0) ? attributes[0].Description : objEnum.ToString();
		}

		public static string Description(this Enum value)
		{
			return GetCustomDescription(value);
		}


		/// Given the current DateTime will return the next one with the given DayOfWeek. If the day matches, the from date will be returned
		public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek) {
			int start = (int)from.DayOfWeek;
			int target = (int)dayOfWeek;
			if (target == start) {
				return from;
			}
			// Wraps into next week. For example, from Saturday (6) to Monday (1) gives 8 - 6 = 2
			// days ahead.
			if (target < start) {
				target += 7;
			}

			// This is always 1 to 6 days here, because the same day returned earlier.
			var daysAhead = target-start;
			return from.AddDays(daysAhead);
		}
	}

}
