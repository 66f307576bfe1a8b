/*
 * Builds a server request for the Merchant/Update command. It sends only the session. The session
 * is added when Call runs, because the settings field is injected after the private constructor.
 * Instances are created through the nested Factory.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Base;
using Zaltanix.Kernel;
using Zenject;
using UnityEngine;
using Newtonsoft.Json;
using zaltanix.coreserver.calls.user;
namespace Zaltanix.Rings.Calls.Merchant
{
    public class CallRingsMerchantUpdate : CallBase
    {
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

        [Inject] private CoreServerSettings settings;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Private constructor: only Zenject, through the Factory, creates instances.
        /// </summary>
        private CallRingsMerchantUpdate()
        {
            command = "Merchant/Update";
        }


        public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
        {
            // Adds the session at call time, because settings is a field that is injected after
            // construction.
            AddParameter("session", settings.session);
            base.Call(actionOnOk, actionOnFail);
        }


        public class Factory : CallCreator<CallRingsMerchantUpdate>
        {
        }
    }
}
