/*
 * Request that reports the end of a normal level. It carries the session, the level and the killed
 * enemies, and on success publishes its loot as a gacha success event before the base handler
 * runs.
 */
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace Zaltanix.Rings.Calls.Battle
{
	public class CallBattleEnd : CallBase {

        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject]
        IMessageBusGlobalSubscriber _messageBus;

        public GachaPrizesModel[] loot = null;

        [Inject]
        public CallBattleEnd (CoreServerSettings settings)
            : base()
        {
            this.command = "User/EndLevel";
            base.AddParameter("session", settings.session);
            // "killed" must exist from the start, since AddKilledEnemy casts its current value to
            // a string.
            base.AddParameter("killed", string.Empty);
        }

        public string level { set { base.AddParameter("level", value); } }

        /// <summary>
        /// Appends an "id,level" pair, separated by a comma from earlier pairs: "" becomes "t1,2",
        /// then "t1,2,t2,4".
        /// </summary>
        public void AddKilledEnemy(string enemyId, int enemyLevel)
        {
            string parameter = (string)callParameters["killed"];
            if (parameter != string.Empty)
            {
                parameter += ",";
            }

            parameter += enemyId + ",";
            parameter += enemyLevel.ToString();
            callParameters["killed"] = parameter;
        }

        public void ClearEnemiesKilled()
        {
            callParameters["killed"] = string.Empty;
        }
        protected override void OnTerminatedOk()
        {
            // The loot is published before the base success handling; it stays null unless
            // something has assigned it.
            _messageBus.Notify(new EventGachaCallSuccessful(loot));
            base.OnTerminatedOk ();
        }
        public class Factory : CallCreator<CallBattleEnd>
        {
            public Factory() { }
        }
    }
}
