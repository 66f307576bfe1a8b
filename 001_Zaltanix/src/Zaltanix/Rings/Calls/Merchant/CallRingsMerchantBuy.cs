/*
 * Builds a server request for the Merchant/Buy command with a merchant id and an item id. The
 * session is added only when Call runs. A successful result posts EventRefreshWarehouses on the
 * global message bus before base handling continues.
 */
using System;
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
    public class CallRingsMerchantBuy : CallBase
    {
        [Inject(Id = "localplayer")] public UserModel player;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

        [Inject] private CoreServerSettings settings;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// The constructor is private, so instances come only from Zenject through the Factory.
        /// Injected fields are not yet set while it runs.
        /// </summary>
        private CallRingsMerchantBuy()
        {
            command = "Merchant/Buy";
        }

        public string MerchantId
        {
            set { AddParameter("merchant_id", value); }
        }

        public string ItemId
        {
            set { AddParameter("item_id", value); }
        }
        public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
        {
            // The session is added here and not in the constructor, because the settings field is
            // injected only after construction.
            AddParameter("session", settings.session);
            base.Call(actionOnOk, actionOnFail);
        }

        protected override  void OnTerminatedOk()
        {
            // Subscribers are notified first, then the base class finishes the success handling.
            _messageBus.Notify(new EventRefreshWarehouses());
            base.OnTerminatedOk();
        }

        public class Factory : CallCreator<CallRingsMerchantBuy>
        {
        }
    }
}
