/*
 * Request that starts a tower level; it sends the same session, level and characters parameters as
 * the normal level start, under its own command.
 */
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.coreserver;
using Zenject;

namespace Zaltanix.Rings.Calls.Battle
{
	internal class CallTowerStartBattle : CallBase
    {
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject]
        public CallTowerStartBattle(CoreServerSettings settings)
            : base()
        {
            this.command = "User/StartTowerLevel";
            base.AddParameter("session", settings.session);
        }

        /// <summary>
        /// Both setters only write a parameter; characters is expected as a comma list, as
        /// BattleCallsSystem builds it.
        /// </summary>
        public string level { set { base.AddParameter("level", value); } }
        public string characters { set { base.AddParameter("characters", value); } }

        public class Factory : CallCreator<CallTowerStartBattle>
        {
            public Factory() { }
        }
    }
}
