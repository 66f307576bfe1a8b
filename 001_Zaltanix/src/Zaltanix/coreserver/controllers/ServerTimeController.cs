using System;

namespace zaltanix.coreserver.controllers
{
	/// <summary>
	/// The server's clock: every answer of the server carries its time (seconds since 1970), and the difference with
	/// this machine's clock is kept to tell the server's time at any moment.
	/// </summary>
	public class ServerTimeController
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private long offset;

		public void SetServerTimestamp(long serverTimestamp)
		{
			offset = serverTimestamp - LocalTimestamp();
		}

		public int GetServerTimestamp()
		{
			return (int)(LocalTimestamp() + offset);
		}

		public DateTime GetServerTime()
		{
			return Epoch.AddSeconds(GetServerTimestamp());
		}

		private static long LocalTimestamp()
		{
			return (long)(DateTime.UtcNow - Epoch).TotalSeconds;
		}
	}
}
