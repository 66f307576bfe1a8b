/*
 * Request that creates a building from a template id at a position, built on the building-service
 * base call.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using Zenject;
using zaltanix.coreserver;

namespace Zaltanix.Rings.Calls.Building {
    public class CallRingsCreateBuilding : CallBuildingsBase {

        public CallRingsCreateBuilding()
            : base()
        {
        }

        /// <summary>
        /// position is sent as its decimal text.
        /// </summary>
        public int position { set { base.AddParameter("position", value.ToString()); } }
        public string templateId { set { base.AddParameter("templateId", value); } }

        /// <summary>
        /// Zenject calls this [Inject] method after injecting fields, so the inherited
        /// serverSettings is available here to supply the session.
        /// </summary>
        [Inject]
        public void OnInject()
        {
            base.AddParameter("session", serverSettings.session);
            this.command = "Rings/BuildingService/Create";
        }

        public class Factory : CallCreator<CallRingsCreateBuilding>
        {
            public Factory() { }
        }
    }
}
