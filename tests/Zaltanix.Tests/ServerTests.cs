using System.Collections.Generic;
using Xunit;
using zaltanix;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingItemSystems;
using Zenject;

namespace Zaltanix.Tests
{
    // The game's calls against the game server's stand-in, as the rings menu makes them.
    public class ServerTests : EngineTest
    {
        [Fact]
        public void SellingARingSendsItsParametersAndTheAnswerUpdatesResourcesAndWarehouses()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var c = ProjectContext.Instance.Container;
            var user = c.Resolve<UserController>();
            var ringsInventory = c.Resolve<IWarehouse<Inventory>>().Find("RINGS");
            int gold = user.GetResourceAmount("gold");
            Assert.Contains(ringsInventory.GetItems(), i => i.Id == "it_ring_atk");

            bool sold = false;
            int result = c.Resolve<RingItemSystem>().SellRing(new List<string> { "it_ring_atk" }, ringsInventory, () => sold = true);
            Assert.Equal(ErrorCodes.ItemsNone, result);
            RunUntil(() => sold);

            Assert.Equal(gold + 250, user.GetResourceAmount("gold"));
            Assert.DoesNotContain(ringsInventory.GetItems(), i => i.Id == "it_ring_atk");
        }

        [Fact]
        public void RefusedCallReachesItsFailureWithTheServersErrorCode()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var c = ProjectContext.Instance.Container;
            var errors = new List<int>();
            c.Resolve<IMessageBusGlobalSubscriber>().Subscribe<SyncErrorEvent>(e => errors.Add(((SyncErrorEvent)e).ErrorCode));
            c.Resolve<CoreServerSettings>().session = "expired";

            bool improved = false;
            c.Resolve<RingItemSystem>().ImproveRing("it_ring_atk", null, ok => improved = true);
            RunUntil(() => errors.Count > 0);

            Assert.Equal(new[] { ErrorCodes.InvalidSession }, errors);
            Assert.False(improved);
            Assert.Equal(0, ProjectContext.Instance.Container.Resolve<IWarehouse<ItemRing>>().Find("it_ring_atk").Level);
        }
    }
}
