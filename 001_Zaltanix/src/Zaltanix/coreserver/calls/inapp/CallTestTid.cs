using Newtonsoft.Json;
using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
	/// <summary>
	/// Asks the server whether the transaction id it gave for a purchase is a valid one.
	/// </summary>
	public class CallTestTid : CallBase
	{
		[Inject]
		public CallTestTid(CoreServerSettings settings)
		{
			command = "InApp/TestTid";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string tid
		{
			set { AddParameter("tid", value); }
		}

		public class Factory : CallCreator<CallTestTid>
		{
		}
	}
}
