/*
 * Builds MissionWidget's data from a quest id. It looks the quest up in the dynamic model, then
 * reads reward resources, reward amounts and XP from the static template named by that quest's
 * template_id. It also keeps the asset provider, the static model and both callbacks for the
 * widget.
 */
using System;
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Rings.Base;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class MissionWidgetData : BaseWidgetData
    {
        public QuestDynamicModel quest;
        /// <summary>
        /// Paired by index with rewardAmount. The widget shows only as many entries as both arrays
        /// and its slots allow.
        /// </summary>
        public string[] rewardResource;
        public Int32[] rewardAmount;
        public Int32 xp;
        public IAssetProvider assetProvider;
        /// <summary>
        /// Called by the widget with the quest id when a completed, unclaimed quest is collected.
        /// </summary>
        public Action<string> collectCallback;

        public RingsGameStaticModel gameStaticModel;
        /// <summary>
        /// Called by the widget once its claim animation has slid and faded out.
        /// </summary>
        public Action onAnimationFinish;
        
        public MissionWidgetData(IAssetProvider assetProvider, RingsGameStaticModel gameStaticModel, RingsGameDynamicModel gameDynamicModel, string questId, Action<string> collectCallback, Action onAnimationFinish)
        {
            quest = gameDynamicModel.quests[questId];
            rewardResource = gameStaticModel.quests[quest.template_id].reward_resource;
            rewardAmount = gameStaticModel.quests[quest.template_id].reward_amount;
            this.assetProvider = assetProvider;
            this.collectCallback = collectCallback;
            this.gameStaticModel = gameStaticModel;
            xp = gameStaticModel.quests[quest.template_id].xp;

            this.onAnimationFinish = onAnimationFinish;
        }
    }
}
