/*
 * Drives the battle HUD: level and wave labels, the progress bar, the boss health bar, the skill
 * buttons, and the flow of choosing a skill and its targets. A skill pick arrives through
 * SkillButtonSelected, which shows the skill's description, places the characters, collects
 * candidate targets and loads one arrow per target. OnCharacterChoosen then builds an EffectTarget
 * and hands the skill to its owner. The selected owner and skill are kept in fields between those
 * two calls, and UnloadArrows returns the arrows to BattleCanvas and marks the candidates
 * unselectable again. Timed waits are divided by the battle speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Utils;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class UIBattleController : MonoBehaviour
    {
        [Inject]
        private BattleManager battleManager;

        /// <summary>
        /// Set in Awake to the instance that awoke last; OnCharacterChoosen also goes through this
        /// field.
        /// </summary>
        public static UIBattleController _instance;
        public GameObject progressBarPlaceholder;

        [SerializeField]
        private GameObject levelNameGO;

        [SerializeField]
        private HealthBar bossHealthGO;

        [SerializeField]
        private ProgressBar progressBar;

        [SerializeField]
        private DoozyUI.UIElement newWaveBanner;

        [SerializeField]
        private TextMeshProUGUI newWaveText;

        [SerializeField]
        private UIBattleSkills battleSkills;

        [SerializeField]
        private SkillDescriptionPanel skillDescriptionPanel;

        [SerializeField]
        private TextMeshProUGUI campaingText;

        [SerializeField]
        private TextMeshProUGUI waveText;

        [SerializeField]
        private BuffInfoMenu buffInfoMenu;

        [SerializeField]
        private ManualAutoButton manualAutoButton;

        [SerializeField]
        private GameObject ARTouchLabel;

        [Inject]
        private IAssetProvider assetManager;

        /// <summary>
        /// These hold the owner and skill from the latest SkillButtonSelected. OnCharacterChoosen
        /// needs both, and SkillButtonUnSelected clears them.
        /// </summary>
        private RingsBattleCharacterController skillTurnOwner;
        private RingsSkillModel skillModelSelected;

        /// <summary>
        /// Guards UnloadArrows so that arrows are unloaded and targets reset only once for each
        /// ShowArrows.
        /// </summary>
        private bool arrowsAreVisible;
        private List<ArrowButtonWidget> arrows = new List<ArrowButtonWidget>();
        private List<RingsBattleCharacterController> targetCharactersForSelectedSkill = new List<RingsBattleCharacterController>();

        private void Awake()
        {
            _instance = this;
        }

        public void Initialize()
        {
            if (progressBar != null)
            {
                progressBar.Show();
            }
            // In automatic battles the skill buttons are hidden from the start.
            if (battleManager.GetBattleConfig().automaticBattle)
            {
                HideSkillsButtons();
            }

            skillDescriptionPanel.Initialize();
            SetLevelNameWidget();
            manualAutoButton.SetManualAutoByChapterTemple();
        }

        public void SetBossMode(bool isBoss)
        {
            bossHealthGO.gameObject.SetActive(isBoss);
            levelNameGO.gameObject.SetActive(!isBoss);
        }

        private void SetLevelNameWidget()
        {
            // Level names with exactly three underscore-separated parts are treated as campaign
            // levels. For "a_b_7", the campaign label becomes the uppercased localized level text
            // plus " 7 - ", and the wave label is filled in after it. Any other shape gets the
            // arena label and an empty wave label.
            string[] splitName = battleManager.GetBattleConfig().levelName.Split('_');
            if(splitName.Length == 3)
            {
                string waveNumber = splitName[2];
                string campaignName = splitName[0];
                campaingText.text = LanguageWrapper.Get("BA_LEVEL_TEXT", "BATTLE").ToUpper() + " " + waveNumber + " - ";
                UpdateWaveText();
            }
            else
            {
                waveText.text = string.Empty;
                campaingText.text = LanguageWrapper.Get("BA_ARENA_TEXT", "BATTLE");
            }
        }

        private void UpdateWaveText()
        {
            // The wave index is zero-based, so index 0 is shown as wave 1.
            waveText.text = LanguageWrapper.Get("BA_WAVE_TEXT", "BATTLE") + " " + (battleManager.GetCurrentWaveIndex() + 1).ToString();
        }

        public void Clear()
        {
            progressBar.Clear();
        }

        public ProgressBar GetProgressBar()
        {
            if (progressBar == null)
            {
                // This logs an error but still returns the null reference.
                Debug.LogError("#UIBattleController# Error trying to access the progress bar before being initialized");
            }
            return progressBar;
        }

        public void UpdateProgressbar(Action callback = null)
        {
            // Without a callback nothing happens. With one, the callback runs after 0.5 s divided
            // by the battle speed, for example 0.25 s at speed 2.
            if (callback != null)
            {
                StartCoroutine("WaitAndExecuteCallback", callback);
            }
        }

        public void UpdateProgressBarById(string id)
        {
            progressBar.UpdateProgress(id);
        }

        public void ConfigureSkillsButtons(string id)
        {
            RingsBattleCharacterController character = battleManager.GetActiveCharacterById(id);
            if (character != null)
            {
                List<RingsSkillModel> skills = character.GetSkillsList();
                battleSkills.ShowButtons(character, skills, assetManager);
            }
            else
            {
                Debug.LogError("No se pueden configurar los botones para el personaje " + id + " porque no existe.");
            }
        }

        public void SkillButtonSelected(SkillBattleButton selectedButton, RingsSkillModel skillModel, RingsBattleCharacterController owner,int pos)
        {
            skillTurnOwner = owner;
            skillModelSelected = skillModel;
            // The description is shown even for skills that cannot be aimed, because it comes
            // before the cooldown and passive checks.
            skillDescriptionPanel.ShowDescription(skillModelSelected.Id);
            // Arrows from a previous selection are unloaded before new ones are built.
            UnloadArrows();
            foreach (SkillBattleButton button in battleSkills.buttons)
            {
                if (button != selectedButton)
                {
                    button.UnSelect();
                }
            }

            // Skills on cooldown and passive skills stop here, so no targets are collected and no
            // arrows appear.
            if (skillModelSelected.Cooldown > 0 || skillModelSelected.IsPassiveSkill)
            {
                return;
            }

            // Only the first effect controller decides the target type, the element and where
            // characters are placed. With no effect controllers the list stays empty and the
            // target type stays CUSTOM, so ShowArrows shows no arrows.
            targetCharactersForSelectedSkill.Clear();
            EffectTargetType target = EffectTargetType.CUSTOM;
            ELEMENT_TYPE element = ELEMENT_TYPE.NONE;
            if (skillModelSelected.EffectControllers.Count > 0)
            {
                var effectController = skillModelSelected.EffectControllers[0].GetModel().EffectTargetType;
                // Team-targeting types put characters back in their original positions; every
                // other type uses the local skill positions.
                if (EffectTargetTypeSetCharacterInOriginalPositions(effectController))
                {
                    battleManager.SetCharactersOriginalPositions();
                }
                else
                {
                    battleManager.SetCharactersLocalSkillPositions();
                } 
                target = skillModelSelected.EffectControllers[0].GetModel().EffectTargetType;
                element = skillModelSelected.EffectControllers[0].GetModel().ElementType;
                targetCharactersForSelectedSkill = battleManager.GetAllCharactersByTargetType(owner.ID, target, element);
            }

            if (targetCharactersForSelectedSkill != null)
            {
                // A provoked owner may aim enemy skills only at its provoker, so the candidate
                // list is replaced by that single character.
                if (owner.GetProvoker() != null)
                {
                    if (target == EffectTargetType.ENEMY || target == EffectTargetType.ENEMY_RND)
                    {
                        targetCharactersForSelectedSkill = new List<RingsBattleCharacterController>();
                        targetCharactersForSelectedSkill.Add(owner.GetProvoker());
                    }
                }
                ShowArrows(target, element);
            }
            else
            {
                // A null target list skips the arrows and chooses the skill at once, with no
                // explicit target.
                OnCharacterChoosen();
            }
        }

        /// <summary>
        /// Returns true only for TEAM, TEAM_ALL and TEAM_RND; the TEAM_ELEMENT variants return
        /// false.
        /// </summary>
        private bool EffectTargetTypeSetCharacterInOriginalPositions(EffectTargetType eTargetType)
        {
            if (eTargetType == EffectTargetType.TEAM || eTargetType == EffectTargetType.TEAM_ALL || eTargetType == EffectTargetType.TEAM_RND)
            {
                return true;
            }
            return false;
        }

        public void SkillButtonUnSelected(SkillBattleButton selectedButton, RingsSkillModel skillModel)
        {
            skillDescriptionPanel.HideDescription();
            UnloadArrows();
            skillTurnOwner = null;
            skillModelSelected = null;
        }

        private void SetCharacterSelectableState(CharacterSelectableState state)
        {
            for(int i = 0; i < targetCharactersForSelectedSkill.Count; i++)
            {
                targetCharactersForSelectedSkill[i].SetCharacterSelectableState(state);
            }
        }

        /// <summary>
        /// Marks every candidate as selectable and loads an arrow for each candidate from
        /// BattleCanvas. The element comparison between owner and target is computed for every
        /// arrow except with TEAM, which always counts as STRONGER. All team types, including the
        /// element ones, use the automatic-arrow style.
        /// </summary>
        private void ShowArrows(EffectTargetType eTargetType,ELEMENT_TYPE element)
        {
            arrowsAreVisible = true;
            SetCharacterSelectableState(CharacterSelectableState.SELECTABLE);
            arrows.Clear();
            for (int i = 0; i < targetCharactersForSelectedSkill.Count; i++)
            {
                var arrow = BattleCanvas._instance.Load<ArrowButtonWidget>();
                ConfigGameplay.ELEMENT_COMPARISION result;
                if (eTargetType != EffectTargetType.TEAM)
                {
                    result = ConfigGameplay.CompareElements(skillTurnOwner.GetElementType(), targetCharactersForSelectedSkill[i].GetElementType());
                }
                else
                {
                    result = ConfigGameplay.ELEMENT_COMPARISION.STRONGER;
                }

                bool showAutomaticArrow = (eTargetType == EffectTargetType.TEAM || eTargetType == EffectTargetType.TEAM_ALL
                                          || eTargetType == EffectTargetType.TEAM_RND || eTargetType == EffectTargetType.TEAM_ELEMENT
                                          || eTargetType == EffectTargetType.TEAM_ELEMENT_ALL);
                if (eTargetType == EffectTargetType.TEAM_ELEMENT || eTargetType == EffectTargetType.TEAM_ELEMENT)//Si no pone el doble el warning no deja compilar
                {
                    // For TEAM_ELEMENT, only candidates whose element matches the skill's element
                    // get their arrow shown and tracked in the list.
                    if (targetCharactersForSelectedSkill[i].GetElementType() == element)
                    {
                        arrow.Show(targetCharactersForSelectedSkill[i], result, showAutomaticArrow);
                        arrows.Add(arrow);
                    }
                }
                else
                {
                    arrow.Show(targetCharactersForSelectedSkill[i], result, showAutomaticArrow);
                    arrows.Add(arrow);
                }
            }
        }

        /// <summary>
        /// An empty id means no explicit target, as when SkillButtonSelected gets a null target
        /// list, and the EffectTarget then carries an empty list. Otherwise the arrows are unloaded
        /// and the chosen character becomes the single target. This needs skillTurnOwner and
        /// skillModelSelected to have been set by SkillButtonSelected.
        /// </summary>
        public void OnCharacterChoosen(string targetId = "")
        {
            _instance.HideSkillsButtons();
            List<RingsBattleCharacterController> targets = new List<RingsBattleCharacterController>();

            if (targetId != string.Empty)
            {
                UnloadArrows();
                var target = battleManager.GetActiveCharacterById(targetId);
                targets.Add(target);
            }

            var effectTarget = new EffectTarget(skillTurnOwner, targets);
            skillTurnOwner.ChooseSKill(skillModelSelected, effectTarget);
        }

        public void UnloadArrows()
        {
            if (!arrowsAreVisible)
            {
                return;
            }
            arrowsAreVisible = false;
            if (arrows != null)
            {
                for (int i = 0; i < arrows.Count; i++)
                {
                    BattleCanvas._instance.Unload(arrows[i]);
                }
            }

            // Resets the selectable state on the same candidate list that ShowArrows marked.
            for (int i = 0; i < targetCharactersForSelectedSkill.Count; i++)
            {
                targetCharactersForSelectedSkill[i].SetCharacterSelectableState(CharacterSelectableState.NOT_SELECTABLE);
            }
        }

        public void HideSkillsButtons()
        {
            skillDescriptionPanel.HideDescription();
            battleSkills.HideButtons();
        }

        public void ShowSkillsParticles(bool show)
        {
            if (show)
            {
                battleSkills.RestartAllParticles();
            }
            else
            {
                battleSkills.PauseAllParticles();
            }
        }

        public void ShowNextWaveBanner(Action onFinish)
        {
            
            StartCoroutine("ShowNextWaveBannerRoutine", onFinish);
            UpdateWaveText();
        }

        public void BackgroundClicked()
        {
            skillDescriptionPanel.HideDescription();
        }

        IEnumerator ShowNextWaveBannerRoutine(Action onFinish)
        {
            // Fills the localized format with the one-based current wave and the total wave count,
            // for example 2 and 5 for the second of five waves.
            newWaveText.text = string.Format(LanguageWrapper.Get("BA_WAVE_OF_TEXT", "BATTLE"), (battleManager.GetCurrentWaveIndex() + 1), battleManager.GetBattleConfig().battleWaves.Count);
            newWaveBanner.Show();
            // The banner stays up for 3.5 s divided by the battle speed: 3.5 s at speed 1 and 1.75
            // s at speed 2. onFinish runs after the banner hides.
            yield return new WaitForSeconds(3.5f / battleManager.GetBattleConfig().battleSpeed);
            newWaveBanner.Hide();
            if (onFinish != null)
            {
                onFinish();
            }
        }

        public void ShowFinishBattleMenu(ConfigGameplay.BATTLE_RESULT result, Dictionary<string, DynamicCharacterPreBattleInfo> prebattleCharsInfo, zaltanix.coreserver.calls.gachas.GachaPrizesModel[] prizes)
        {
            // Characters are cleared by name after 0.1 s, while the end menu is shown and
            // navigated to in this same frame.
            battleManager.Invoke("ClearAllActiveCharacters", 0.1f);
            EndBattleMenu endBattleWindow = MenuProvider.GetMenu<EndBattleMenu>(TYPE_MENU.EndBattleMenu);
            endBattleWindow.Show(result, prebattleCharsInfo, prizes);
            MenuProvider.GoNextMenu(endBattleWindow);
        }

        public void ShowBuffInfoMenu(GameObject target, Gameplay.Buff.Buff buff)
        {
            buffInfoMenu.Show(target, buff, assetManager);
        }

        public HealthBar GetBossHealbar()
        {
            return bossHealthGO;
        }

        IEnumerator WaitAndExecuteCallback(Action callback)
        {
            yield return new WaitForSeconds(0.5f / battleManager.GetBattleConfig().battleSpeed);
            callback();
        }
    }
}
