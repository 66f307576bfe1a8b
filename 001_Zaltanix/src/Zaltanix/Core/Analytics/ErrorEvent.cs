namespace Zaltanix.Core.Analytics
{
	// An error the game met, with how bad it is.
	public class ErrorEvent : AnalyticsEvent
	{
		public enum ESeverity
		{
			Error,
			ERROR,
			CRITICAL
		}

		public readonly string id;
		public readonly ESeverity severity;
		public readonly string message;

		public ErrorEvent(string id, ESeverity severity, string message)
		{
			this.id = id;
			this.severity = severity;
			this.message = message;
		}

		public override string ToString()
		{
			return "error " + severity.ToString().ToUpperInvariant() + " " + id + ": " + message;
		}
	}
}
