/*
 * Defines this game's concrete dynamic and static model classes by closing the generic base models
 * from zaltanix.corebase over its own model types. The classes add no members of their own. They
 * give the container single non-generic types to bind, as DIGameDataInstaller does.
 */
using Zaltanix.Core.Game.Base.Model.Progress;

using zaltanix.coreserver.friends;

using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.Statistics;

using Zaltanix.Core.Game.Base.Model.Statistics;

using Zaltanix.Core.Game.Base.Model.Inbox;

using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;

using zaltanix.buildings;

using zaltanix.corebase;
using zaltanix.resources;

namespace Zaltanix.Game
{
    /// <summary>
    /// The type arguments fix which dynamic model types the base class works with. They must follow
    /// the order of the base class's type parameters.
    /// </summary>
    public class GameDynamicModel :
        zaltanix.corebase.GameDynamicModel
        <
            PlayerDynamicModel,
            zaltanix.core.model.character.CharacterDynamicModel,
            ItemDynamicModel,
            zaltanix.buildings.BuildingDynamicModel,
            InventoryDynamicModel,
            ProgressDynamicModel,
            QuestDynamicModel,
            QuestGroupDynamicModel,
            StatisticsDynamicModel,
            InBoxModel,
            SaleDynamicModel,
            IncrementalSaleDynamicModel,
            FriendModel,
            SuggestedFriendsModel
        >
    {
    }

    /// <summary>
    /// The static model types are supplied the same way, in the order that the generic base
    /// declares them.
    /// </summary>
    public class GameStaticModel :
        zaltanix.corebase.GameStaticModel
        <
            InAppStaticModel,
            InGameStaticModel,
            ResourceStaticModel,
            zaltanix.core.model.character.CharacterStaticModel,
            LevelingStaticModel,
            ItemStaticModel,
            BuildingStaticModel,
            InventoryStaticModel,
            ConfigurationStaticModel,
            GachaSpinStaticModel,
            BundleModel,
            Core.Game.Arenas.ArenaStaticModel,
            QuestStaticModel,
            QuestGroupStaticModel
        >
    {
    }
}
