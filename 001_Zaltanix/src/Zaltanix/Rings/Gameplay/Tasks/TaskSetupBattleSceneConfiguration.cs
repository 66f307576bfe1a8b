/*
 * Task subclass that declares no members and adds nothing to the base Task.
 */
using zaltanix.taskmanager;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using UnityEngine;
using Zaltanix.Rings.Battle;
using Zenject;

namespace Zaltanix.Rings.Gameplay.Tasks {
    public class TaskSetupBattleSceneConfiguration : Task {
    }
}
