/*
 * Request that stores the arena defense team on the server as a comma-separated list of character
 * ids, and can ask for rivals to be refreshed in the same request. A refresh error returned in
 * refresh_error_code is only logged; the call still completes as a success.
 */
using Newtonsoft.Json;
using zaltanix;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using Zenject;
using UnityEngine;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.Calls.Arena
{
	public class CallArenaSetDefense : CallBase {
        const string PARAMETER_DEFENSE_LIST = "defense_list";

        [Inject(Id = "localplayer")]
        public RingsUserModel player;
        [Inject]
        CoreServerSettings settings;
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [JsonProperty]
        public int refresh_error_code = ErrorCodes.None;

        [Inject]
        public CallArenaSetDefense()
            : base()
        {
            this.command = "Arena/SetDefense";
            // Starting with an empty list lets AddDefenseId tell the first id apart from later
            // ones.
            base.AddParameter(PARAMETER_DEFENSE_LIST, string.Empty);
        }

        public bool RefreshRivals
        {
            set
            {
                base.AddParameter<bool>("refresh_rivals", value);
            }
        }

        /// <summary>
        /// Adds a comma only after the first id: "" becomes "a", then "a,b".
        /// </summary>
        public void AddDefenseId(string characterId)
        {
            string parameter = (string)callParameters[PARAMETER_DEFENSE_LIST];
            if (parameter != string.Empty)
            {
                parameter += ",";
            }

            parameter += characterId;
            base.AddParameter(PARAMETER_DEFENSE_LIST, parameter);
        }

        public void ClearDefenseList()
        {
            base.AddParameter(PARAMETER_DEFENSE_LIST, string.Empty);
        }

        public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
        {
            // The session is added at send time because settings is field-injected after the
            // constructor runs.
            base.AddParameter("session", settings.session);
            base.Call(actionOnOk, actionOnFail);
        }

        protected override void OnTerminatedOk()
        {
            // A failed rival refresh does not fail the defense call; it is logged and success
            // handling goes on.
            if (refresh_error_code != ErrorCodes.None)
            {
                Debug.LogError("CallArenaSetDefense(): SetDefense is set but refreshing rivals has error " + refresh_error_code);
            }
            base.OnTerminatedOk();
        }


        public class Factory : CallCreator<CallArenaSetDefense>
        {
            public Factory() { }
        }
    }
}
