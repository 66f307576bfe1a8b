using System;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// The call that asks the server where the player connects from, before the login.
	/// </summary>
	public interface ICallGeoIp
	{
		GeoIpResult result { get; }

		void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null);
	}
}
