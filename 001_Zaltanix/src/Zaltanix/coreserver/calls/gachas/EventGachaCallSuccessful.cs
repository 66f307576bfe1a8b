using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls.gachas
{
	/// <summary>
	/// Sent on the global bus when a call that gives prizes ended well, with the prizes it gave.
	/// </summary>
	public class EventGachaCallSuccessful : IMessageBusEvent
	{
		public EventGachaCallSuccessful(GachaPrizesModel[] prizes)
		{
			this.prizes = prizes;
		}

		public GachaPrizesModel[] prizes { get; private set; }
	}
}
