/*
 * Wraps one skill for battle: a template holding the skill's fixed definition, a dynamic model
 * holding its level and tier, a turn cooldown counter, and the effect controllers built from the
 * template's effect strings. The constructor parses the trigger and the animation names and
 * creates the controllers once, at the level held at that moment. Per-level arrays in the
 * template, such as cooldown and tiers, are indexed by Level clamped to their length. SkillManager
 * reads EffectControllers and the attacker and receiver animation types when it executes the
 * skill.
 */
namespace Zaltanix.Rings.Gameplay.Skill
{
	using System;
	using System.Collections.Generic;
	using Zaltanix.Rings.Base;
	using Zaltanix.Rings.Battle;
	using Zaltanix.Rings.Gameplay.Effect;
	using Zaltanix.Rings.RingsCharacter;
	using UnityEngine;
	using Zaltanix.RPG.Stats;
	
	public class RingsSkillModel
	{
		private EffectControllerFactory effectControllerFactory;
		
		/// <summary>
		/// Stays true unless the parsed trigger is NONE, so any other trigger marks the skill as
		/// passive.
		/// </summary>
		private bool isPassiveSkill = true;

		private ConfigAnimation.ANIMATION_TYPE visualActionAttacker;
		private ConfigAnimation.ANIMATION_TYPE visualActionReceiver;
		
		//If an skill has been used in a turn, flag it for the DecreaseCooldown method
		// to not being decreased that turn
		private bool hasBeenUsed = true; 
		/// <summary>
		/// Filled once by CreateEffects in the constructor, in the order of template.effects; later
		/// level changes do not rebuild it.
		/// </summary>
		private List<EffectController> effectControllers;

		/// <summary>
		/// The setters of the properties below write straight into this object and data, not into
		/// values held by this class.
		/// </summary>
		public SkillStaticModel template{ get; private set;}

		public SkillDynamicModel data{ get; private set;}


		private SkillTriggerType triggerType;

		public string Id
		{
			get
			{
				return template.id;
			}
			set
			{
				template.id = value;
			}
		}
		
		public bool Visible
		{
			get
			{
				return template.visible;
			}
			set
			{
				template.visible = value;
			}
		}
		
		public int Level
		{
			get
			{
				return data.level;
			}
			set
			{
				data.level = value;
			}
		}
		
		public float Trigger_probability
		{
			get
			{
				return template.trigger_probability;
			}
			set
			{
				template.trigger_probability = value;
			}
		}
		
		public string[] Effects
		{
			get
			{
				return template.effects;
			}
			set
			{
				template.effects = value;
			}
		}
		
		public string[] Level_up_texts
		{
			get
			{
				return template.level_up_texts;
			}
			set
			{
				template.level_up_texts = value;
			}
		}

		public string[] Level_up_tiers
		{
			get
			{
				return template.level_up_tiers;
			}
			set
			{
				template.level_up_tiers = value;
			}
		}

		public bool IsBasicAttack
		{
			get
			{
				return template.is_basic_attack;
			}
			set
			{
				template.is_basic_attack = value;
			}
		}

		public ConfigAnimation.ANIMATION_TYPE VisualActionAttacker
		{
			get
			{
				return visualActionAttacker;
			}
			
			set
			{
				visualActionAttacker = value;
			}
		}
		
		public ConfigAnimation.ANIMATION_TYPE VisualActionReceiver
		{
			get
			{
				return visualActionReceiver;
			}
			
			set
			{
				visualActionReceiver = value;
			}
		}

		public List<EffectController> EffectControllers
		{
			get
			{
				return effectControllers;
			}
		}
		
		public SkillTriggerType TriggerType
		{
			get
			{
				return triggerType;
			}
		}

		//actual cooldown
		private int cooldown;
		/// <summary>
		/// The setter logs every change, but RemoveCooldown, ResetCooldown and DecreaseCooldownTurn
		/// write the field directly and skip the log.
		/// </summary>
		public int Cooldown
		{
			get
			{
				return cooldown;
			}
			set 
			{
				Debug.Log (Id + " SET COOLDOWN " + value);
				cooldown = value;
			}
		}

		public bool IsPassiveSkill
		{
			get
			{
				return isPassiveSkill;
			}
		}

		public bool HasBeenUsed
		{
			get
			{
				return hasBeenUsed;
			}
			set
			{
				hasBeenUsed = value;
			}
		}

		public bool forceSelectedTarget;

		public RingsSkillModel(SkillStaticModel staticMode, SkillDynamicModel dynamicModel, EffectControllerFactory effectControllerFactory)
		{
			

			this.template = staticMode;
			
			data = dynamicModel;
			
			// Parses the trigger ignoring case; Enum.Parse throws if the string matches no
			// SkillTriggerType value, and nothing here catches it, so construction fails.
			this.triggerType = (SkillTriggerType)Enum.Parse(typeof(SkillTriggerType), template.trigger, true);
			
			this.cooldown = 0;
			
			this.effectControllerFactory = effectControllerFactory;
			
			if ( this.triggerType == SkillTriggerType.NONE)
			{
				isPassiveSkill = false;		
			}

			// The animation names are upper-cased and then parsed case-sensitively. On failure
			// both names are logged and the editor is paused with Debug.Break. Any field not yet
			// assigned keeps its default value.
			try {
				visualActionAttacker = (ConfigAnimation.ANIMATION_TYPE)System.Enum.Parse(typeof(ConfigAnimation.ANIMATION_TYPE), template.visual_action_attacker.ToUpper() );
				visualActionReceiver = (ConfigAnimation.ANIMATION_TYPE)System.Enum.Parse(typeof(ConfigAnimation.ANIMATION_TYPE), template.visual_action_receiver.ToUpper() );
			}
			catch(Exception)
			{
				Debug.LogError("CANT PARSE " +  template.visual_action_attacker + "  OR " + template.visual_action_receiver);
				Debug.Break ();
			}
			
			// Must exist before CreateEffects runs, because that method appends to it.
			effectControllers = new List<EffectController>();

			CreateEffects();
		}
		
		/* gets an effect from the effects string array, gets an instance from the factory and adds it to the controllers list */
		private void CreateEffects()
		{
			foreach( string effect in template.effects )
			{
				// Controllers receive Level - 1, so a level-1 skill creates its effects at index 0
				// and a level-0 skill passes -1.
				EffectController ctrl = effectControllerFactory.CreateEffectController(effect, Level-1);
				effectControllers.Add(ctrl);
			}
		}
		
		public void RemoveCooldown()
		{
			cooldown = 0;
		}

		public void ResetCooldown()
		{
			// Restarts the counter from the per-level table: with cooldown {3,2,1} and Level 5 the
			// index clamps to 2, giving 1, while Level 0 reads index 0.
			cooldown = template.cooldown[Mathf.Clamp(Level,0,template.cooldown.Length-1)];
		}
		
		public int BaseCooldown()
		{
			return template.cooldown[Mathf.Clamp(Level,0,template.cooldown.Length-1)];
		}

		/// <summary>
		/// Same clamped lookup as BaseCooldown but for any level, so negative levels read index 0
		/// and large ones read the last entry.
		/// </summary>
		public int GetCooldownByLevel(int _level)
		{
			return template.cooldown[Mathf.Clamp(_level,0,template.cooldown.Length-1)];
		}

		public void DecreaseCooldownTurn()
		{
			// A use consumes the flag instead of a tick: the first call after a use only clears
			// it, and the next call decrements. The flag starts true, so the first call after
			// construction also skips.
			if(hasBeenUsed)
			{
				hasBeenUsed = false;
				return;
			}
			// The counter never goes below zero.
			if( cooldown > 0)
			{
				cooldown--;
			}
		}

		/**
		 *  returns the percentage of life do the skill to the target
		 */
		public ConfigGameplay.FinalDamageCalculation GetDamageAppliedFromTheEffects(BattleManager battleManager, string attackerId, string targetId)
		{
			float damage = 0 ;
			
			RingsBattleCharacterController targetChar = battleManager.GetActiveCharacterById(targetId, true);
			

			

			// With no active target the result holds 0 in the HP slot and 1 as the ratio.
			if(targetChar == null)
			{
				Debug.LogError("TARGETCHAR NULL");
				return new ConfigGameplay.FinalDamageCalculation(0,1);
			}

			for (int i = 0; i < effectControllers.Count; i++)
			{
				EffectController ctrl = effectControllers[i];
				// Only attack-and-die effects add to this estimate; every other effect type is
				// skipped.
				if ( ctrl is EffectControllerAttackAndDie )

				{
					EffectControllerAttackAndDie ctrlAa = ctrl as EffectControllerAttackAndDie;
					if (ctrlAa != null) {
						// If the attacker is not an active character, the target stands in as
						// attacker for both hit power and element type.
						RingsBattleCharacterController attackerChar = battleManager.GetActiveCharacterById(attackerId, true) ?? targetChar;
						float hitPower = ctrlAa.CalculateHitPowerToTarget(attackerChar, targetChar);
						damage += ConfigGameplay.CalculateFinalDamage(hitPower, 0, attackerChar.GetElementType(), targetChar);
					}
				}

			}
			float targetCharHP = targetChar.GetStatValue(StatType.HP);

			// With no damage the result is the target's current HP and a ratio of 1.
			if(damage == 0)
				return new ConfigGameplay.FinalDamageCalculation(targetCharHP,1);

			float actualHP = targetCharHP - damage;

			// Remaining HP and the fraction left: 200 HP with 50 damage gives 150 and 0.75, and
			// damage above HP makes both values negative.
			ConfigGameplay.FinalDamageCalculation dmgCalc = new ConfigGameplay.FinalDamageCalculation(actualHP, (actualHP / targetCharHP));

			return dmgCalc;

		}

		public string LocalizedName {
			get {
				// Localization keys are the skill id plus a _NAME or _DESCRIPTION suffix, looked
				// up in the SKILLS sheet.
				return LanguageWrapper.Get(Id+"_NAME",LanguageSheetType.SKILLS);
			}
		}

		public string LocalizedDescription {
			get {
				return LanguageWrapper.Get(Id+"_DESCRIPTION",LanguageSheetType.SKILLS);
			}
		}

		public bool IsBlocked()
		{
			List<string> tiers = new List<string>(template.level_up_tiers);
			// Tier for the current level, clamped to the bounds of the tier list.
			string tier = tiers[Mathf.Clamp (Level, 0, tiers.Count - 1)];
			// Only a level-0 skill can be blocked, and it is blocked unless tier index 0 is
			// exactly TIER-0. Any level above 0 is never blocked.
			if (Level == 0)
			{
				bool blocked = !tier.Equals("TIER-0");
				return blocked;
			}
			else
			{
				return false;
			}
		}

		public void LevelUp()
		{
			Level++;
			// The tier follows the new level, clamped: with three tiers, going from level 2 to 3
			// still reads index 2.
			data.tier = template.level_up_tiers[Mathf.Clamp(Level,0,template.level_up_tiers.Length-1)];
		}
	}
}
