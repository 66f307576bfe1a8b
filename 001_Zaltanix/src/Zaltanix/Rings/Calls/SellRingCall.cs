/*
 * Builds a server request for the /Item/SellRing command. The constructor adds the session, and
 * the setters add the ring ids, the inventory id and the time. Instances are created through the
 * nested Factory.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver;
using zaltanix.corebase.user;
using Newtonsoft.Json;
using Zenject;
using Zaltanix.Rings.Items;
using zaltanix.corebase;

namespace Zaltanix.Rings.Calls
{
    internal class SellRingCall : CallBase
    {
        [Inject(Id = "localplayer")] public UserModel player;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

        [JsonIgnore]
        public string[] RingIDs
        {
            // The whole array is passed to the generic AddParameter overload under "Id", not
            // converted to a string the way the other setters convert their values.
            set { AddParameter<string[]>("Id", value); }
        }

        [JsonIgnore]
        public string InventoryId
        {
            set { AddParameter("InventoryId", value.ToString()); }
        }
        [JsonIgnore]
        public int Time
        {
            set { AddParameter("Time", value.ToString()); }
        }


        [Inject]
        public SellRingCall(CoreServerSettings settings)
        {
            command = "/Item/SellRing";
            AddParameter("session", settings.session);
        }


        public class Factory : CallCreator<SellRingCall>
        {
        }

    }
}
