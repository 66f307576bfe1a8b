/*
 * Plays a queue of skill results one at a time. Each result's attacker animation gets
 * ProcessSkillResultList as its finish callback, so the queue drains through animation callbacks
 * until the final callback fires. Animation hit events call back into HitEvent or FakeHitsEvent,
 * which play receiver visuals on targets and apply the result's effects once through
 * EvaluateSkill. The fields skillResult, isReceiver, visualAttacker and auxTargets hold shared
 * state. Every PlaySkillVisual call overwrites them, including receiver plays.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay;
using Buff = Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;
using UnityEngine;
using Zenject;

public class VisualSkillProcessor
{
    [Inject]
    private BattleManager battleManager;

    /// <summary>
    /// Result currently being played; hit handlers and ExecuteTargetResult read it.
    /// </summary>
    private SkillResult skillResult;

    private Action onVisualSkillFinished;

    private List<SkillResult> skillResultList;

    /// <summary>
    /// True after a receiver visual was started; HitEvent then skips spawning further receiver
    /// visuals.
    /// </summary>
    private bool isReceiver;

    private ConfigAnimation.ANIMATION_TYPE visualAttacker;

    private List<RingsBattleCharacterController> auxTargets;

    /// <summary>
    /// Reset for each dequeued result so that its effects are applied once, however many hit events
    /// arrive.
    /// </summary>
    private bool skillEvaluated;

    /// <summary>
    /// Replaces any previous queue and callback; an empty list invokes the callback synchronously.
    /// </summary>
    public void SendSkillResult(List<SkillResult> skillResultList, Action onVisualSkillFinished)
    {
        this.onVisualSkillFinished = onVisualSkillFinished;

        this.skillResultList = skillResultList;

        ProcessSkillResultList();
    }

    private void ProcessSkillResultList()
    {
        if (this.skillResultList.Count == 0)
        {
            OnFinishAnimation();
            return;
        }

        // Dequeue by copying the tail: with [A, B, C], A becomes current and the queue becomes [B,
        // C].
        this.skillResult = this.skillResultList[0];

        var list = new List<SkillResult>();
        for (var i = 1; i < this.skillResultList.Count; i++)
        {
            list.Add(this.skillResultList[i]);
        }

        this.skillResultList = new List<SkillResult>(list);

        // Results with no targets are skipped by recursing straight to the next one.
        if (this.skillResult.resultTargets == null ||
            this.skillResult.resultTargets.Count == 0)
        {
            ProcessSkillResultList();
            return;
        }

        skillEvaluated = false;

        //Pick the fist ordered target to deal damage when the animation Hit event is called
        var mainTarget = this.skillResult.resultTargets[0];

        //Fills the list with all targets
        var auxTargets = new List<RingsBattleCharacterController>();
        // With more than one target entry, the attacker is left out of the receiver list; a lone
        // entry is kept even when it is the attacker. Example: [self, X, X] gives [X], while
        // [self] gives [self].
        var targetsAmount = this.skillResult.resultTargets.Count > 1;
        foreach (var t in skillResult.resultTargets)
        {
            // Duplicate target entries are added once.
            if (!auxTargets.Contains(t.target))
            {
                if (targetsAmount)
                {
                    if (t.target != skillResult.fromCharacter)
                    {
                        auxTargets.Add(t.target);
                    }
                }
                else
                {
                    auxTargets.Add(t.target);
                }
            }

        }

        //Plays the main method when dealing the damage
        PlaySkillVisual(skillResult.fromCharacter, skillResult.visualAttacker, mainTarget.target, false,
            ProcessSkillResultList, auxTargets);
    }

    /// <summary>
    /// Stores the play mode and receiver list in fields, shows the skill name for attacker plays,
    /// and asks the character's animation component to play.
    /// </summary>
    private void PlaySkillVisual(RingsBattleCharacterController _character,
        ConfigAnimation.ANIMATION_TYPE _visualAttacker, RingsBattleCharacterController _target, bool _isReceiver,
        Action _finishCallback, List<RingsBattleCharacterController> _auxTargets)
    {
        if (_character == null)
        {
            Debug.LogError("ERROR");
        }
          
        Debug.Log("#Animation# PlaySkillVisual : " + skillResult.skillName + " VISUAL: " + _visualAttacker);

        this.isReceiver = _isReceiver;

        this.visualAttacker = _visualAttacker;

        this.auxTargets = _auxTargets;

        if (!_isReceiver)
        {
            TextSkill(_character);
        }

        // Passes the field just assigned from _auxTargets.
        _character.view.animationEvent.PlayAnim(_visualAttacker, _target, _isReceiver,
            _finishCallback, auxTargets);
    }

    /// <summary>
    /// Shows a 1.5-second label over the character. Its text is the localized skillName + "_NAME"
    /// entry from the SKILLS table. A localized passive marker in parentheses is appended when the
    /// character's skill of that name is passive.
    /// </summary>
    private void TextSkill(RingsBattleCharacterController _character)
    {
        var label = BattleCanvas._instance.Load<TemporaryLabel>();
        var text = string.Empty;

        var skill = _character.GetSkillByName(skillResult.skillName);
        if (skill != null && skill.IsPassiveSkill)
        {
            text = " (" + LanguageWrapper.Get("BU_PASSIVE", "BUILDER") + ")";
        }

        var nameSkill = LanguageWrapper.Get(skillResult.skillName + "_NAME", "SKILLS");

        label.Show(
            battleManager.GetActiveCharactersAmount(),
            _character.view.gameObject,
            nameSkill + text,
            TemporaryLabel.LABEL_TYPES.SKILL,
            1.5f,
            false);
    }

    #region EVENT HANDLER

    /// <summary>
    /// Starts the receiver visual on every target entry, including duplicates and the attacker,
    /// with no finish callback. It neither checks isReceiver nor applies effects.
    /// </summary>
    public void FakeHitsEvent()
    {
        if (skillResult.visualReceiver != ConfigAnimation.ANIMATION_TYPE.NONE &&
            skillResult.resultTargets != null &&
            skillResult.resultTargets.Count > 0)
        {
            for (var i = 0; i < skillResult.resultTargets.Count; i++)
            {
                var target = skillResult.resultTargets[i];
                PlaySkillVisual(target.target, skillResult.visualReceiver, null, true, null, auxTargets);
            }
        }
    }

    /// <summary>
    /// Only turn 0 acts. During an attacker play, targets in auxTargets get the receiver visual
    /// with the given callback. A target listed twice gets two plays.
    /// </summary>
    public void HitEvent(int turn, Action _finishCallback)
    {
        if (turn != 0)
        {
            return;
        }
        
        if (this.isReceiver)
        {
            Debug.Log("EVENTO HIT EN RECEPTOR! " + this.visualAttacker);
        }

        if (skillResult.visualReceiver != ConfigAnimation.ANIMATION_TYPE.NONE &&
            skillResult.resultTargets != null &&
            skillResult.resultTargets.Count > 0 &&
            !isReceiver)
        {
            for (var i = 0; i < skillResult.resultTargets.Count; i++)
            {
                var target = skillResult.resultTargets[i];

                if (auxTargets.Contains(target.target))
                {
                    PlaySkillVisual(target.target, skillResult.visualReceiver, null, true, _finishCallback, auxTargets);
                }
            }
        }

        // Runs on receiver hits too; the skillEvaluated guard keeps effects from applying twice.
        EvaluateSkill();
    }

    /// <summary>
    /// Public so effects can be applied without a hit event; later calls for the same result do
    /// nothing.
    /// </summary>
    public void EvaluateSkill()
    {
        if (!skillEvaluated)
        {
            ExecuteTargetResult();
            skillEvaluated = true;
        }
    }

    /// <summary>
    /// Walks every target entry, duplicates included, and applies each entry's effect separately.
    /// </summary>
    private void ExecuteTargetResult()
    {
        for (var i = 0; i < this.skillResult.resultTargets.Count; i++)
        {
            var tr = this.skillResult.resultTargets[i];
            Debug.Log("#Turn# " + skillResult.fromCharacter.view.name + " " + skillResult.skillName + " -> " + tr.target.view.name + ": " + tr.effectType + " " + tr.amount + " " + tr.resultType + " " + tr.criticalType);

            // Effects on dead targets are dropped, except REVIVE.
            if (tr.target.IsDead() && tr.effectType != Buff.EffectType.REVIVE)
            {
                Debug.Log("#Dead target result# " + skillResult.fromCharacter.ID + "  Tried to apply " + tr.effectType +
                          " to " + tr.target.ID);
                continue;
            }

            // Successful entries dispatch on effect type; any other result shows a MISS label.
            if (tr.resultType == SkillResultSuccess.SUCCESS)
            {
                switch (tr.effectType)
                {
                    case Buff.EffectType.DAMAGE:
                        tr.target.ApplyDamage(skillResult.fromCharacter, tr.target, string.Empty, tr.amount,
                            tr.criticalType);
                        break;
                    case Buff.EffectType.TURN_EXTRA:
                        tr.target.SetMaxProgress();
                        break;

                    case Buff.EffectType.TURN_PROGRESS:
                        tr.target.SetProgress(tr.amount, true);
                        break;

                    case Buff.EffectType.CLEAN_BUFF:
                        // The amount is truncated to a count: 2.7 removes 2 random buffs.
                        tr.target.RemoveRandomBuffs((int) tr.amount, Buff.BuffType.BUFF);
                        break;

                    case Buff.EffectType.CLEAN_DEBUFF:
                        tr.target.RemoveRandomBuffs((int) tr.amount, Buff.BuffType.DEBUFF);
                        break;

                    case Buff.EffectType.CLEAN_STUN_DEBUFF:
                        // The cleanse cases only call RemoveBuff when the target has the matching
                        // effect.
                        if (tr.target.HasBuff(Buff.EffectType.STUN))
                            tr.target.RemoveBuff((int) tr.amount, Buff.EffectType.STUN);
                        break;

                    case Buff.EffectType.CLEAN_INMUNITY_BUFF:
                        if (tr.target.HasBuff(Buff.EffectType.INMUNITY_BUFF))
                            tr.target.RemoveBuff((int) tr.amount, Buff.EffectType.INMUNITY_BUFF);
                        break;

                    case Buff.EffectType.CLEAN_POISON_DEBUFF:
                        if (tr.target.HasBuff(Buff.EffectType.POISON_DEBUFF))
                            tr.target.RemoveBuff((int) tr.amount, Buff.EffectType.POISON_DEBUFF);
                        break;

                    case Buff.EffectType.CLEAN_IGNITE_DEBUFF:
                        if (tr.target.HasBuff(Buff.EffectType.IGNITE_DEBUFF))
                            tr.target.RemoveBuff((int) tr.amount, Buff.EffectType.IGNITE_DEBUFF);
                        break;

                    case Buff.EffectType.REVIVE:
                        AttemptToReviveCharacter(tr.target.ID, tr);
                        break;

                    // Direct stat changes take a separate path from the regular buff creation in
                    // the default case.
                    case Buff.EffectType.DIRECT_STAT_CHANGE:
                        tr.target.CreateApplyDirectBuff(skillResult.fromCharacter, tr);
                        break;

                    // Every effect type not listed becomes a buff created from the entry.
                    default:
                        tr.target.CreateBuff(skillResult.fromCharacter, tr);
                        break;
                }
            }
            else
            {
                var label = BattleCanvas._instance.Load<TemporaryLabel>();

                label.Show(
                    battleManager.GetActiveCharactersAmount(),
                    tr.target.view.gameObject,
                    "MISS",
                    TemporaryLabel.LABEL_TYPES.MISS,
                    1.5f,
                    false);
            }
        }
    }

    /// <summary>
    /// Invoked when the queue is empty; a null callback is ignored.
    /// </summary>
    public void OnFinishAnimation()
    {
        if (onVisualSkillFinished != null)
        {
            onVisualSkillFinished();
        }
    }

    /// <summary>
    /// Rechecks success because it is public. From ExecuteTargetResult it is only reached for
    /// successful entries. The battle manager revives the character first, and then a buff is
    /// created from the same entry.
    /// </summary>
    public void AttemptToReviveCharacter(string id, SkillResultTarget skillResultTarget)
    {
        if (skillResultTarget.resultType == SkillResultSuccess.SUCCESS)
        {
            battleManager.ReviveCharacter(id);
            skillResultTarget.target.CreateBuff(skillResult.fromCharacter, skillResultTarget);
            return;
        }

        Debug.Log("#Revive# REVIVE FAILED FOR CHARACTER " + id);
    }

    #endregion
}
