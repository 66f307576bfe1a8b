/*
 * Request that moves the building with the given id to a new position, built on the
 * building-service base call.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using Zenject;
using zaltanix.coreserver;

namespace Zaltanix.Rings.Calls.Building
{
	public class CallRingsMoveBuilding : CallBuildingsBase
    {
		public CallRingsMoveBuilding () :
			base ()
		{
		}

        public string id { set { base.AddParameter("id", value); } }
        public int position { set { base.AddParameter("position", value.ToString()); } }

        /// <summary>
        /// Runs after field injection, so the inherited serverSettings can supply the session;
        /// position is sent as decimal text.
        /// </summary>
        [Inject]
        public void OnInject()
        {
            base.AddParameter("session", serverSettings.session);
            this.command = "Rings/BuildingService/Move";
        }

        public class Factory : CallCreator<CallRingsMoveBuilding>
        {
            public Factory() { }
        }
    }
}
