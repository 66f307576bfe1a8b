/*
 * Request asking the server for a new set of arena rivals; it sends only the session.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using Zenject;

namespace Zaltanix.Rings.Calls.Arena
{
    public class CallArenaRefreshRivals : CallBase
    {
        [Inject]
        CoreServerSettings settings;
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject]
        public CallArenaRefreshRivals()
            : base()
        {
            this.command = "Arena/RefreshRivals";
        }

        public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
        {
            // settings is field-injected and so is not yet set in the constructor, which is why
            // the session is added when the call is sent.
            base.AddParameter("session", settings.session);
            base.Call(actionOnOk, actionOnFail);
        }
        public class Factory : CallCreator<CallArenaRefreshRivals>
        {
            public Factory() { }
        }
    }
}
