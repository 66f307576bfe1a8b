/*
 * Widget for one reward tier that lays out its item and resource rewards over a shared list of
 * resource slots. The base Refresh draws nothing, and subclasses call FillResources themselves.
 */
using System.Collections.Generic;
using Zaltanix.ExtensionMethods;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Player;

namespace Zaltanix.Rings.UI
{
    public class RewardWidget : BaseWidget
    {
        /// <summary>
        /// Highlight object that subclasses show when the player is in this tier.
        /// </summary>
        public GameObject myBackground;
        public List<ResourceWidget> resourceWidgets;


        protected SeasonDataWidgetData data
        {
            get { return (SeasonDataWidgetData)baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// Items fill slots from 0, and resources continue right after the last item. An entry
        /// "none" ends its list, and every slot after the last filled one is disabled; j holds the
        /// index of the last filled slot. Example with four slots, items {"a","none"} and resources
        /// {"gold"}: slot 0 gets a, the break leaves j at 0, resources start at slot 1, j ends at
        /// 1, and slots 2 and 3 are disabled. Item sprites fall back to the crafting icon; resource
        /// sprites do not.
        /// </summary>
        protected virtual void FillResources()
        {
            int j = -1;
            for (int i = 0; i < data.model.items.Length && i < resourceWidgets.Count; i++)
            {
                if (data.model.items[i].Equals("none"))
                {
                    j = i - 1;
                    break;
                }
                Sprite crafting = WidgetHelpers.GetResourceSprite(data.model.items[i], data.assetProvider);

                if (crafting == null)
                {
                    crafting = WidgetHelpers.GetCraftingIcon(data.model.items[i], data.assetProvider);
                }

                if (crafting == null)
                {
                    Debug.LogError("SPRITE: " + data.model.items[i]);
                }


                var widgetData = new ResourceWidgetData(crafting, data.model.item_amounts[i], 0);
                resourceWidgets[i].Initialize(widgetData);
                resourceWidgets[i].Enable();
                j = i;
            }
            var offset = j + 1;
            for (int i = offset; i < data.model.resources.Length + offset && i < resourceWidgets.Count; i++)
            {
                int idx = i - offset;
                if (data.model.resources[idx].Equals("none"))
                {
                    j = i - 1;
                    break;
                }

                var sprite = WidgetHelpers.GetResourceSprite(data.model.resources[idx], data.assetProvider);

                if (sprite == null)
                {
                    Debug.LogError("SPRITE: " + data.model.resources[idx]);
                }


                var widgetData = new ResourceWidgetData(WidgetHelpers.GetResourceSprite(data.model.resources[idx], data.assetProvider), data.model.amounts[idx], 0);
                resourceWidgets[i].Initialize(widgetData);
                resourceWidgets[i].Enable();
                j = i;
            }

            j++;

            for (int i = j; i < resourceWidgets.Count; i++)
            {
                resourceWidgets[i].Disable();
            }
        }

        public override void Refresh()
        {
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
