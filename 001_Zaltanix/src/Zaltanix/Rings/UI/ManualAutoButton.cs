/*
 * Toggles a battle between manual and automatic play and remembers the choice per campaign
 * chapter. SetManualAutoByChapterTemple sets the starting mode: arena battles always start manual,
 * and others read the saved flag. In AR battles the button only shows an info element for two
 * seconds. While the tutorial runs, the text is dimmed and the toggle does nothing.
 */
using Zaltanix.Rings.Battle;
using System.Collections;
using TMPro;
using UnityEngine;
using zaltanix.corebase;
using zaltanix.corebase.user;
using DG.Tweening;
using Zenject;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Tasks;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
	public class ManualAutoButton : MonoBehaviour
	{
		//=========================
		// Dependency Injection
		//=========================
		[Inject] private BattleManager battleManager;
		[Inject] private UIBattleController uiBattleController;

		//=========================
		// Serializable fields
		//=========================
		[SerializeField] private TextMeshProUGUI autoManualText;
		[SerializeField] private DoozyUI.UIElement infoARAuto;

		//=========================
		// Unity Callbacks
		//=========================
		private void Awake() 
		{
			if(TaskInitTutorial.TutorialRunnig)
            {
				autoManualText.color = new Color(1f, 1f, 1f, 0.5f);
			}
            else
            {
				autoManualText.color = new Color(1f, 1f, 1f, 1f);
			}
		}

		//=========================
		//UI Callbacks
		//=========================

		/// <summary>
		/// hides the AR auto info after a delay
		/// </summary>
		IEnumerator HideInfo()
        {
			yield return new WaitForSeconds(2f);
			infoARAuto.Hide(false);
		}

		public void OnManualAutoButton() 
        {
			if (battleManager.GetBattleConfig().isAR)
            {
				infoARAuto.Show(false);
				// Stopping first restarts the two-second timer on repeated presses.
				StopCoroutine("HideInfo");
				StartCoroutine("HideInfo");
			} 
			else
            {
				SetManualAutoButton();             
			}
		}

		/// <summary>
		/// forceManual true switches to manual and false to automatic; with no value the current
		/// mode is flipped.
		/// </summary>
		private void SetManualAutoButton(bool? forceManual = null)
		{
			if (TaskInitTutorial.TutorialRunnig)
				return;

			bool autoBool = battleManager.GetBattleConfig().automaticBattle;
			if (forceManual.HasValue)
			{
				autoBool = forceManual.Value;
			}

			if (autoBool)
			{
				battleManager.SetBattleAutomaticMode(false);

				// In manual mode the label shows the auto text; in automatic mode it shows the
				// manual text.
				SetAutomaticBattleText();
				SaveManualAutoByChapterTemple(false);
			}
			else
			{
				SetManualBattleText();

				RingsBattleCharacterController currentCharacter = battleManager.GetCurrentTurnCharacter();
				if (currentCharacter != null)
				{
					// A character already waiting for a skill choice is given one at once, so its
					// turn carries on automatically.
					if (currentCharacter.waitingForSkillFlag)
					{
						battleManager.SetBattleAutomaticMode(true, true);
						currentCharacter.SelectSkillToLaunch();
					}
					else
					{
						battleManager.SetBattleAutomaticMode(true);
					}
				}
				else
				{
					battleManager.SetBattleAutomaticMode(true, true);
				}

				SaveManualAutoByChapterTemple(true);
				// Skill buttons and target arrows are removed when automatic mode starts.
				uiBattleController.HideSkillsButtons();
				uiBattleController.UnloadArrows();
			}
		}

		private void SetAutomaticBattleText()
		{
			autoManualText.text = Language.Get("BA_AUTO_BUTTON", "BATTLE");
		}

		private void SetManualBattleText()
		{
			autoManualText.text = Language.Get("BA_MANUAL_BUTTON", "BATTLE");
		}

		public void SetManualAutoByChapterTemple()
		{
			if (battleManager.GetBattleConfig().battleType == BattleType.ARENA)
			{
				SetManualAutoButton(true);
			}
			else
			{
				string chapterName = battleManager.GetBattleConfig().chapterName;
				if (PlayerPrefsX.GetBool("AutomaticBattle" + chapterName))
				{
					SetManualAutoButton(false);
				}
				else
				{
					SetManualAutoButton(true);
				}
			}
		}

		private void SaveManualAutoByChapterTemple(bool auto)
        {
			// Arena choices are never saved, which matches their forced manual start.
			if (battleManager.GetBattleConfig().battleType != BattleType.ARENA)
			{
				PlayerPrefsX.SetBool("AutomaticBattle" + battleManager.GetBattleConfig().chapterName, auto);
			}
		}
	}
}
