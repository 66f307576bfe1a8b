/*
 * Before the additive scene load completes, resets MenuProvider's menu stack and finds the arena
 * character selection zone by tag. It hands the zone to both selection menus, passing the team
 * placeholders to the battle menu, and hides the zone until a menu shows it.
 */
using Zaltanix.ui;
using Zaltanix.Rings.Base;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class TaskLoadArenaCharacterSelectionZone : TaskLoadAdditiveScene
    {

        [SerializeField] private SetDefenseMenu defenseMenu;
        [SerializeField] private BattleCharacterSelectionMenu battleMenu;

        public override void DoBeforeComplete()
        {
            MenuProvider.ResetStack();

            var zone = GameObject.FindGameObjectWithTag("ArenaCharacterSelectionZone");
            defenseMenu.SetSelectionZone(zone);
            zone.gameObject.SetActive(false);

            var characterSelectionManager = zone.GetComponent<CharacterSelectionManager>();
            battleMenu.teamPlaceholders = characterSelectionManager.teamPlaceholders;
            battleMenu.selectionZone = zone;
        }
    }
}
