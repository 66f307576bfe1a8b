/*
 * Creates battle character models with their skills resolved: each skill name in the character's
 * list goes to ModelFactory along with that character's dynamic data for the skill.
 * CreateByCharacterModel keeps the model's own level, while CreateByID looks the character up in
 * the warehouse and applies the given level. Both mark the character as not a boss.
 */
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;
using System.Collections.Generic;


namespace Zaltanix.Rings.RingsCharacter
{
    public class RingsBattleCharacterModelFactory
    {

        [Inject]
        private IWarehouse<RingsCharacterModel> characterWarehouse;
        [Inject]
        private ModelFactory factory;

        public RingsBattleCharacterModel CreateByCharacterModel(RingsCharacterModel model)
        {

            List<RingsSkillModel> skills = new List<RingsSkillModel>();
            
            foreach (string skillName in model.SkillsList)
            {
                skills.Add(factory.GetSkillModel(skillName, model.GetDynamicSkillByName(skillName)));
            }

            return new RingsBattleCharacterModel(model, skills, false, model.Level);
        }

        public RingsBattleCharacterModel CreateByID(string id, int level)
        {
            List<RingsSkillModel> skills = new List<RingsSkillModel>();
            RingsCharacterModel characterModel = characterWarehouse.Find(id);

            foreach (string skillName in characterModel.SkillsList)
            {
                skills.Add(factory.GetSkillModel(skillName, characterModel.GetDynamicSkillByName(skillName)));
            }

            return new RingsBattleCharacterModel(characterModel, skills, false, level);

        }

    }
}
