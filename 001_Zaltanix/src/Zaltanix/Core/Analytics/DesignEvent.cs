using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.Core.Analytics
{
	// A game-design event: its id is the segments and the name joined by ':', with an optional value and parameters.
	public class DesignEvent : AnalyticsEvent
	{
		public readonly string name;
		public readonly Dictionary<string, string> parameters;
		public readonly string[] segments;
		public readonly float value;

		public DesignEvent(string name, Dictionary<string, string> parameters = null, IEnumerable<string> segments = null, float value = 0f)
		{
			this.name = name;
			this.parameters = parameters;
			this.segments = segments != null ? segments.ToArray() : new string[0];
			this.value = value;
		}

		public string EventId
		{
			get { return string.Join(":", segments.Concat(new[] { name })); }
		}

		public override string ToString()
		{
			string text = "design " + EventId;
			if (value != 0f)
			{
				text += " = " + value;
			}
			if (parameters != null && parameters.Count > 0)
			{
				text += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			}
			return text;
		}
	}
}
