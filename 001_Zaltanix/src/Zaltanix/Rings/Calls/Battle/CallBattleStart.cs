/*
 * Request that starts a normal level with a session, a level name and a comma list of character
 * ids; the session comes from the constructor-injected settings.
 */
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.coreserver;
using Zenject;

namespace Zaltanix.Rings.Calls.Battle
{
	public class CallBattleStart : CallBase {

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject]
        public CallBattleStart(CoreServerSettings settings)
            : base()
        {
            this.command = "User/StartLevel";
            base.AddParameter("session", settings.session);
        }

        /// <summary>
        /// Write-only setters: each one stores its value as a call parameter.
        /// </summary>
        public string level { set { base.AddParameter("level", value); } }
        public string characters { set { base.AddParameter("characters", value); } }

        public class Factory : CallCreator<CallBattleStart>
        {
            public Factory() { }
        }
    }
}
