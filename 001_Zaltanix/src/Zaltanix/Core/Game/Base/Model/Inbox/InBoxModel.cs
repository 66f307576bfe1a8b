using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Inbox
{
	/// <summary>
	/// The player's inbox: its messages by id.
	/// </summary>
	public class InBoxModel
	{
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public Dictionary<string, Message> messages = new Dictionary<string, Message>();
	}
}
