/*
 * Holds the texts, level, materials and flags of the skill upgrade panel, plus the improve and
 * back callbacks, as built by CraftAreaSkillInfoWidgetHelper. The improve callback stays private
 * and is reached only through ImproveCallback, which checks canImprove first. levelText turns the
 * blocked flag and the level into the label the widget shows.
 */
using Zaltanix.Core.Game.AssetsProviders;
using System.Collections.Generic;
using System;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;

namespace Zaltanix.Rings.UI
{

    public class CraftAreaSkillInfoWidgetData : BaseWidgetData
    {
        public string idSkill;
        public string name;
        public int level;
        public string description;
        public bool canImprove;
        public IAssetProvider assetProvider;
        public List<string> skillLevels;
        public Action backCallback;
        
        /// <summary>
        /// Receives the skill id and the blocked flag.
        /// </summary>
        Action<string,bool> improveCallback;
        public List<MaterialAmount> resources;

        public bool isBlocked;

        /// <summary>
        /// The helper always passes "gold" here, with the tier price in amountPrice.
        /// </summary>
        public string resourcePrice;
        public int amountPrice;
        public int cooldown;
        public bool external;


        public CraftAreaSkillInfoWidgetData(string _idSkill,bool _canImprove, string _name,
            string _description, int _cooldown, int _level, bool _isBlocked, List<string> _skillLevels, Action _backCallback, 
            Action<string,bool> _improveCallback, List<MaterialAmount> _resources,IAssetProvider _assetProvider, string _resourcePrice, int _amountPrice,bool _external)
        {
            resourcePrice = _resourcePrice;
            amountPrice = _amountPrice;
            isBlocked = _isBlocked;
            resources = _resources;
            improveCallback = _improveCallback;
            canImprove = _canImprove;
            idSkill = _idSkill;
            name = _name;
            level = _level;
            description = _description;
            assetProvider = _assetProvider;
            skillLevels = _skillLevels;
            backCallback = _backCallback;
            cooldown = _cooldown;
            external = _external;
        }

        /// <summary>
        /// Ignores the call entirely while canImprove is false, and passes the blocked state along
        /// so the receiver can tell unlocking from levelling.
        /// </summary>
        public void ImproveCallback(string _idSkill)
        {
            if(!canImprove)
            {
                return;
            }
            if(improveCallback != null)
            {
                improveCallback.Invoke(_idSkill, isBlocked);
            }
        }

        /// <summary>
        /// A blocked skill shows the blocked text instead of a level. The helper has already raised
        /// a blocked skill's level by one.
        /// </summary>
        public string levelText
        {
            get
            {
                if(isBlocked)
                {
                    return LanguageWrapper.Get("BU_SKILL_BLOCKED", LanguageSheetType.BUILDER);
                } else
                {
                    return string.Format(LanguageWrapper.Get("BU_LEVEL", LanguageSheetType.BUILDER), level.ToString());
                }
            }
        }
        
    }
}
