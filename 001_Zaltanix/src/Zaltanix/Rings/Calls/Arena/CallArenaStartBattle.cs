/*
 * Request that starts the prepared arena battle and sends only the session; the Call and
 * OnTerminatedOk overrides just pass through to the base class.
 */
using Zaltanix.Rings.Base;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using Zenject;

namespace Zaltanix.Rings.Calls.Arena
{
    public class CallArenaStartBattle : CallBase
    {
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject]
        public CallArenaStartBattle(CoreServerSettings settings)
            : base()
        {
            this.command = "Arena/StartBattle";
            // Settings arrive through the constructor here, so the session can be set at
            // construction time.
            base.AddParameter("session", settings.session);
        }

        public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
        {
            base.Call(actionOnOk, actionOnFail);
        }

        protected override void OnTerminatedOk()
        {
            base.OnTerminatedOk();
        }
        public class Factory : CallCreator<CallArenaStartBattle>
        {
            public Factory() { }
        }
    }
}
