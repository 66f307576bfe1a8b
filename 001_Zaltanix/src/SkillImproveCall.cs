/*
 * Builds a server request for the /Skills/Improve command. The constructor sets the command and
 * the session parameter. Each setter-only property adds one named parameter as a string, and is
 * marked JsonIgnore so that it is not serialized.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using zaltanix.corebase.user;
using Zaltanix.Rings.Items;
using zaltanix.corebase;
using Newtonsoft.Json;
using Zenject;

public class SkillImproveCall : CallBase {
	/// <summary>
	/// Both fields are resolved from the container under the "localplayer" id.
	/// </summary>
	[Inject(Id = "localplayer")] public UserModel player;
	[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

	[JsonIgnore]
	public string SkillID {
		set { AddParameter("dynamicId", value.ToString()); }
	}

	[JsonIgnore]
	public string CharacterId {
		set { AddParameter("characterId", value.ToString()); }
	}

	[JsonIgnore]
	public int Time {
		set { AddParameter("time", value.ToString()); }
	}


	[Inject]
	public SkillImproveCall(CoreServerSettings settings) {         
		command = "/Skills/Improve";
		AddParameter("session", settings.session);
	}
}
