using Newtonsoft.Json;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
	/// <summary>
	/// Asks whether a social network account (by its id) is linked to a player; not linked answers SocialNetworkLinkDoesNotExist.
	/// </summary>
	public class CallCheckLink : CallBase
	{
		[Inject]
		public CallCheckLink(CoreServerSettings settings)
		{
			command = "User/CheckLink";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string id
		{
			set { AddParameter("social_id", value); }
		}
	}
}
