using UnityEngine;

namespace Zaltanix.Core.Analytics
{
	public class AnalyticsSettings : ScriptableObject
	{
		// whether purchases made by test accounts are checked and counted like real ones
		public bool areTestPurchaseAnalyticsEnabled;
	}
}
