/*
 * Builds CraftAreaSkillInfoWidgetData for one skill, using the character's own copy of the skill
 * when a current model is given and the factory's template otherwise. The next level-up tier picks
 * a cost entry, whose resources are matched against the MEMORIES inventory to list the materials
 * and decide canImprove. As in the item helper, WidgetHelpers.assetProvider is set while
 * WidgetHelpers is called and cleared before the normal return.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaSkillInfoWidgetHelper
    {
        public static CraftAreaSkillInfoWidgetData GetData(
            IAssetProvider _assetProvider, 
            RingsCharacterModel _currentModel, 
            RingsCharacterStaticModel _charStaticModel, 
            string _skillID, 
            ModelFactory factory,
            System.Action _backCallback,
            System.Action<string,bool> _improveCallback,
            RingsGameStaticModel _ringsGameModel,
            IWarehouse<Inventory> inventoryWarehouse,
            RingsCharacterDynamicModel _mainPlayer,
            bool _external)
        {
            WidgetHelpers.assetProvider = _assetProvider;
            RingsSkillModel skillModel = factory.GetSkillModel(_skillID, null);
            SkillDynamicModel dsm = null;
            // Without a current model there is no dynamic skill, so blocking, cooldown and level
            // come from the static model, and improving is later disabled.
            if (_currentModel != null)
            {
                dsm = _currentModel.GetDynamicSkillByName(_skillID);
            }
            // An unknown skill id logs an error and returns null, so callers must handle a null
            // result.
            if (skillModel == null)
            {
                Debug.LogError("NO EXISTE LA SKILL");
                return null;
            }

            
            
            bool isblocked = dsm != null ? WidgetHelpers.IsDynamicSkillBlocked(factory, dsm) : skillModel.IsBlocked();
            string name = skillModel.LocalizedName;
            string description = skillModel.LocalizedDescription;
            // -1 marks that there is no character cooldown to show; the widget only prints
            // cooldowns above 0.
            int cooldown = dsm != null ? skillModel.BaseCooldown() : -1;
            int level = dsm != null ? dsm.level : skillModel.Level;

            int price = 0;

            List<string> levels = null;
            if (skillModel.Level_up_texts != null)
            {
                levels = new List<string>(skillModel.Level_up_texts);
            }

            // The number of tiers is the number of possible improvements, and the current level
            // indexes the next tier.
            List<string> upTiers = new List<string>(skillModel.template.level_up_tiers);
            List<MaterialAmount> items = new List<MaterialAmount>();
            bool canImprove = true;
            // Example: with 4 tiers, level 2 uses tier 2's cost; level 4 or more skips pricing and
            // sets canImprove false with an empty material list.
            if (level < upTiers.Count)
            {
                // Since level is already below the tier count, the clamp only changes a negative
                // level, which becomes 0.
                int upTierIndex = Mathf.Clamp(level, 0, upTiers.Count - 1);

                string currentTier = upTiers[upTierIndex];

                SkillLevelUpCost reforgeCost = _ringsGameModel.GetSkillCostByTier(currentTier);

                price = reforgeCost != null ? reforgeCost.price : 0;

                // Done after the tier has been chosen, so the price still comes from the current
                // level while the panel shows the unlock level.
                if (isblocked)
                {
                    level = level + 1;
                }



                Inventory craftInventory = inventoryWarehouse.Find("MEMORIES");

                if (reforgeCost == null)
                {
                    canImprove = false;
                }

                // Every cost resource must be a real, owned item in at least the required amount.
                // A "none" entry, a missing item or a short quantity each disables improving.
                // Missing items are still listed by id so the player sees what is needed.
                for (int i = 0; reforgeCost != null && i < reforgeCost.resources.Length; i++)
                {
                    string resource = reforgeCost.resources[i];
                    if (!resource.Equals("none"))
                    {
                        // Resource templates containing "ELEMENT" are made character-specific by
                        // replacing that substring with the character's element name.
                        string newResource = resource.Contains("ELEMENT") ? resource.Replace("ELEMENT", _charStaticModel.Element.ToString()) : resource;
                        Item it = craftInventory.GetitemByTemplate(newResource);
                        if (it != null)
                        {
                            items.Add(WidgetHelpers.GetItemData(it, reforgeCost.amount[i]));
                            if (it.Quantity < reforgeCost.amount[i])
                            {
                                canImprove = false;
                            }
                        }
                        else
                        {
                            items.Add(WidgetHelpers.GetItemData(newResource, reforgeCost.amount[i]));
                            canImprove = false;
                        }
                    }
                    else
                    {
                        canImprove = false;
                    }
                }

            }
            else
            {
                canImprove = false;
            }

            // Improving requires a character, whatever the materials say.
            if(_currentModel == null)
            {
                canImprove = false;
            }

            CraftAreaSkillInfoWidgetData data = new CraftAreaSkillInfoWidgetData(
                skillModel.Id,
                        canImprove,
                        name,
                        description,
                        cooldown,
                        level,
                        isblocked,
                        levels,
                        _backCallback,
                        _improveCallback,
                        items,
                        WidgetHelpers.assetProvider, "gold", price,_external);
            WidgetHelpers.assetProvider = null;
            return data;     
        }
    }
}
