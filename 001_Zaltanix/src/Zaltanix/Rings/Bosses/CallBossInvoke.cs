/*
 * Server call that invokes a boss. Its setters turn the boss id and time into request parameters.
 * After Zenject injection, OnInject adds the session parameter and sets the command path. The
 * nested Factory lets the call factory create injected instances.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zaltanix.Rings.Player;
using Zenject;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Bosses
{
	public class CallBossInvoke : CallBase
	{
		/// <summary>
		/// Write-only: the value is sent as its decimal string, and JsonIgnore keeps the property
		/// out of Json.NET serialization.
		/// </summary>
		[JsonIgnore]
		public int Time {set { AddParameter("time", value.ToString()); } }
		public string BossId {set { AddParameter("boss_id", value); } }

		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;
		[Inject] public CoreServerSettings serverSettings;
		[Inject(Id = "localplayer")] public UserModel player;

		public string message = string.Empty;

		/// <summary>
		/// Zenject calls [Inject] methods after it injects fields, so serverSettings is already set
		/// when its session is read here.
		/// </summary>
		[Inject]
		public void OnInject()
		{
			AddParameter("session", serverSettings.session);
			command = "/Bosses/Invoke";
		}

		protected override void OnTerminatedOk()
		{
			base.OnTerminatedOk ();
		}

		protected override void OnTerminatedFail()
		{
			base.OnTerminatedFail ();
		}

		public class Factory : CallCreator<CallBossInvoke> {}
	}
}
