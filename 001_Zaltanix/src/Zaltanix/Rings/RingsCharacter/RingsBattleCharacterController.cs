/*
 * Represents one battle participant: it holds the character's model, view, buffs, turn progress
 * and provoker, and drives its part of each turn. ExecuteTurnStart updates buffs, registers the
 * character with the skill manager, enqueues TURN passives and starts passive processing.
 * PassivesFinished then asks either the AI or the skill buttons for a choice, and ChooseSKill
 * enqueues that skill and calls ExecuteSelectedSkills, which lowers cooldowns, resets progress and
 * starts skill processing. Damage and buffs arrive through ApplyDamage, CreateBuff and AddBuff,
 * and these fire passive triggers on both sides. Death happens in two steps: an HP subscription
 * marks DEAD_IN_CURRENT_SKILL, and PreTurnFinished later calls KillCharacter on the characters the
 * battle manager reports. The bus subscription made in Enable is removed again in Die or Destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.Gameplay.CharacterStats;
using Zaltanix.Messaging;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.RPG.TurnManager;
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.ExtensionMethods;
using UniRx;

namespace Zaltanix.Rings.RingsCharacter
{
    /// <summary>
    /// Turn-based character built over a model and a view; it is disposable because the constructor
    /// opens a subscription on the HP stat.
    /// </summary>
    public class RingsBattleCharacterController : TurnBasedCharacter, IDisposable
    {
        Battle.BattleManager battleManager;
        CharacterState characterState;
        /// <summary>
        /// Starts at NOT_SELECTABLE, so OnClickView ignores clicks until
        /// SetCharacterSelectableState opens it; ChooseSKill closes it again.
        /// </summary>
        CharacterSelectableState characterSelectableState = CharacterSelectableState.NOT_SELECTABLE;
        /// <summary>
        /// Passed as the amount to RemoveBuff when a defense debuff strips shield buffs in AddBuff.
        /// </summary>
        public const int INFINITE_TURN_NUMBER = 100;
        RingsBattleCharacterModel model;
        public RingsBattleCharacterView view;
        BuffController buffController;
        /// <summary>
        /// Turn progress; both SetProgress overloads clamp it to the range 0 to
        /// TurnManager.MAX_PROGRESS and copy it into the turn manager.
        /// </summary>
        private float progress;
        private BattlePlayer owner;
        /// <summary>
        /// True while a local player is expected to pick a skill from the UI; set in
        /// SelectSkillToLaunch and cleared when the AI picks or when ChooseSKill runs.
        /// </summary>
        public bool waitingForSkillFlag;

        IMessageBus bus;
        IObservable<float> hpOnValueChange;
        /// <summary>
        /// The HP subscription from the constructor; Dispose ends it.
        /// </summary>
        IDisposable disposableOnCharacterDie;
        private ModelFactory modelFactory;
        private StatModifierFactory statFactory;
        private SkillManager skillManager;
        /// <summary>
        /// The character whose PROVOKED buff is on this one; set in AddBuff and cleared in
        /// DeleteBuff, MessageEnemyDead, or lazily in GetProvoker.
        /// </summary>
        private RingsBattleCharacterController provoker;
        private RingsGameConfig ringsGameConfig;
        /// <summary>
        /// Lets the work in PreTurnFinished run once per turn; ExecuteTurnStart resets it.
        /// </summary>
        private bool _buffsProcessed;
        /// <summary>
        /// Multicast delegate combined and split through SubscribeOnClickView and
        /// DesubscribeOnClickView.
        /// </summary>
        private Action clickViewCallback;

        public RingsBattleAIController AIController
        {
            private set;
            get;
        }

        /// <summary>
        /// Stores the collaborators, creates its own BuffController and StatModifierFactory, starts
        /// the character ALIVE and creates its AI controller.
        /// </summary>
        public RingsBattleCharacterController(BattleManager battleManager, BattlePlayer owner, RingsBattleCharacterModel character, ModelFactory modelFactory, SkillManager skillExecutor, RingsBattleCharacterView view, IMessageBus messageDispatcher)
        {
            this.battleManager = battleManager;
            this.owner = owner;
            this.model = character;
            this.modelFactory = modelFactory;
            this.bus = messageDispatcher;
            this.skillManager = skillExecutor;
            this.buffController = new BuffController();
            this.view = view;
            this.characterState = CharacterState.ALIVE;
            this.statFactory = new StatModifierFactory();

            AIController = new RingsBattleAIController(battleManager, this);

            // Each HP value at or below zero only marks DEAD_IN_CURRENT_SKILL; the real kill, with
            // its DEAD trigger and battle-manager notice, waits for PreTurnFinished.
            disposableOnCharacterDie = this.model.GetStat(StatType.HP)
                                          .Where(x => x <= 0)
                                          .Subscribe(x =>
            {
                SetCharacterAsDead();
            });

            // Resolved from the global Zenject project container instead of being passed in; only
            // ApplyDamage reads it, for the debug fixed-damage override.
            ringsGameConfig = Zenject.ProjectContext.Instance.Container.Resolve<RingsGameConfig>();
        }

        public CharacterState CharacterState { get { return characterState; } }
        public CharacterSelectableState CharacterSelectableState { get { return characterSelectableState; } }
        public void SetCharacterSelectableState(CharacterSelectableState state)
        {
            this.characterSelectableState = state;
        }

        /// <summary>
        /// Reads and writes the model's Id, which is the key used for the turn manager, the
        /// progress bars and the death checks in MessageEnemyDead.
        /// </summary>
        public string ID
        {
            get
            {
                return this.model.Id;
            }
            set
            {
                this.model.Id = value;
            }
        }
        public string StaticID { get { return model.StaticId; } }

        public List<Buff> Buffs { get { return this.buffController.GetBuffs(); } }

        /// <summary>
        /// An empty or null id is only logged; the lookup still runs, so the result depends on how
        /// the skills collection handles that id.
        /// </summary>
        internal RingsSkillModel GetSkillById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Debug.LogError("SKILL con ID null del personaje " + StaticID);
            }
            return this.model.skillsCollection.GetSkillById(id);
        }

        public float GetProgress()
        {
            return this.progress;
        }

        /// <summary>
        /// Drops a stale provoker lazily: if the PROVOKED buff has gone (for example by expiring in
        /// UpdateBuffs) while provoker is still set, it is forgotten and null is returned.
        /// </summary>
        public RingsBattleCharacterController GetProvoker()
        {
            if (provoker != null)
            {
                if (!this.buffController.HasBuff(EffectType.PROVOKED))
                {
                    provoker = null;
                }
            }
            return provoker;
        }

        public CLASS_TYPE GetClassType()
        {
            return model.ClassType;
        }

        public ELEMENT_TYPE GetElementType()
        {
            return model.ElementType;
        }

        public bool HasStat(StatType type)
        {
            return this.model.HasStat(type);
        }

        public float GetStatValue(StatType type)
        {
            return this.model.GetStat(type).GetCurrentValue();
        }

        public float GetStatBaseValue(StatType type)
        {
            return model.GetStat(type).GetBaseValue();
        }

        public float GetAgility()
        {
            return model.GetStat(RingsStatType.AGI).GetCurrentValue();
        }

        /// <summary>
        /// Subscribes MessageEnemyDead to character-death messages; Die and Destroy remove it.
        /// </summary>
        public void Enable()
        {
            this.AIController.Enable();
            this.view.Enable();

            bus.Subscribe<MessageCharacterDead>(MessageEnemyDead);
        }

        /// <summary>
        /// Overwrites progress and clamps it, so a value such as -5 becomes 0. Any consumeSkill
        /// other than the default -1 skips the progress-bar refresh.
        /// </summary>
        public void SetProgress(float progress, int consumeSkill = -1)
        {
            var old = this.progress;
            this.progress = progress;
            this.progress = Mathf.Clamp(this.progress, 0f, TurnManager.MAX_PROGRESS);
            battleManager.tm.SetCharacterProgress(ID, this.progress, false);

            // ExecuteSelectedSkills passes 1 here, so the reset to zero reaches the turn manager
            // at once but the bar only shows it when TurnFisnihed refreshes it.
            if (consumeSkill != -1)
            {
                return;
            }
            UIBattleController._instance.UpdateProgressBarById(ID);
        }

        /// <summary>
        /// With percentage true the value is a fraction of MAX_PROGRESS added to the current
        /// progress: 0.25 adds a quarter of the bar, and a negative fraction lowers it. With false
        /// it is an absolute value. Either way the result is clamped.
        /// </summary>
        public void SetProgress(float progress, bool percentage)
        {
            var old = this.progress;
            if (percentage)
            {
                this.progress += (progress * TurnManager.MAX_PROGRESS);
            }
            else
            {
                this.progress = progress;
            }
            this.progress = Mathf.Clamp(this.progress, 0f, TurnManager.MAX_PROGRESS);
            Debug.Log("#PROGRESS# ---- PERCENTAGE BY SKILL   " + ID + "  FROM " + old + "  TO " + this.progress);

            battleManager.tm.SetCharacterProgress(ID, this.progress,false);

            UIBattleController._instance.UpdateProgressBarById(ID);
        }

        public void SetMaxProgress()
        {
            Debug.Log("#PROGRESS# ---- MAX PROGRESS");
            // With one argument this resolves to the overload whose consumeSkill defaults to -1,
            // so the progress bar is refreshed.
            this.SetProgress(TurnManager.MAX_PROGRESS);
        }

        public int GetLevel()
        {
            return this.model.Level;
        }

        public bool IsStunned()
        {
            return this.buffController.HasBuff(EffectType.STUN);
        }

        /// <summary>
        /// Fires BATTLE_START passives with the character itself as the only target.
        /// </summary>
        public void InitializeForBattle()
        {
            var target = new EffectTarget(this, new List<RingsBattleCharacterController>() { this }, 0);
            ExecuteTrigger(SkillTriggerType.BATTLE_START, target);
        }

        public void Revive()
        {
            characterState = CharacterState.ALIVE;
        }

        /// <summary>
        /// Adds HP equal to base HP times ConfigGameplay.NEW_WAVE_HP_RECOVERY; for example a base
        /// of 1000 and a factor of 0.2 would add 200.
        /// </summary>
        public void PrepareToNewWave()
        {
            StatModifier m = statFactory.CreateAddModifier(StatType.HP, "hp+20", (model.GetStat(StatType.HP).GetBaseValue() * ConfigGameplay.NEW_WAVE_HP_RECOVERY), false, EStatValueType.BASIC_TYPE);
            this.ApplyStatModifier(m);

        }

        /// <summary>
        /// Buffs are updated before the stun check, so a stun that runs out in UpdateBuffs no
        /// longer blocks this turn. The turn owner is set before any skill is enqueued.
        /// </summary>
        public void ExecuteTurnStart()
        {
            _buffsProcessed = false;
            if(view != null)
            {
                bus.Notify<StartTurnEvent>(new StartTurnEvent(this.view.gameObject));
                view.PlayTurnParticles();
            }

            PrintLogOfSkillsState();

            buffController.UpdateBuffs();

            skillManager.SetTurnOwner(this);

            // A dead character chooses nothing; it goes straight to ExecuteSelectedSkills, so
            // cooldowns still drop and anything already queued is processed.
            if (characterState == CharacterState.DEAD)
            {
                this.ExecuteSelectedSkills();
                return;
            }

            // A stunned character skips the TURN trigger and skill selection in the same way.
            if (this.IsStunned())
            {
                Debug.Log("#Stunned# " + view.name);
                this.ExecuteSelectedSkills();
                return;
            }

            // Enqueues TURN passives, then starts passive processing; skill choice follows through
            // PassivesFinished.
            EffectTarget target = new EffectTarget(this, new List<RingsBattleCharacterController>() { this }, 0);
            this.ExecuteTrigger(SkillTriggerType.TURN, target);

            this.skillManager.StartProcessingPassiveSkills();
        }

        public void PassivesFinished()
        {
            this.SelectSkillToLaunch();
        }

        /// <summary>
        /// Este es el que debe ejecutarse cuando el personaje termina de procesar todos los efectos de las habilidades que ejecuta
        /// Ejecutar las skills ya seleccionadas
        /// </summary>
        public void ExecuteSelectedSkills()
        {
            // This runs after the chosen skill has been enqueued and its cooldown reset, and
            // before the skill manager starts processing.
            this.DecreaseCoolDownForSkills();
            // The second argument 1 holds back the progress-bar refresh until TurnFisnihed.
            this.SetProgress(0f, 1);
            this.skillManager.StartProcessingSkills();
        }

        private void DecreaseCoolDownForSkills()
        {
            model.skillsCollection.DecreaseCoolDown();
        }

        /// <summary>
        /// Determina cual skill es la que se va a lanzar
        /// </summary>
        public void SelectSkillToLaunch()
        {
            // The AI chooses when the battle is automatic or the owner is not local; otherwise the
            // skill buttons are configured for this ID and the character waits for ChooseSKill.
            if (battleManager.GetBattleConfig().automaticBattle || !owner.local)
            {
                this.waitingForSkillFlag = false;
                this.AIController.SelectSkill();
            }
            else
            {
                this.waitingForSkillFlag = true;
                UIBattleController._instance.ConfigureSkillsButtons(ID);
            }
        }

        /// <summary>
        /// Cuando el juegador le da click a una skill o cuando la IA la decide, este seria el que debe ejecutarse para encolar una skill 
        /// </summary>
        /// <param name="skillModel"></param>
        /// <param name="effectTarget"></param>
        private void PrepareSkillToBeEnqueued(RingsSkillModel skillModel, EffectTarget effectTarget)
        {
            // Marks the skill as used and resets its cooldown, so a triggered passive is held back
            // by the Cooldown == 0 check in ExecuteTrigger until its cooldown is back at zero.
            EnqueueSkillInSkillManager(skillModel, effectTarget);

            skillModel.HasBeenUsed = true;
            skillModel.ResetCooldown();
        }

        public void EnqueueNonCharacterSkill(RingsBattleCharacterController fromCharacter, string skillId, EffectTarget effectTarget)
        {

            // Looks in this character's own skills first; if the id is not there, the model
            // factory builds the skill with a null second argument. Either way fromCharacter is
            // the caster, and the cooldown and HasBeenUsed stay untouched.
            var currentSkillModel = this.model.skillsCollection.GetSkillById(skillId);
            if (currentSkillModel == null)
            {
                currentSkillModel = this.modelFactory.GetSkillModel(skillId, null);
            }

            this.skillManager.EnqueueSkill(fromCharacter, currentSkillModel, effectTarget);
        }

        public void EnqueueCharacterSkill(RingsBattleCharacterController fromCharacter, RingsSkillModel skillModel, EffectTarget effectTarget)
        {
            // Passes the skill straight to the skill manager without changing its cooldown or
            // usage flag.
            this.skillManager.EnqueueSkill(fromCharacter, skillModel, effectTarget);
        }

        private void EnqueueSkillInSkillManager(RingsSkillModel skillModel, EffectTarget effectTarget)
        {
            skillModel.ResetCooldown();
            this.skillManager.EnqueueSkill(this, skillModel, effectTarget);
        }

        public List<RingsSkillModel> GetSkillsList()
        {
            return this.model.skillsCollection.Skills;
        }

        public RingsSkillModel GetSkillByName(string skillName)
        {
            // Linear search comparing each skill's Id with the given name; returns the first match
            // or null.
            for (int i = 0; i < this.model.skillsCollection.Skills.Count; i++)
            {
                if (this.model.skillsCollection.Skills[i].Id == skillName)
                    return this.model.skillsCollection.Skills[i];
            }

            return null;
        }

        public RingsSkillModel GetSkillBasicAttack()
        {
            // Returns the first skill flagged as a basic attack, or null if there is none.
            for (int i = 0; i < this.model.skillsCollection.Skills.Count; i++)
            {
                if (this.model.skillsCollection.Skills[i].IsBasicAttack)
                    return this.model.skillsCollection.Skills[i];
            }

            return null;
        }

        private void PrintLogOfSkillsState()
        {
            // Without a view there is no name to log, so nothing is written.
            if (this.view == null)
                return;

            var allSkillsText = "#Turn# <color=green>=>>> TURN STARTED FOR CHARACTER " + view.name + "</color>";
            foreach (RingsSkillModel skill in GetSkillsList())
            {
                allSkillsText += skill.IsPassiveSkill ? "\n PASSIVE skill: " : "\n ACTIVE skill: ";
                allSkillsText += "[" + skill.Id + " | " + skill.Cooldown + "]\n";
            }

            Debug.Log(allSkillsText);

        }

        //ONLY TO OTHER CHARACTERS
        /// <summary>
        /// Aplica buff a otro personaje
        /// </summary>
        /// <param name="skillResultTarget"></param>
        public void CreateBuff(RingsBattleCharacterController from, SkillResultTarget skillResultTarget)
        {
            // A debuff that ConfigGameplay.CanApplyDebuff rejects marks the result FAILED and
            // returns before the buff is created and before the stun trigger.
            bool isDebuff = Buff.IsEffectADebuff(skillResultTarget.effectType);

            if (isDebuff && !ConfigGameplay.CanApplyDebuff(from, skillResultTarget.target))
            {
                skillResultTarget.resultType = SkillResultSuccess.FAILED;
                Debug.Log("#Buff# Create buff failed from  <color=cyan>" + from.view.name + "</color>  to  <color=green>" + skillResultTarget.target.view.name + "</color>  type <color=cyan>" + skillResultTarget.effectType + "</color>");
                return;
            }

            // The buff is built for skillResultTarget.target, but the capacity check and the
            // storage in AddBuff go through this controller.
            Buff buff = BuffFactory.CreateBuff(statFactory, skillResultTarget.target, skillResultTarget.effectType, skillResultTarget.duration, skillResultTarget.initialDelay, 0, skillResultTarget.amount, skillResultTarget.amountInPercentage, from);

            if (CanIAddThisBuff(buff))
            {
                AddBuff(buff, skillResultTarget, from);
            }

            //EJECUTAR TRIGGER ON STUN
            if (skillResultTarget.effectType == EffectType.STUN)
            {
                var target = new EffectTarget(this, new List<RingsBattleCharacterController>() { this }, 0);
                this.ExecuteTrigger(SkillTriggerType.STUNNED, target);
            }
        }

        public void AddBuff(Buff buff, SkillResultTarget skillResultTarget, RingsBattleCharacterController from)
        {
            // HasStat is checked first so that GetStatValue is only read for characters that have
            // the stat; any nonzero value drops the debuff without notice.
            if (Buff.IsEffectADebuff(buff.EffectType) && this.HasStat(RingsStatType.INMUNE_TO_DEBUFF))
            {
                if (GetStatValue(RingsStatType.INMUNE_TO_DEBUFF) != 0)
                {
                    return;
                }
            }
            this.buffController.AddBuff(buff);
            this.view.AddBuff(buff);

            // A provoke remembers its caster, which GetProvoker and MessageEnemyDead rely on.
            if (skillResultTarget.effectType == EffectType.PROVOKED)
            {
                this.SetProvokedByCharacter(from);
            }
            // A defense debuff also removes shield buffs, with INFINITE_TURN_NUMBER as the amount.
            if (buff.EffectType == EffectType.DEFENSE_DEBUFF)
            {
                if (HasBuff(EffectType.SHIELD_BUFF))
                {
                    RemoveBuff(INFINITE_TURN_NUMBER, EffectType.SHIELD_BUFF);
                }
            }
        }

        public void DeleteBuff(Buff buff)
        {
            this.buffController.DeleteBuff(buff);

            // Only this path and MessageEnemyDead clear the provoker; RemoveBuff,
            // RemoveRandomBuffs and RemoveAllBuffs do not, which is why GetProvoker also checks
            // the buff itself.
            if (buff.EffectType == EffectType.PROVOKED)
            {
                this.RemoveProvokedByCharacter();
            }
        }

        /// <summary>
        /// Le aplica un stat modifier a otro caracter
        /// </summary>
        /// <param name="skillResultTarget"></param>
        public void CreateApplyDirectBuff(RingsBattleCharacterController from, SkillResultTarget skillResultTarget)
        {
            // Applies the prepared modifier straight to the target, with no debuff gate and no
            // buff bookkeeping; the from argument is not read.
            skillResultTarget.target.ApplyStatModifier(skillResultTarget.statModifier);
        }

        private bool CanIAddThisBuff(Buff buff)
        {
            return this.buffController.CanIAddThisBuff(buff);
        }

        public void RemoveRandomBuffs(int amount, BuffType buffType)
        {
            this.buffController.RemoveRandomBuffs(amount, buffType);
        }

        public void RemoveBuff(int amount, EffectType effectType)
        {
            this.buffController.RemoveBuff(amount, effectType);
        }

        public bool HasBuff(EffectType _type)
        {
            return buffController.HasBuff(_type);
        }

        public bool HasAnyDebuff()
        {
            return buffController.HasAnyDebuff();
        }

        public bool HasAnyBuff()
        {
            return buffController.HasAnyBuff();
        }

        private void SetProvokedByCharacter(RingsBattleCharacterController provoker)
        {
            this.provoker = provoker;
        }

        private void RemoveProvokedByCharacter()
        {
            this.provoker = null;
        }

        public void ExecuteTrigger(SkillTriggerType triggerType, EffectTarget effectTarget)
        {
            // A DEAD character answers only the DEAD trigger; a DEAD_IN_CURRENT_SKILL character
            // still answers every trigger.
            if (this.characterState == CharacterState.DEAD)
            {
                if (triggerType != SkillTriggerType.DEAD)
                {
                    return;
                }
            }
            // Every passive with a matching trigger and zero cooldown is enqueued, in collection
            // order, so one trigger can queue several passives.
            foreach (RingsSkillModel skill in model.skillsCollection.GetPassiveSkills())
            {
                //Skill has the trigger and also is ready to use 
                if (skill.TriggerType == triggerType && skill.Cooldown == 0)
                {
                    Debug.Log("#PassiveSkill#  Passive " + skill.Id + " enqueded");
                    this.PrepareSkillToBeEnqueued(skill, effectTarget);
                }
            }
        }

        public void ApplyStatModifier(StatModifier statModifier)
        {
            Debug.Log("#StatModified#  " + ID + "  StatModifierApplied: " + statModifier.type + "  = " + statModifier.GetValue());

            // Stat changes, damage included, go through this call, so a drop in HP that fires the
            // HP subscription happens here.
            this.model.AddModifier(statModifier);
        }

        public void RemoveStatModifier(StatModifier statModifier)
        {
            this.model.RemoveModifier(statModifier);
        }

        /// <summary>
        /// Envio el daño a calcular
        /// </summary>
        /// <param name="damageAmount"></param>
        public void ApplyDamage(RingsBattleCharacterController from, RingsBattleCharacterController to, string effectName, float damageAmount, SkillResultIsCritical critical)
        {
            //base damage
            float fineDamage = ConfigGameplay.CalculateFinalDamage(damageAmount, 0f, from.GetElementType(), to);

            // Damage comes from ConfigGameplay using the raw amount, the attacker's element and
            // the target; only in debug builds can the config replace it with a fixed value.
            if (Debug.isDebugBuild)
            {
                if (ringsGameConfig.SetFixedDamage)
                {
                    fineDamage = ringsGameConfig.FixedDamageValue;
                }
            }

            // The subtracting HP modifier is applied to this controller, while the log, the label
            // and the triggers use the from and to arguments.
            StatModifier statModifierDamage = statFactory.CreateSubModifier(StatType.HP, "hp", fineDamage, true, EStatValueType.BASIC_TYPE);

            Debug.Log("#Damage# " + from.ID + " APPLIES " + fineDamage + "  DAMAGE TO " + to.view.name);

            this.ApplyStatModifier(statModifierDamage);

            if (critical == SkillResultIsCritical.CRITICAL)
            {
                battleManager.ShakeCamera();
            }

            // The format "#" shows the damage rounded with no decimals, so 12.6 shows as "13", and
            // zero damage shows an empty label.
            TemporaryLabel label = BattleCanvas._instance.Load<TemporaryLabel>();

            label.Show(battleManager.GetActiveCharactersAmount(), view.gameObject, fineDamage.ToString("#"), TemporaryLabel.LABEL_TYPES.DAMAGE, 1.4f, critical == SkillResultIsCritical.CRITICAL);

            //Check trigger when character dies
            if (GetStatValue(StatType.HP) <= 0 || IsDead())
            {
                return;
            }

            //Check tirgger when character miss
            if (fineDamage == 0)
            {
                from.ExecuteTrigger(SkillTriggerType.HIT_FAIL, new EffectTarget(from, new List<RingsBattleCharacterController>() { to }, 0));
                to.ExecuteTrigger(SkillTriggerType.REC_HIT_FAIL, new EffectTarget(to, new List<RingsBattleCharacterController>() { from }, 0));
            }
            else
            {
                from.ExecuteTrigger(SkillTriggerType.HIT, new EffectTarget(from, new List<RingsBattleCharacterController>() { to }, 0));
                to.ExecuteTrigger(SkillTriggerType.REC_HIT, new EffectTarget(to, new List<RingsBattleCharacterController>() { from }, fineDamage));
            }

            // Critical triggers fire in addition to the hit or miss triggers above.
            if (critical == SkillResultIsCritical.CRITICAL)
            {
                from.ExecuteTrigger(SkillTriggerType.CRITICAL, new EffectTarget(from, new List<RingsBattleCharacterController>() { to }, 0));
                to.ExecuteTrigger(SkillTriggerType.REC_CRITICAL, new EffectTarget(to, new List<RingsBattleCharacterController>() { from }, 0));
            }
        }

        /// <summary>
        /// Equipa al personaje con el item deseado
        /// </summary>
        /// <param name="item"></param>
        public void EquipItem(RingsItemStaticModel item)
        {
            // An item that IsNull reports as null is only logged; otherwise all of its modifiers
            // are added to the model.
            if (item.IsNull())
            {
                Debug.LogError("#Item# Trying to add a null item");
                return;
            }

            model.AddModifierList(item.modifiers);
        }

        public void PreTurnFinished()
        {
            // Repeated calls in the same turn do nothing until ExecuteTurnStart clears the flag.
            if (_buffsProcessed)
            {
                return;
            }
            _buffsProcessed = true;
            buffController.UpdateBuffsOnTurnFinish();
            // Kills are finished here, after the buffs tick on turn finish: each character the
            // battle manager reports as killed in the last skill goes from DEAD_IN_CURRENT_SKILL
            // to DEAD.
            var killingCharacters = battleManager.GetAllCharactersKillInLastSkill();
            for (int i = 0; i < killingCharacters.Count; i++)
            {
                killingCharacters[i].KillCharacter();
            }
        }

        /// <summary>
        /// Refreshes the progress bar, which also shows the reset deferred in
        /// ExecuteSelectedSkills, and then hands the turn back to the battle manager by ID.
        /// </summary>
        public void TurnFisnihed()
        {
            Debug.Log("#Turn# <color=red>=<<< TURN FINISHED FOR CHARACTER " + view.name + "</color>");
            view.StopTurnParticles();
            UIBattleController._instance.UpdateProgressBarById(ID);
            battleManager.CharacterFinishedTurn(ID);
        }

        /// <summary>
        /// Builds a rich-text line per stat, colored red below base, cyan above base and black when
        /// equal; values are zero-padded to four digits, so 75.4 shows as "0075".
        /// </summary>
        [Obsolete("eliminar este método")]
        public string GetStatsStatus()
        {
            var stats = "";
            var lstStat = this.model.GetStats();
            foreach (var st in lstStat)
            {
                var colorStart = "";
                var colorEnd = "</color>";
                if (st.GetCurrentValue() < st.GetBaseValue())
                {
                    colorStart = "<color=red>";
                }
                else if (st.GetCurrentValue() > st.GetBaseValue())
                {
                    colorStart = "<color=cyan>";
                }
                else
                {
                    colorStart = "<color=black>";
                }
                stats += "<color=yellow>" + st.Type + colorEnd + "[" + colorStart + string.Format("{0:0000}", st.GetCurrentValue()) + colorEnd + "/" + string.Format("{0:0000}", st.GetBaseValue()) + "]   ";
            }

            return stats;
        }

        public bool IsNpcAI()
        {
            // Arena battles never count as NPC AI; otherwise any character with a non-local owner
            // does.
            if (battleManager.GetBattleConfig().battleType == BattleType.ARENA)
            {
                return false;
            }

            return (!this.Owner.local);
        }

        public BattlePlayer Owner { get { return this.owner; } }

        /// <summary>
        /// Entry point for a chosen skill, from the UI or the AI. It enqueues the skill and at once
        /// runs ExecuteSelectedSkills; the log uses "NONE" when the target list is empty or null.
        /// </summary>
        public void ChooseSKill(RingsSkillModel _skillModel, EffectTarget _effectTarget)
        {
            this.waitingForSkillFlag = false;
            Debug.Log("#PROGRESS# ----SKILL CHOSEN " + _skillModel.Id);

            this.characterSelectableState = CharacterSelectableState.NOT_SELECTABLE;
            var targetName = "NONE";
            if (_effectTarget.GetCharacters() != null && _effectTarget.GetCharacters().Count > 0)
            {
                targetName = _effectTarget.GetCharacters()[0].view.name;
            }
            Debug.Log("#Skill# EnqueueSkill " + _skillModel.Id + " Cooldown: " + _skillModel.Cooldown + " By " + this.view.gameObject.name + " To " + targetName);

            PrepareSkillToBeEnqueued(_skillModel, _effectTarget);
            this.ExecuteSelectedSkills();
        }

        /// <summary>
        /// Only writes a log line; it changes no turn or progress state.
        /// </summary>
        public void PassTurn()
        {
            Debug.Log("PassTurn");

        }

        public void SetCharacterAsDead()
        {
            // Intermediate state; IsDeadAlready counts it, but IsDead and ExecuteTrigger treat the
            // character as still living.
            characterState = CharacterState.DEAD_IN_CURRENT_SKILL;
        }

        public void KillCharacter()
        {
            // A second call is logged and ignored, so CharacterHasDied is sent once per death.
            if (this.characterState == CharacterState.DEAD)
            {
                Debug.LogError("CharacterAlready set as dead");
                return;
            }
            // DEAD is set before the trigger runs, so ExecuteTrigger lets only DEAD passives
            // through; buffs are cleared first so none outlive the death.
            characterState = CharacterState.DEAD;
            this.battleManager.CharacterHasDied(ID);

            this.buffController.RemoveAllBuffs();
            EffectTarget target = new EffectTarget(this, new List<RingsBattleCharacterController>() { this }, 0);
            this.ExecuteTrigger(SkillTriggerType.DEAD, target);
        }

        public void Dispose()
        {
            // Ends the HP subscription; after this, HP changes no longer mark the character dead.
            disposableOnCharacterDie.Dispose();
        }

        public void Die()
        {
            this.AIController.Disable();
            bus.UnSubscribe<MessageCharacterDead>(MessageEnemyDead);
            // The view's death routine receives Disable as its callback.
            view.Die(Disable);
        }

        public void Disable()
        {
            this.view.Disable();
        }

        /// <summary>
        /// Removes the bus subscription, disables the view and disposes the HP subscription; the AI
        /// controller is not disabled here.
        /// </summary>
        public void Destroy()
        {
            bus.UnSubscribe<MessageCharacterDead>(MessageEnemyDead);
            this.Disable();
            this.Dispose();
        }

        /// <summary>
        /// Listen for event on character deads and notifys the ia if any of its enemies died - so that it reevaluates its options
        /// </summary>
        /// <param name="msg"></param>
        private void MessageEnemyDead(IMessageBusEvent msg)
        {
            // The cast relies on the bus delivering only MessageCharacterDead to this handler.
            MessageCharacterDead message = (MessageCharacterDead)msg;
            //send trigger
            if (message.character.ID != ID)
            {
                //if the character belongs to my team... 
                if (message.character.owner.team == owner.team)
                {
                    this.ExecuteTrigger(SkillTriggerType.TEAM_DEAD, new EffectTarget(this, new List<RingsBattleCharacterController>() { message.character }, 0));
                }
                else
                {
                    this.ExecuteTrigger(SkillTriggerType.ENEMY_DEAD, new EffectTarget(this, new List<RingsBattleCharacterController>() { message.character }, 0));
                }
            }

            //If I'm taunted by him, remove taunted by character
            if (HasBuff(EffectType.PROVOKED))
            {
                // When the dead character is the provoker, one PROVOKED buff is removed and the
                // provoker is cleared.
                if (message.character.ID == this.provoker.ID)
                {
                    RemoveBuff(1, EffectType.PROVOKED);
                    RemoveProvokedByCharacter();
                }
            }
        }

        public string GetViewId()
        {
            return model.View;
        }

        // Checks if the character is dead
        public bool IsDead()
        {
            if (characterState == CharacterState.DEAD)
            {
                return true;
            }
            return false;
        }

        public bool IsDeadAlready()
        {
            // Counts both death states, unlike IsDead.
            if (characterState == CharacterState.DEAD_IN_CURRENT_SKILL || characterState == CharacterState.DEAD)
            {
                return true;
            }
            return false;
        }

        public void SubscribeOnClickView(Action _clickCallback)
        {
            clickViewCallback += _clickCallback;
        }

        public void DesubscribeOnClickView(Action _clickCallback)
        {
            clickViewCallback -= _clickCallback;
        }

        /// <summary>
        /// Clicks are ignored unless the character is selectable; otherwise its ID goes to the
        /// battle UI.
        /// </summary>
        public void OnClickView()
        {
            if (characterSelectableState == CharacterSelectableState.NOT_SELECTABLE)
            {
                return;
            }
            UIBattleController._instance.OnCharacterChoosen(ID);
        }
    }

    /// <summary>
    /// Bus event published at the start of each turn, carrying the view's GameObject.
    /// </summary>
    internal struct StartTurnEvent : IMessageBusEvent
    {
        public GameObject owner;

        public StartTurnEvent(GameObject owner)
        {
            this.owner = owner;
        }
    }
}
