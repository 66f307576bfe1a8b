using System;
using System.Collections.Generic;
using Zaltanix.Kongregate.Analytics.Fields;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
	// background_visits: the seconds the game was in the foreground before it went to the background.
	class BackgroundVisitsCollector : PropCollector
	{
		public BackgroundVisitsCollector()
		{
		}

		public override Dictionary<string, object> Collect(params object[] list)
		{
			this.props = new BackgroundVisits().GetProps();
			SetProp(BackgroundVisitsFields.foreground_time, (int)list[0]);
			SetProp(BackgroundVisitsFields.last_skew_refresh_time, DateTime.UtcNow.ToString());
			return this.props;
		}
	}
}
