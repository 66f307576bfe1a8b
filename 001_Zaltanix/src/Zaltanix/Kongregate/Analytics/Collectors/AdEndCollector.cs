using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
	// ad_ends: the reward given, the ad's type and where it was offered.
	class AdEndCollector : PropCollector
	{
		public AdEndCollector()
		{
		}

		public override Dictionary<string, object> Collect(params object[] list)
		{
			this.props = new AdEnd().GetProps();
			SetProp(AdEndFields.reward, list[0]);
			SetProp(AdEndFields.ad_type, (string)list[1]);
			SetProp(AdEndFields.context_of_offer, (string)list[2]);
			return this.props;
		}
	}
}
