/*
 * Manages the row of skill buttons for the active character. ShowButtons disables every button,
 * then fills buttons in order with the skills that are visible and not blocked, and the other
 * methods apply one action to all buttons.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class UIBattleSkills : MonoBehaviour
    {
        public List<SkillBattleButton> buttons = new List<SkillBattleButton>();

        private void OnAwake()
        {
            HideButtons();
        }

        public void ShowButtons(RingsBattleCharacterController owner, List<RingsSkillModel> skills, IAssetProvider assetManager)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].Disable();
            }

            int buttonShowed = 0;
            for (int i = 0; i < skills.Count; i++)
            {
                if (skills[i].Visible && !skills[i].IsBlocked())
                {
                    // Selection follows the skill's original index, so a button is preselected
                    // only when the first skill is shown. For skills [hidden, A, B], A and B fill
                    // buttons 0 and 1 with indices 1 and 2, and none is selected. There must be at
                    // least as many buttons as shown skills.
                    bool selected = (i == 0);
                    buttons[buttonShowed].ShowSkill(owner, skills[i], i, assetManager, selected);
                    buttonShowed++;
                }
            }
        }

        public void HideButtons()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].Disable();
            }
        }

        public void PauseAllParticles()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].StopParticles();
            }
        }
        public void RestartAllParticles()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].RestartParticles();
            }
        }
    }
}
