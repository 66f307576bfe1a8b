/*
 * Request that loads a rival's dynamic game data before an arena battle; the session is added when
 * the call is sent, and the rival model is initialised on success.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using Zaltanix.Rings.Base;
using Zenject;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Calls.Arena
{
    public class CallArenaPrepareBattle : CallBase
    {
        [Inject]
        CoreServerSettings settings;
        [Inject]
        RingsGameDynamicModel.Factory gameDynamicModelFactory;
        [JsonProperty]
        public RingsGameDynamicModel rivalDynamicData;

        [Inject]
        public CallArenaPrepareBattle()
            : base()
        {
            this.command = "Arena/PrepareBattle";
        }

        public string RivalId { set { base.AddParameter("rival_id", value); } }

        /// <summary>
        /// The session is added here rather than in the constructor because settings is
        /// field-injected, which happens after construction. A fresh rival model is created on
        /// every Call.
        /// </summary>
        public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
        {
            rivalDynamicData = gameDynamicModelFactory.Create();
            base.AddParameter("session", settings.session);
            base.Call(actionOnOk, actionOnFail);
        }

        protected override void OnTerminatedOk()
        {
            // Init runs before the base success handling.
            rivalDynamicData.Init();
            base.OnTerminatedOk();
        }
        public class Factory : CallCreator<CallArenaPrepareBattle>
        {
            public Factory() { }
        }
    }
}
