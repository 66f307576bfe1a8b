/*
 * Server call that refreshes bosses. Once injection finishes it adds the session parameter and
 * sets the refresh command path; it adds no other parameters.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zaltanix.Rings.Player;
using Zenject;


namespace Zaltanix.Rings.Bosses
{
	public class CallBossesRefresh : CallBase
	{
		[Inject(Id ="localplayer")] public IGameDynamicModel dynamicData;
		[Inject] public CoreServerSettings serverSettings;
		
		public string message = string.Empty;
		
		/// <summary>
		/// This runs after field injection, so serverSettings is available here.
		/// </summary>
		[Inject]
		public void OnInject()
		{
			AddParameter("session", serverSettings.session);
			command = "/Bosses/Refresh";
		}

		public class Factory : CallCreator<CallBossesRefresh> {}
	}
}
