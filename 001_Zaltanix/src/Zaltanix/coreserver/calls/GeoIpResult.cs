namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// Where the server sees the player connecting from.
	/// </summary>
	public class GeoIpResult
	{
		public string ip;

		public string country_code;
	}
}
