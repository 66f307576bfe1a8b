/*
 * Builds skill and effect models by looking up static data by id in the injected static model,
 * cast to RingsGameStaticModel, and pairing it with dynamic data. The cast is repeated lazily in
 * each getter because Zenject fills injected fields only after the constructor has run, so
 * ringsStaticData starts out empty.
 */
using Zenject;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.Items;
using Zaltanix.RPG.Stats;

public class ModelFactory
{
	[Inject]
	public IGameStaticModel staticData;
	
	RingsGameStaticModel ringsStaticData;
	
	[Inject(Id = "localplayer")]
	public IGameDynamicModel dynamicData;
	
	[Inject]
	public EffectControllerFactory effectFactory;
	
	public ModelFactory()
	{
		ringsStaticData = (RingsGameStaticModel) staticData;
	}
	
	public RingsSkillModel GetSkillModel(string skillName, SkillDynamicModel dynamicModel = null)
	{
		if(ringsStaticData == null)
		{
			ringsStaticData = (RingsGameStaticModel) staticData as RingsGameStaticModel;
		}
		
		SkillStaticModel skillStaticModel = ringsStaticData.GetSkillStaticModelById(skillName);
		
		// Callers with no saved skill state get a fresh SkillDynamicModel.
		if(dynamicModel == null)
				dynamicModel = new SkillDynamicModel();
		
		RingsSkillModel model = new RingsSkillModel(skillStaticModel,dynamicModel, effectFactory);
		
		return model;
	}
	
	public EffectModel GetEffectModel(string effectName)
	{
		if(ringsStaticData == null)
		{
			ringsStaticData = (RingsGameStaticModel) staticData;
		}
		
		EffectStaticModel effectStaticModel = ringsStaticData.GetEffectStaticModelById(effectName);
		
		// Every effect model gets its own new dynamic model.
		EffectDynamicModel dynamicModel = new EffectDynamicModel();
		
		EffectModel model = new EffectModel(effectStaticModel,dynamicModel);
		
		return model;
	}
	
}
