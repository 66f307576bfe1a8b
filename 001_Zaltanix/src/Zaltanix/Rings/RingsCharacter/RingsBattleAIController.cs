/*
 * Runs one battle character's AI through the Behavior Designer tree on that character's view. The
 * constructor stores the battle manager and owning character, then configures the tree and writes
 * this controller into the tree's "Owner" variable. SelectSkill ticks the tree once by hand. The
 * remaining public methods answer condition queries (buffs, element, stats, level, provocation,
 * focus, team sizes), choose targets by element comparison and stat ranking, and finish a turn
 * through ThrowSkill or PassTurn, both of which forward to the owner. Both stored references are
 * set only in the constructor and read everywhere else.
 */
namespace Zaltanix.Rings.RingsCharacter
    {
    using UnityEngine;
    using System.Collections.Generic;
    using Zaltanix.Rings.Gameplay.Effect;
    using Zaltanix.Rings.Battle;
    using RPG = Zaltanix.RPG.Stats;
    using Lang = Zaltanix.Lang;
    using Rings.Gameplay.Skill;
    using Buff = Zaltanix.Rings.Gameplay.Buff;
    using BehaviorDesigner.Runtime;

    // Class to manage character AI
    public class RingsBattleAIController
        {
        public bool canBirdBossStun;
        // Battle Manager
        private BattleManager battleManager;

        // Owner
        private RingsBattleCharacterController owner;

        // Constructor
        public RingsBattleAIController(BattleManager battleManager, RingsBattleCharacterController _owner)
        {
            this.battleManager = battleManager;
            this.owner = _owner;
            // Must run after both fields are assigned, because view and behaviorTree are read
            // through owner; a null owner makes the constructor throw here.
            CreateBehaviorTree();
        }

        /// <summary>
        /// Read through owner on every access, so it always reflects the owner's current view
        /// object.
        /// </summary>
        private RingsBattleCharacterView view {
            get { return owner.view; }
        }

        /// <summary>
        /// In ARENA battles this always reports false. In every other battle type it is true
        /// exactly when the owning player is not local; for example, a remote player's character in
        /// a non-arena battle counts as NPC AI.
        /// </summary>
        public bool IsNpcAI()
        {
            if (battleManager.GetBattleConfig().battleType == BattleType.ARENA) {
                return false;
            } else {
                return !owner.Owner.local;
            }
        }

        /// <summary>
        /// Resolves to the same component that CreateBehaviorTree configures, because both go
        /// through owner.view.
        /// </summary>
        public BehaviorTree behaviorTree {
            get { return owner.view.behaviorTree; }
        }

        public void Disable()
        {
            behaviorTree.DisableBehavior();
        }

        public void Enable()
        {
            behaviorTree.EnableBehavior();
        }

        /// <summary>
        /// With StartWhenEnabled off, enabling the component does not start the tree; runs come
        /// from the manual tick in SelectSkill. RestartWhenComplete and ResetValuesOnRestart make
        /// each finished run start over with reset variable values.
        /// </summary>
        public void CreateBehaviorTree()
        {
            view.behaviorTree.enabled = true;
            behaviorTree.StartWhenEnabled = false;
            behaviorTree.PauseWhenDisabled = false;
            behaviorTree.RestartWhenComplete = true;
            behaviorTree.ResetValuesOnRestart = true;
            behaviorTree.LogTaskChanges = false;

            // If "Owner" is missing, GetVariable's result makes the Value assignment throw; a
            // variable of another type makes the cast throw. Either exception is caught and logged
            // with the view name, and construction still completes.
            try
            {
                SharedRingsBattleAIController ownerTaskClass = (SharedRingsBattleAIController)behaviorTree.GetVariable("Owner");
                ownerTaskClass.Value = this;
            }
            catch (System.Exception ex)
            {
                Debug.LogError("VAR OWNER NULL: " + view.name);
            }
        }

        /// <summary>
        /// UpdateInterval belongs to the shared BehaviorManager instance, so switching it to Manual
        /// affects every tree that manager runs, not only this one. The Tick then advances this
        /// tree by one step.
        /// </summary>
        public void SelectSkill()
        {
            BehaviorManager.instance.UpdateInterval = UpdateIntervalType.Manual;
            
            BehaviorManager.instance.Tick(behaviorTree);
        }

        /// <summary>
        /// Always returns true; no condition is checked.
        /// </summary>
        public bool CanAttack()
        {
            return true;
        }

        public RingsSkillModel GetSkillById(string _id)
        {
            return owner.GetSkillById(_id);
        }

        /// <summary>
        /// Keeps the caller's target list only if at least one effect aims at ENEMY, TEAM,
        /// ENEMY_ELEMENT or TEAM_ELEMENT. A skill made only of other target types, such as ME or
        /// the *_ALL kinds, is thrown with an empty list instead. The loop never resets the flag,
        /// so one matching effect is enough.
        /// </summary>
        public void ThrowSkill(RingsSkillModel _skillModel, List<RingsBattleCharacterController> _targets)
        {

            bool hasAffectedAlly = false;

            // Check if our skill is all targets to remove it
            for (int i = 0; i < _skillModel.EffectControllers.Count; i++)
            {
                if (_skillModel.EffectControllers[i].GetModel().EffectTargetType == EffectTargetType.ENEMY ||
                    _skillModel.EffectControllers[i].GetModel().EffectTargetType == EffectTargetType.TEAM ||
                    _skillModel.EffectControllers[i].GetModel().EffectTargetType == EffectTargetType.ENEMY_ELEMENT ||
                    _skillModel.EffectControllers[i].GetModel().EffectTargetType == EffectTargetType.TEAM_ELEMENT

                )
                {
                    hasAffectedAlly = true;
                }
            }

            if (!hasAffectedAlly)
            {
                // Rebinds only the local parameter to a new list; the list the caller passed in is
                // not cleared or changed.
                _targets = new List<RingsBattleCharacterController>();
            }

            // The target list and the owner as source are wrapped in an EffectTarget and handed to
            // the owner, which carries out the actual skill choice.
            EffectTarget et = new EffectTarget(owner, _targets, 0f);
            owner.ChooseSKill(_skillModel, et);
        }

        public void PassTurn()
        {
            Debug.Log("PassTurn " + this.view.gameObject.name);
            owner.PassTurn();
        }

        /// <summary>
        /// Sorts candidates into three buckets keyed by CompareElements(owner element, target
        /// element) cast to int. SelectTarget later reads a bucket by casting a comparison value
        /// the same way, so this relies on those comparisons casting to 0, 1 or 2. Returns null
        /// when no battle manager is set.
        /// </summary>
        private List<RingsBattleCharacterController>[] GetSortedTargetsByComparision(EffectTargetType _typeTarget, List<RingsBattleCharacterController> _enemies)
        {
            if (this.battleManager != null)
            {


                List<RingsBattleCharacterController>[] sortedTargets = new List<RingsBattleCharacterController>[3];

                for (int i = 0; i < sortedTargets.Length; i++)
                {
                    sortedTargets[i] = new List<RingsBattleCharacterController>();
                }

                foreach (RingsBattleCharacterController target in _enemies)
                {
                    ConfigGameplay.ELEMENT_COMPARISION comparision = ConfigGameplay.CompareElements(owner.GetElementType(), target.GetElementType());
                    sortedTargets[(int)(comparision)].Add(target);
                }
                return sortedTargets;
            }
            else
            {
                return null;
            }
        }

        // Selectionar target por stats.
        public RingsBattleCharacterController GetTargetByStats(List<RingsBattleCharacterController> targets, List<StatOperator> _stats)
        {
            // Handles each stat operator in list order and finds that operator's best target. MORE
            // and MORE_OR_EQUAL look for the highest value, starting from float.MinValue; LESS and
            // LESS_OR_EQUAL look for the lowest, starting from float.MaxValue. The first operator
            // that produced a winner decides the result, so later operators only matter if earlier
            // ones found nobody. The result is null when targets or _stats is empty.
            if (targets.Count > 0)
            {
                RingsBattleCharacterController[] priorityTargets = new RingsBattleCharacterController[_stats.Count];
                for (int i = 0; i < _stats.Count; i++)
                {
                    float value = (_stats[i].oper == TYPE_OPERATOR.MORE || _stats[i].oper == TYPE_OPERATOR.MORE_OR_EQUAL) ? float.MinValue : float.MaxValue;
                    RingsBattleCharacterController myTempTarget = null;
                    // Maps the operator's stat to the RPG stat type by the text of its name before
                    // any values are read.
                    RPG.StatType statEnum = Lang.EnumBaseType.Parse<RPG.StatType, Zaltanix.Rings.RPG.RingsStatType>(_stats[i].stat.ToString());

                    
                    foreach(RingsBattleCharacterController _target in targets)
                    {
                        // On ties, strict operators keep the first target with the best value and
                        // the OrEqual operators keep the last. For example, with values 30, 50 and
                        // 50, MORE picks the first 50 and MORE_OR_EQUAL picks the second.
                        switch (_stats[i].oper)
                        {
                            case TYPE_OPERATOR.LESS:
                                if (_target.GetStatValue(statEnum) < value)
                                {
                                    value = _target.GetStatValue(statEnum);
                                    myTempTarget = _target;
                                }
                                break;
                            case TYPE_OPERATOR.MORE:
                                if (_target.GetStatValue(statEnum) > value)
                                {
                                    value = _target.GetStatValue(statEnum);
                                    myTempTarget = _target;
                                }
                                break;
                            case TYPE_OPERATOR.LESS_OR_EQUAL:
                                if (_target.GetStatValue(statEnum) <= value)
                                {
                                    value = _target.GetStatValue(statEnum);
                                    myTempTarget = _target;
                                }
                                break;
                            case TYPE_OPERATOR.MORE_OR_EQUAL:
                                if (_target.GetStatValue(statEnum) >= value)
                                {
                                    value = _target.GetStatValue(statEnum);
                                    myTempTarget = _target;
                                }
                                break;
                        }
                    }

                    priorityTargets[i] = myTempTarget;
                }

                // priorityTargets has one slot per stat operator in the same order, so scanning it
                // from the start gives earlier operators priority.
                for (int i = 0; i < priorityTargets.Length; i++)
                {
                    if (priorityTargets[i] != null)
                    {
                        Debug.Log("Target UP");
                        return priorityTargets[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Narrows targets to one element when one is given, lets the stat ranking choose, and
        /// otherwise picks a random target. A null _stats list skips the ranking and goes straight
        /// to the random pick. Returns null only when the incoming list is empty.
        /// </summary>
        public RingsBattleCharacterController GetTargetByStatsAndElementType(List<RingsBattleCharacterController> targets, List<StatOperator> _stats, ELEMENT_TYPE _elementType)
        {
            if (targets.Count > 0)
            {
                // Si tiene un tipo de elemento especifico, como, Dispara a Id, limito mis objetivos a ello desde el principio.
                if (_elementType != ELEMENT_TYPE.NONE)
                {
                    List<RingsBattleCharacterController> targetsFiltered = new List<RingsBattleCharacterController>();
                    foreach (RingsBattleCharacterController target in targets)
                    {
                        if (target.GetElementType() == _elementType)
                        {
                            targetsFiltered.Add(target);
                        }
                    }
                    // From here on the filtered list replaces the caller's list. Both the ranking
                    // and the random pick use it.
                    targets = targetsFiltered;
                }


                RingsBattleCharacterController priorityTarget = null;
                if (_stats != null)
                {
                    priorityTarget = GetTargetByStats(targets, _stats);
                }

                if (priorityTarget == null)
                {
                    // The integer Random.Range excludes its upper bound, so the index falls
                    // between 0 and Count - 1.
                    int idRnd = Random.Range(0, targets.Count);
                    return targets[idRnd];
                }
                else
                {
                    return priorityTarget;
                }

            }
            return null;
        }

        /// <summary>
        /// A null or empty list passes. For SELECTION, DONT_HAVE fails if the owner has any listed
        /// buff, and HAVE fails unless the owner has every listed buff; after a SELECTION check
        /// passes, the next condition is checked. ANY_BUFF and ANY_DEBUFF return their answer at
        /// once, so no later conditions in the list are checked. A SELECTION with an empty buff
        /// list passes.
        /// </summary>
        private bool AcomplishBuffs(List<BuffValue> _buffs)
        {
            bool canElect = true;
            if (_buffs != null && _buffs.Count > 0)
            {
                foreach (BuffValue buffValue in _buffs)
                {
                    switch (buffValue.oper)
                    {
                        case TYPE_CONDITIONAL.DONT_HAVE:
                            switch (buffValue.selectionBuffs)
                            {
                                case TYPE_BUFF_SELECTION.SELECTION:
                                    foreach (Buff.EffectType type in buffValue.buffs)
                                    {
                                        if (owner.HasBuff(type))
                                        {
                                            canElect = false;
                                            return canElect;
                                        }
                                    }
                                    break;
                                case TYPE_BUFF_SELECTION.ANY_BUFF:
                                    if (!owner.HasAnyBuff())
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                case TYPE_BUFF_SELECTION.ANY_DEBUFF:
                                    if (!owner.HasAnyDebuff())
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                            }
                            break;
                        case TYPE_CONDITIONAL.HAVE:
                            switch (buffValue.selectionBuffs)
                            {
                                case TYPE_BUFF_SELECTION.SELECTION:
                                    foreach (Buff.EffectType type in buffValue.buffs)
                                    {
                                        if (!owner.HasBuff(type))
                                        {
                                            canElect = false;
                                            return canElect;
                                        }
                                    }
                                    break;
                                case TYPE_BUFF_SELECTION.ANY_BUFF:
                                    if (owner.HasAnyBuff())
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                case TYPE_BUFF_SELECTION.ANY_DEBUFF:
                                    if (owner.HasAnyDebuff())
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                            }
                            break;
                    }
                }
            }
            return canElect;
        }

        /// <summary>
        /// Checks run in this order, and the first failure returns false: buff conditions, the
        /// owner's exact element, the element comparison, then stat thresholds. Every stat
        /// threshold must hold.
        /// </summary>
        public bool AcomplishRequirements(List<StatOperatorValue> _stats, ELEMENT_TYPE _especificElementType, ConfigGameplay.ELEMENT_COMPARISION[] _compared, ELEMENT_TYPE _enemyType, List<BuffValue> _buffs)
        {
            bool canElect = true;

            if (!AcomplishBuffs(_buffs))
            {
                return false;
            }

            // Tengo un elemento especifico?
            if (_especificElementType != ELEMENT_TYPE.NONE)
            {
                if (owner.GetElementType() != _especificElementType)
                {
                    return false;
                }
            }


            // Me comparo de alguna manera ventajosa?
            if (_compared != null && _compared.Length > 0) // IF THERE IS ANY COMPARED
            {

                // Arguments go enemy first and owner second, the reverse of the order
                // GetSortedTargetsByComparision uses.
                ConfigGameplay.ELEMENT_COMPARISION myComparision = ConfigGameplay.CompareElements(_enemyType, owner.GetElementType());

                bool acomplish = false;
                for (int i = 0; i < _compared.Length; i++)
                {
                    // A MAX entry satisfies the comparison whatever the actual comparison is, so
                    // any array that contains MAX always passes this step.
                    if (_compared[i] == ConfigGameplay.ELEMENT_COMPARISION.MAX)
                    {
                        // CASO ESPECIAL MAXIMO
                        acomplish = true;
                    }
                    else if (myComparision == _compared[i])
                    {
                        acomplish = true;
                    }
                }
                // Si en el array ninguno de mis comparados esta en la misma condicion que yo.
                if (!acomplish)
                {
                    canElect = false;
                    return canElect;
                }
            }



            if (_stats != null && _stats.Count > 0)
            {
                for (int i = 0; i < _stats.Count; i++)
                {

                    RPG.StatType statEnum = Lang.EnumBaseType.Parse<RPG.StatType, Zaltanix.Rings.RPG.RingsStatType>(_stats[i].stat.ToString());
                    StatOperatorValue _stat = _stats[i];
                    float valueF = owner.GetStatValue(statEnum);
                    float valueBase = owner.GetStatBaseValue(statEnum);
                    float valueBasePerc = ((float)_stat.percent) * 0.1f;
                    // The current value as a percentage of the base value. For example, current 30
                    // over base 120 gives 25, so LESS with percent 50 holds and MORE with percent
                    // 50 fails. A base of 0 gives a float infinity or NaN, not an exception.
                    float valueType = (valueF * 100) / valueBase;

                    // Each operator fails the condition on the complementary comparison. LESS
                    // passes only when valueType is strictly below percent, and LESS_OR_EQUAL also
                    // passes when they are equal. Operators not listed leave canElect unchanged.
                    switch (_stat.oper)
                    {
                        case TYPE_OPERATOR.LESS:
                            if (_stat.percent <= valueType)
                                canElect = false;
                            break;
                        case TYPE_OPERATOR.MORE:
                            if (_stat.percent >= valueType)
                                canElect = false;
                            break;
                        case TYPE_OPERATOR.LESS_OR_EQUAL:
                            if (_stat.percent < valueType)
                                canElect = false;
                            break;
                        case TYPE_OPERATOR.MORE_OR_EQUAL:
                            if (_stat.percent > valueType)
                                canElect = false;
                            break;
                    }
                }
            }

            return canElect;
        }

        public bool ImLocal() {
            return owner.Owner.local;
        }

        /// <summary>
        /// Requires both the PROVOKED buff and a non-null provoker; the buff alone is not enough.
        /// </summary>
        public bool HaveProvocation()
        {
            if (owner.HasBuff(Buff.EffectType.PROVOKED) && owner.GetProvoker() != null)
            {
                return true;
            }
            return false;
        }

        public RingsBattleCharacterController GetProvokerTarget()
        {
            return owner.GetProvoker();
        }

        /// <summary>
        /// Focus state comes from the battle manager, so it is shared by every character in that
        /// battle, not kept per character.
        /// </summary>
        public bool HaveFocus()
        {
            return battleManager.HaveFocus();
        }

        public RingsBattleCharacterController GetFocus()
        {
            return battleManager.GetFocus();
        }

        /// <summary>
        /// Compares the owner's level against value, so MORE with value 9 is true at level 10. Any
        /// operator outside the four cases returns false.
        /// </summary>
        public bool GetComparedLevel(TYPE_OPERATOR _compared, int value)
        {
            int myLvl = owner.GetLevel();
            switch (_compared)
            {
                case TYPE_OPERATOR.LESS:
                    return myLvl < value;
                case TYPE_OPERATOR.LESS_OR_EQUAL:
                    return myLvl <= value;
                case TYPE_OPERATOR.MORE:
                    return myLvl > value;
                case TYPE_OPERATOR.MORE_OR_EQUAL:
                    return myLvl >= value;
            }
            return false;
        }

        /// <summary>
        /// ME returns the owner immediately. Otherwise candidates come from the battle manager,
        /// filtered by target type and element. The _comparision entries are tried in order against
        /// the matching element bucket, and the first bucket that yields a target wins. If none
        /// does, the stat ranking runs over all candidates, then a random candidate is chosen. The
        /// result is null only when there are no candidates or no battle manager.
        /// </summary>
        public RingsBattleCharacterController SelectTarget(EffectTargetType _typeTarget, ELEMENT_TYPE _especificElementType, ConfigGameplay.ELEMENT_COMPARISION[] _comparision, List<StatOperator> _stats)
        {
            // Select Target

            if (this.battleManager != null)
            {
                // Target ME? DIRECTLY
                if (_typeTarget == EffectTargetType.ME)
                {
                    return owner;
                }

                List<RingsBattleCharacterController> enemies = battleManager.GetAllCharactersByTargetType(owner.ID, _typeTarget, _especificElementType);
                if (enemies.Count > 0)
                {
                    List<RingsBattleCharacterController>[] sortedTargets = GetSortedTargetsByComparision(_typeTarget, enemies);
                    if (sortedTargets != null)
                    {

                        int i = 0;
                        List<RingsBattleCharacterController> targets = null;

                        // A non-empty bucket always gives a target, either its stat winner or a
                        // random member. So later comparison entries are reached only when earlier
                        // buckets are empty.
                        if (_comparision != null && _comparision.Length > 0)
                        {

                            // Try to get Priority Targets
                            for (; i < _comparision.Length; i++)
                            {
                                bool hasMax = false;
                                // MAX uses the whole candidate list instead of a bucket. The loop
                                // stops after trying it, so entries listed after MAX are never
                                // tried.
                                if (_comparision[i] == ConfigGameplay.ELEMENT_COMPARISION.MAX)
                                {
                                    hasMax = true;
                                    targets = enemies;
                                }
                                else
                                {
                                    targets = sortedTargets[((int)_comparision[i])];
                                }


                                RingsBattleCharacterController priorityTarget = null;

                                if (targets.Count > 0)
                                {
                                    priorityTarget = GetTargetByStatsAndElementType(targets, _stats, _especificElementType);
                                }

                                if (priorityTarget != null)
                                {
                                    return priorityTarget;
                                }

                                if (hasMax)
                                {
                                    break;
                                }
                            }

                            // NO PRIORITY TARGET

                            // All targets Random
                        }
                    }
                }

                RingsBattleCharacterController target2 = null;
                // _stats.Count is read here, so this path expects a list, which may be empty.
                if (_stats.Count > 0 && enemies.Count > 0)
                {
                    target2 = GetTargetByStatsAndElementType(enemies, _stats, _especificElementType);
                }

                if (target2 != null)
                {
                    return target2;
                }
                else
                {
                    if (enemies.Count > 0)
                    {
                        int idRnd = Random.Range(0, enemies.Count);
                        return enemies[idRnd];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when enemies are at least as many as the team, so a 3-versus-3 battle returns true.
        /// Returns false when the team is larger or no battle manager is set.
        /// </summary>
        public bool StatusBattleMoreEnemies()
        {
            if (this.battleManager != null)
            {
                List<RingsBattleCharacterController> enemies = battleManager.GetAllCharactersByTargetType(owner.ID, EffectTargetType.ENEMY_ALL, ELEMENT_TYPE.NONE);
                List<RingsBattleCharacterController> team = battleManager.GetAllCharactersByTargetType(owner.ID, EffectTargetType.TEAM_ALL, ELEMENT_TYPE.NONE);

                if (team.Count > enemies.Count)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Any TEAM type is counted through TEAM_ALL and any ENEMY type through ENEMY_ALL, so the
        /// RND and specific variants give the full side's size. Any other target type returns 0.
        /// </summary>
        public int StatusBattleCharsCount(EffectTargetType _type)
        {
            switch (_type)
            {
                case EffectTargetType.TEAM:
                case EffectTargetType.TEAM_ALL:
                case EffectTargetType.TEAM_RND:
                    List<RingsBattleCharacterController> team = battleManager.GetAllCharactersByTargetType(owner.ID, EffectTargetType.TEAM_ALL, ELEMENT_TYPE.NONE);
                    return team.Count;
                case EffectTargetType.ENEMY:
                case EffectTargetType.ENEMY_ALL:
                case EffectTargetType.ENEMY_RND:
                    List<RingsBattleCharacterController> enemies = battleManager.GetAllCharactersByTargetType(owner.ID, EffectTargetType.ENEMY_ALL, ELEMENT_TYPE.NONE);
                    return enemies.Count;
            }
            return 0;
        }

        /// <summary>
        /// Always returns true; no condition is checked.
        /// </summary>
        public bool OwnConditions()
        {
            return true;
        }
        public ELEMENT_TYPE GetElementType()
        {
            return owner.GetElementType();
        }


        /// <summary>
        /// Asks the skill for the damage its effects would deal from the owner to the target, then
        /// treats remainingLifePerc as a fraction and scales it to a percentage. Only the oper and
        /// percent fields of _stat are read, using the same rules as the stat thresholds in
        /// AcomplishRequirements. For example, 0.2 remaining gives 20, so LESS with percent 25
        /// returns true.
        /// </summary>
        public bool PrecalculateHit(RingsBattleCharacterController _target, RingsSkillModel _skillModel, StatOperatorValue _stat)
        {
            string olderId = this.owner.ID;
            string targetId = _target.ID;
            ConfigGameplay.FinalDamageCalculation result = _skillModel.GetDamageAppliedFromTheEffects(battleManager, olderId, targetId);
            float calculedPerc = result.remainingLifePerc * 100f;

            bool canTarget = true;
            switch (_stat.oper)
            {
                case TYPE_OPERATOR.LESS:
                    if (_stat.percent <= calculedPerc)
                        canTarget = false;
                    break;
                case TYPE_OPERATOR.MORE:
                    if (_stat.percent >= calculedPerc)
                        canTarget = false;
                    break;
                case TYPE_OPERATOR.LESS_OR_EQUAL:
                    if (_stat.percent < calculedPerc)
                        canTarget = false;
                    break;
                case TYPE_OPERATOR.MORE_OR_EQUAL:
                    if (_stat.percent > calculedPerc)
                        canTarget = false;
                    break;
            }

            return canTarget;
        }
    }
}
