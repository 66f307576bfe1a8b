/*
 * Request that reports the end of an arena battle. It carries the session, the rival id and the
 * enemies killed. On success it publishes its loot as a gacha success event before the base
 * handler runs. ArenaSystem fills it in, then reads its loot and leaderboard changes afterwards.
 */
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace Zaltanix.Rings.Calls.Arena
{
	internal class CallArenaEndBattle : CallBase
	{
        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject]
        IMessageBusGlobalSubscriber _messageBus;
        public GachaPrizesModel[] loot = null;
        public int user_leaderboard_change;
        public int rival_leaderboard_change;

        [Inject]
        public CallArenaEndBattle (CoreServerSettings settings)
            : base()
        {
            this.command = "Arena/EndBattle";
            base.AddParameter("session", settings.session);
            // "killed" must exist from the start, because AddKilledEnemy and ClearEnemiesKilled
            // read and write it directly in callParameters.
            base.AddParameter("killed", string.Empty);
        }

        public string RivalId { set { base.AddParameter("rival_id", value); } }
        /// <summary>
        /// Appends one "id,level" pair, with a comma between pairs: "" becomes "e1,3", then
        /// "e1,3,e2,5".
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

        public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
        {
            base.Call (actionOnOk, actionOnFail);
        }

        protected override void OnTerminatedOk()
        {
            // The loot is published before base handling; it is null when nothing has assigned it.
            _messageBus.Notify(new EventGachaCallSuccessful(loot));
            base.OnTerminatedOk ();
        }
        public class Factory : CallCreator<CallArenaEndBattle>
        {
            public Factory() { }
        }
    }
}
