using zaltanix.corebase.exceptions;
using zaltanix.coreserver;
using zaltanix.rings.model;
using zaltanix.Rings.Explorer;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Explorer;
using zaltanix.rings.sharedconfig.character;
using zaltanix.rings.sharedconfig.items;
using zaltanix.corebase.consumables;
using zaltanix.rings.image.character;
using zaltanix.rings.sharedconfig;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.serverdata.error;
using zaltanix.coreserver.calls.user.currency;
using zaltanix.coreserver.exceptions;
using zaltanix.rings.sharedconfig.potions;
using zaltanix.rings.sharedconfig.items.ring;
namespace Zaltanix.Rings.Calls.Explorer
{
    public class LevelUpCall : CallBase
    {
        [Inject(Id = "localplayer")] public UserModel player;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

        [Inject]
        public LevelUpCall(CoreServerSettings settings)
        {
            command = "/Explorer/LevelUp";
            AddParameter("session", settings.session);
        }
            

        public class Factory : CallCreator<LevelUpCall> { }
    }
}
