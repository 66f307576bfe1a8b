using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.coreserver.friends
{
	/// <summary>
	/// The player's friends, by nick.
	/// </summary>
	public class FriendModel
	{
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();

		public Friend GetFriendByNick(string nick)
		{
			Friend friend;
			friends.TryGetValue(nick, out friend);
			return friend;
		}
	}
}
