using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace zaltanix.corebase.user
{
	/// <summary>
	/// The player's account: id, nick, resources and arena standing, filled from the server's JSON. The nick and every
	/// resource are reactive, so the UI can follow them.
	/// </summary>
	public class UserModel
	{
		[JsonProperty]
		public string id_user;

		[JsonProperty]
		public int elo;

		[JsonProperty]
		public string arena_rank;

		[JsonProperty]
		public int funnel = -1;

		[JsonProperty]
		private string social_id;

		[JsonIgnore]
		public ReactiveProperty<string> nick = new ReactiveProperty<string>(string.Empty);

		[JsonIgnore]
		public Dictionary<string, ReactiveProperty<int>> resources = new Dictionary<string, ReactiveProperty<int>>();

		[JsonIgnore]
		public string currentTutorialId;

		[JsonIgnore]
		public bool isTutorialRunning;

		[JsonIgnore]
		public string Id
		{
			get { return id_user; }
		}

		[JsonIgnore]
		public bool IsUserModelLinked
		{
			get { return !string.IsNullOrEmpty(social_id); }
		}

		[JsonProperty("nick")]
		private string NickValue
		{
			get { return nick.Value; }
			set { nick.Value = value; }
		}

		[JsonProperty("resources", ObjectCreationHandling = ObjectCreationHandling.Replace)]
		private Dictionary<string, int> ResourceValues
		{
			get
			{
				Dictionary<string, int> values = new Dictionary<string, int>();
				foreach (KeyValuePair<string, ReactiveProperty<int>> pair in resources)
					values[pair.Key] = pair.Value.Value;
				return values;
			}
			set
			{
				if (value == null)
					return;
				foreach (KeyValuePair<string, int> pair in value)
				{
					ReactiveProperty<int> resource;
					if (resources.TryGetValue(pair.Key, out resource))
						resource.Value = pair.Value;
					else
						resources.Add(pair.Key, new ReactiveProperty<int>(pair.Value));
				}
			}
		}
	}
}
