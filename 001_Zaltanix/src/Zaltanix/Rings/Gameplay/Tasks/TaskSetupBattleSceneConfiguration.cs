using zaltanix.taskmanager;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using UnityEngine;
using zaltanix.grid;
using Zaltanix.Rings.Battle;
using Zenject;
using zaltanix.coreserver.calls.arena;

namespace Zaltanix.Rings.Gameplay.Tasks {
    public class TaskSetupBattleSceneConfiguration : Task {
    }
}
