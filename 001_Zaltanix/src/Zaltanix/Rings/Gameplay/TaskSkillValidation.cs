/*
 * Task step that receives the game static model by injection; its start step only declares a local
 * variable and then returns.
 */
using zaltanix.corebase;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.Gameplay {
    public class TaskSkillValidation : Task {
        [Inject]
        IGameStaticModel _baseGameStaticModel = null;

        protected override void DoStart() {
            RingsGameStaticModel ui = null;
        }
    }
}
