using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.coreserver.calls.gachas
{
	/// <summary>
	/// Spins a gacha (a rune): the server takes its cost and answers the prizes, already added to the player's data.
	/// </summary>
	public class CallSpinLaunch : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		private IMessageBusGlobalSubscriber messageBus;

		public GachaPrizesModel[] prizes = new GachaPrizesModel[0];

		[Inject]
		public CallSpinLaunch(CoreServerSettings settings)
		{
			command = "Gacha/Spin";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string spin
		{
			set { AddParameter("spin", value); }
		}

		protected override void OnTerminatedOk()
		{
			messageBus.Notify(new EventGachaCallSuccessful(prizes));
			base.OnTerminatedOk();
		}
	}
}
