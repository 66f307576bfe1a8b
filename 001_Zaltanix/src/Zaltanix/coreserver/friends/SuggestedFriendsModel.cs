using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.coreserver.friends
{
	/// <summary>
	/// The players the server suggests as friends, by nick.
	/// </summary>
	public class SuggestedFriendsModel
	{
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
	}
}
