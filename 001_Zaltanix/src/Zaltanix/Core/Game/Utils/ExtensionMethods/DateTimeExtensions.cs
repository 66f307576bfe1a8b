using System;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
	// The game's times as the server counts them: seconds since 1970-01-01 UTC.
	public static class DateTimeExtensions
	{
		public static int ToTimestamp(this DateTime dateTime)
		{
			return (int)new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
		}

		public static DateTime ToDateTime(this int timestamp)
		{
			return DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;
		}

		public static DateTime ToDate(this int timestamp)
		{
			return timestamp.ToDateTime();
		}
	}
}
