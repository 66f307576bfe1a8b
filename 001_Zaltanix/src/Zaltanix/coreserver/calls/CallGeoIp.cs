using Newtonsoft.Json;

namespace zaltanix.coreserver.calls
{
	public class CallGeoIp : CallBase, ICallGeoIp
	{
		[JsonProperty("result")]
		private GeoIpResult geoIpResult;

		public CallGeoIp()
		{
			command = "GeoIp";
		}

		[JsonIgnore]
		public GeoIpResult result
		{
			get { return geoIpResult; }
		}
	}
}
