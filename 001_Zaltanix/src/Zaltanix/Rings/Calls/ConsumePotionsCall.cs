/*
 * Builds a server request for the /Item/ConsumePotions command. The constructor adds the session,
 * and each setter-only property adds one string parameter. Instances are created through the
 * nested Factory.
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
    public class ConsumePotionsCall : CallBase
    {
        [Inject(Id = "localplayer")] public UserModel player;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;
        /// <summary>
        /// Marked JsonProperty with a private setter, so it can be filled in only by JSON
        /// deserialization or by this class.
        /// </summary>
        [JsonProperty] public bool Improved { get; private set; }

        [JsonIgnore]
        public string PotionID
        {
            set { AddParameter("PotionID", value.ToString()); }
        }

        [JsonIgnore]
        public int QuantityToConsume
        {
            set { AddParameter("QuantityToConsume", value.ToString()); }
        }
        [JsonIgnore]
        public string CharacterId
        {
            set { AddParameter("CharacterId", value.ToString()); }
        }

        [JsonIgnore]
        public int Time
        {
            set { AddParameter("Time", value.ToString()); }
        }


        [Inject]
        public ConsumePotionsCall(CoreServerSettings settings)
        {
            command = "/Item/ConsumePotions";
            AddParameter("session", settings.session);
        }


        /// <summary>
        /// Bound with BindFactory in the Rings calls installer, so each request is built as a new
        /// injected instance.
        /// </summary>
        public class Factory : CallCreator<ConsumePotionsCall>
        {
        }
    }
}
