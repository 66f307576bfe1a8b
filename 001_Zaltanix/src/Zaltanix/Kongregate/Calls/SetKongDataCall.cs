/*
 * Server call that links a Kongregate account to the player. It posts to /User/SetKongData with
 * the session, plus the kongId and kongUserName supplied through write-only properties.
 */
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.taskmanager;
using Newtonsoft.Json;
using Zenject;

namespace Zaltanix.Kongregate.Calls
{
    public class SetKongDataCall : CallBase
    {
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;
        [Inject]
        public CoreServerSettings serverSettings;

        /// <summary>
        /// Setting one of these properties adds a request parameter; JsonIgnore keeps the property
        /// itself out of JSON serialization.
        /// </summary>
        [JsonIgnore]
        public string KongId { set { AddParameter("kongId", value); } }
        [JsonIgnore]
        public string KongUserName { set { AddParameter("kongUserName", value); } }
        public class Factory : CallCreator<SetKongDataCall> { }

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/User/SetKongData";
        }
    }
}
