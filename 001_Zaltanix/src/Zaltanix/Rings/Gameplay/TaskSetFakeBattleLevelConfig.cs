/*
 * Builds a fixed battle level config and binds it in the project-wide container, then completes.
 * The config uses the first area, group and level 0, and three preset characters.
 */
using Zaltanix.Kongregate;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using zaltanix.corebase;
using zaltanix.taskmanager;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Gameplay
{
    public class TaskSetFakeBattleLevelConfig : Task
    {
        private BattleLevelConfig battleLevelConfig;

        protected override void DoStart()
        {
            DiContainer container = ProjectContext.Instance.Container;

            battleLevelConfig = new BattleLevelConfig();
            battleLevelConfig.levelAreaId = "AREA1";
            battleLevelConfig.levelGroup = 0;
            battleLevelConfig.level = 0;
            battleLevelConfig.playerCharacterIds = new List<string>() { "GreenSlime", "BlueSlime", "YellowSlime" };

            // Binding into ProjectContext's container keeps the config resolvable across scene
            // loads; TaskUnloadAdittiveBattleScene resolves it from that container.
            container.Bind<BattleLevelConfig>().FromInstance(battleLevelConfig);

            Complete();
        }
    }
}
