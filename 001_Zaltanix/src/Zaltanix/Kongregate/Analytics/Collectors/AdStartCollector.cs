using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
	// ad_starts: whether the ad was optional, its type and where it was offered.
	class AdStartCollector : PropCollector
	{
		public AdStartCollector()
		{
		}

		public override Dictionary<string, object> Collect(params object[] list)
		{
			this.props = new AdStart().GetProps();
			SetProp(AdStartFields.is_optional, (bool)list[0]);
			SetProp(AdStartFields.ad_type, (string)list[1]);
			SetProp(AdStartFields.context_of_offer, (string)list[2]);
			return this.props;
		}
	}
}
