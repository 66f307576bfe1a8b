/*
 * This is the battle pause menu that PauseButton opens when it pauses. Continue asks PauseButton
 * to toggle back, which restores the stored time scale, then hides the menu and turns the skill
 * particles back on. Leave ends the battle as a defeat and hides the menu.
 */
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Messaging;
using Zaltanix.Rings.Battle;
using Zenject;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Tasks;

namespace Zaltanix.Rings.UI
{
    public class PauseBattleMenu:MonoBehaviour
    {
        #region INJECTS
        [Inject]
        BattleManager battleManager;
        [Inject]
        UIBattleController uiBattleController;
        #endregion

        #region SERIALIZEFIELDS
        [SerializeField] PauseButton pauseButton;
        [SerializeField] DoozyUI.UIElement uiElement;
        #endregion

        #region PUBLIC
        public void ShowMenu() {
            // Skill particles stay hidden while the menu is open and come back only through
            // Continue.
            uiElement.Show(false);
            uiBattleController.ShowSkillsParticles(false);
        }

        public void OnContinueButtonClick() {
            pauseButton.OnButtonClick();
            uiElement.Hide(false);
            uiBattleController.ShowSkillsParticles(true);
        }

        public void OnLeaveButtonClick() {
            battleManager.FinishBattle(ConfigGameplay.BATTLE_RESULT.DEFEAT);
            uiElement.Hide(false);            
        }
        #endregion

        #region PRIVATE

        #endregion
    }
}
