/*
 * Server call that invokes a character: it sends the session, id and time as request parameters to
 * the InvokeCharacter command, and on success asks for the warehouses to be refreshed through the
 * global message bus.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using Zenject;
using zaltanix.corebase;
using Zaltanix.Kernel;

namespace Zaltanix.Rings.Characters
{
	public class CallCharacterInvoke : CallBase
	{
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

        [Inject] public CoreServerSettings serverSettings;

        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        #region Input params

        [Newtonsoft.Json.JsonIgnore]
        public int Time
        {
            set { AddParameter("time", value.ToString()); }
        }

        public string Id 
        {
            set { AddParameter("id", value); }
        }

        public string message = string.Empty;

        #endregion

        /// <summary>
        /// Runs after injection, since it needs serverSettings for the session parameter.
        /// </summary>
        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            this.command = "/CharacterService/InvokeCharacter";
        }

        /// <summary>
        /// The refresh event goes out before the base handling of the successful call.
        /// </summary>
        protected override void OnTerminatedOk()
        {
            _messageBus.Notify(new EventRefreshWarehouses());

            base.OnTerminatedOk();
        }

        protected override void OnTerminatedFail()
        {
            base.OnTerminatedFail();
        }

        #region Call Factory
        public class Factory : CallCreator<CallCharacterInvoke> { }
        #endregion
    }

}
