using System;
using zaltanix.coreserver.calls;

namespace zaltanix.coreserver.controllers
{
	/// <summary>
	/// Logs the player in to the game server: on success the session is kept and the player's data has come; on
	/// failure the login call and its error code are given.
	/// </summary>
	public interface ICallUserController
	{
		void Login(Action onOk, Action<CallBase, int> onFail, GeoIpResult geoData);
	}
}
