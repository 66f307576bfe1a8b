/*
 * Walks every skill static model and looks up the effect static model for each of its effect
 * entries. Null or empty entries are logged as warnings and skipped, then the task completes.
 */
namespace Zaltanix.Rings.Gameplay
{
	using System.Collections.Generic;
	using Zaltanix.Rings.Base;
	using Zaltanix.Rings.Gameplay.Skill;
	using Zaltanix.Rings.RingsCharacter;
	using zaltanix.taskmanager;
	using zaltanix.corebase;
	using Zenject;
	using UnityEngine;
		
	/// <summary>
	/// Validate that the effects of the skills are all implemented 
	/// and the effect controller exists.
	/// </summary>
	public class TaskEffectValidation:Task
	{

		[Inject]
		IGameStaticModel _baseGameStaticModel;

		/// <summary>
		/// Does the start.
		/// </summary>
		protected override void DoStart ()
		{
			RingsGameStaticModel model = (RingsGameStaticModel) _baseGameStaticModel;
			
			Dictionary<string,SkillStaticModel> sm = model.GetAllSkillStaticModel();
			List<string> skillKeys = new List<string>(sm.Keys);
			
			foreach(string s in skillKeys)
			{
				SkillStaticModel sk = sm[s];

				for(int i = 0; i < sk.effects.Length;i++)
				{
					
					string ef = sk.effects[i];
					if(ef == null || ef == "")
					{
						Debug.LogWarning( sk.id + " effect null");
						continue;
					}
					// Everything from the first colon onward is dropped before the lookup, so an
					// entry such as abc:2 is looked up as abc.
					int ind = ef.IndexOf(":");
					if(ind != -1)
						ef = ef.Substring(0,ef.IndexOf(":"));
									
					string type = model.GetEffectStaticModelById(ef).effect_type;
										
				}
			}
			Complete ();
		}
	}
}
