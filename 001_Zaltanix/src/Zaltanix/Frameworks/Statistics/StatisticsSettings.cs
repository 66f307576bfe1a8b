using UnityEngine;

namespace Zaltanix.Frameworks.Statistics
{
	/// <summary>
	/// The settings asset of the statistics, set on the installer.
	/// </summary>
	public class StatisticsSettings : ScriptableObject
	{
	}
}
