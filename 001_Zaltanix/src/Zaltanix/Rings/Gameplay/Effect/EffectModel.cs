/*
 * Defines the effect data types: EffectStaticModel holds an effect's configured values,
 * EffectDynamicModel and RingSkillModel are empty holders, and EffectModel wraps a static and a
 * dynamic model. EffectModel converts the static model's type strings to enums once in its
 * constructor. Its other properties forward straight to the static model, which the effect
 * controllers read by level index.
 */
using zaltanix.corebase;

using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.Rings.Gameplay.Effect
{
	internal class RingSkillModel
	{
		public RingSkillModel()
		{
		}
	}
	
	public class EffectDynamicModel
	{
		public EffectDynamicModel()
		{
			
		}
		
	}
	
	public class EffectStaticModel
	{
		// STATIC MODEL
		public string id;
		public string script;
		public string effect_type;
		public string element_type;
		public string target_type;
        /// <summary>
        /// probability, duration and parameters hold one entry per level; controllers that index
        /// them by level clamp the level into each array's range, so the last entry also serves
        /// higher levels.
        /// </summary>
        public float   [] probability;
        public int     [] duration;
		public int target_count;
        public string  visual_action;
		public string[] parameters;
		public string search_parameters;
		public string skill_when_finish;
		public string buff_condition;
		public string buff_effect_type;
		public string [] buff_parameters;
        public float   [] buff_probability;
		
	}
	
	public class EffectModel
	{
		
		EffectStaticModel template;
		EffectDynamicModel data;
		
		EffectTargetType effectTargetType;
		ELEMENT_TYPE elementType;
		
		EffectType effectType;
		EffectType buffEffectType;
		
		BUFF_CONDITION buffCondition;
		
		public EffectModel(EffectStaticModel staticModel, EffectDynamicModel dynamicModel)
		{
			template = staticModel;
			data = dynamicModel;
			
			// The enums are cached here, so changing Effect_type, Target_type or Element_type
			// later does not change EffectType, EffectTargetType or ElementType.
			effectType = template.effect_type.ToEnum<EffectType>(EffectType.DAMAGE);
			effectTargetType = template.target_type.ToEnum<EffectTargetType>(EffectTargetType.OWN);
			elementType = template.element_type.ToEnum<ELEMENT_TYPE>(ELEMENT_TYPE.FIRE);
			// Buff type and condition are converted the same way, while buff_parameters and
			// buff_probability stay raw and are exposed through BuffParameters and
			// BuffProbability.
			buffEffectType = template.buff_effect_type.ToEnum<EffectType>(EffectType.DAMAGE);
			buffCondition = template.buff_condition.ToEnum<BUFF_CONDITION>(BUFF_CONDITION.NONE);
			
		}
		
		#region template properties
		/// <summary>
		/// Setters write into the static model given to the constructor, so anything else holding
		/// that object sees the change.
		/// </summary>
		public string Id{get{return template.id;}set{template.id = value;}}
		
		public string Script{get{return template.script;}set{template.script = value;}}
		public string Target_type{get{return template.target_type;}set{template.target_type = value;}}
		public string Effect_type{get{return template.effect_type;}set{template.effect_type = value;}}
		public string Element_type{get{return template.element_type;}set{template.element_type = value;}}
		
		public float[] Probability{get{return template.probability;}set{template.probability = value;}}
		public int[] Duration{get{return template.duration;}set{template.duration = value;}}
		public int Target_count{get{return template.target_count;}set{template.target_count = value;}}
		
		public string [] Parameters{get{return template.parameters;}set{template.parameters = value;}}
		public string SearchParameters{get{return template.search_parameters;}set{template.search_parameters = value;}}
		public string SkillWhenFinish
		{
			get{ return template.skill_when_finish;}
			set{ template.skill_when_finish = value; }
		}
		
		
		public float[] BuffProbability{get{return template.buff_probability;}set{template.buff_probability = value;}}
		public string [] BuffParameters{get{return template.buff_parameters;}set{template.buff_parameters = value;}}
		
		#endregion
		
		#region calculated properties
		
		public EffectTargetType EffectTargetType
		{
			get{return effectTargetType;}
		}
		
		public ELEMENT_TYPE ElementType
		{
			get{ return elementType;}
		}
		
		public EffectType EffectType
		{
			get { return effectType;}
		}
		
		public EffectType BuffEffectType
		{
			get { return buffEffectType;}
		}
		
		public BUFF_CONDITION BuffCondition
		{
			get { return buffCondition;}
		}
		
		#endregion
		
	}
}
