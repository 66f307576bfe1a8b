/*
 * Builds a server request for the /Item/ImproveRing command. The constructor adds the session, and
 * the setters add the ring id and time as strings. Instances are created through the nested
 * Factory.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using zaltanix.corebase.user;
using Zaltanix.Rings.Items;
using zaltanix.corebase;
using Newtonsoft.Json;
using Zenject;

namespace Zaltanix.Rings.Calls
{
    internal class ItemRingImproveCall : CallBase
    {
        [Inject(Id = "localplayer")] public UserModel player;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;
        /// <summary>
        /// Only JSON deserialization or this class can set this, because the setter is private and
        /// the property is marked JsonProperty.
        /// </summary>
        [JsonProperty] public bool Improved { get; private set; }

        [JsonIgnore]
        public string RingID
        {
            // The ring id is sent under the parameter name "Id".
            set { AddParameter("Id", value.ToString()); }
        }

        [JsonIgnore]
        public int Time
        {
            set { AddParameter("Time", value.ToString()); }
        }


        [Inject]
        public ItemRingImproveCall(CoreServerSettings settings)
        {
            command = "/Item/ImproveRing";
            AddParameter("session", settings.session);
        }


        public class Factory : CallCreator<ItemRingImproveCall>
        {
        }
    }
}
