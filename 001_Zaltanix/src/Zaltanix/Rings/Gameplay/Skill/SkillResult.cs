/*
 * Value types that carry the outcome of one executed skill to the visual layer. A SkillResult
 * names the skill, the caster and the attacker and receiver animations, and holds a list of
 * SkillResultTarget entries. Each entry gives an affected character and its effect type, amount,
 * duration, delay, cooldown, animation event, success, critical and apply-mode values, plus an
 * optional stat modifier.
 */
namespace Zaltanix.Rings.Gameplay.Skill
{
	using System.Collections.Generic;
	using Zaltanix.Rings.RingsCharacter;
	using Zaltanix.Rings.Battle;
	using Zaltanix.Rings.Gameplay.Buff;

	public struct SkillResult
	{
		public string skillName;
		public RingsBattleCharacterController fromCharacter;
		public ConfigAnimation.ANIMATION_TYPE visualAttacker;
		public ConfigAnimation.ANIMATION_TYPE visualReceiver;
		/// <summary>
		/// Copies of this struct share the same list object, so a change to resultTargets shows in
		/// every copy.
		/// </summary>
		public List<SkillResultTarget> resultTargets;
	
		public SkillResult(string skillName, RingsBattleCharacterController from, ConfigAnimation.ANIMATION_TYPE visualAttacker,
		                   ConfigAnimation.ANIMATION_TYPE visualReceiver, List<SkillResultTarget> skillResultTargets)
		{
			this.skillName = skillName;
			this.fromCharacter = from;
			this.visualAttacker = visualAttacker;
			this.visualReceiver = visualReceiver;
			resultTargets = skillResultTargets;
		}
	}

	public struct SkillResultTarget
	{
		public EffectType effectType;
		public RingsBattleCharacterController target;
		public float amount;
		public bool amountInPercentage;
		public SkillResultPermanent permanentType;

		public int animationEventNumber;
		public float progressPerc;
		public int duration;
		public int cooldown;
		public int initialDelay;
		public SkillResultSuccess resultType;
		public SkillResultIsCritical criticalType;
		public SkillResultApplyMode applyModeType;
		public Zaltanix.RPG.Stats.StatModifier statModifier;

		/// <summary>
		/// statModifier is optional and defaults to null.
		/// </summary>
		public SkillResultTarget(EffectType _effectType, RingsBattleCharacterController _target, float _amount,
		                         bool _amountInPercentage, SkillResultPermanent _permanentType, int _duration, int _initialDelay, int _coolDown,
		                         int _animationEventNumber, SkillResultSuccess _resultType, SkillResultIsCritical _criticalType, 
		                         SkillResultApplyMode _applyModeType, Zaltanix.RPG.Stats.StatModifier _statModifier = null)
		{
			effectType = _effectType;
			target = _target;
			amount = _amount;
			amountInPercentage = _amountInPercentage;
			permanentType = _permanentType;
			duration = _duration;
			initialDelay = _initialDelay;
			cooldown = _coolDown;
			animationEventNumber = _animationEventNumber;
			criticalType = _criticalType;
			resultType = _resultType;
			// progressPerc has no constructor parameter and always starts at 0.
			progressPerc = 0;
			applyModeType = _applyModeType;
			statModifier = _statModifier;
		}
	}
}
