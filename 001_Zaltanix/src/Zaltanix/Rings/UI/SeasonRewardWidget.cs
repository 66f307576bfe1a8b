/*
 * Reward tier widget for the season list. It shows the tier icon, either the tier's rank position
 * or its percentage threshold, its rewards, and the highlight when the player is in the tier.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class SeasonRewardWidget : RewardWidget
    {
        public Image seasonIcon;
        public TMPro.TMP_Text percentLabel;
        public TMPro.TMP_Text percentTitleLabel;

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }

        public override void Refresh()
        {
            FillResources();
            // A percent of 0 means the tier is bounded by a rank position, so the position is
            // shown with the rank text; otherwise the percent is shown with a "%" sign.
            var txt = data.model.percent == 0 ? "BU_SEASON_RANK" : "BU_SEASON_INSIDE";
            percentTitleLabel.text = LanguageWrapper.Get(txt, LanguageSheetType.BUILDER);
            percentLabel.text = data.model.percent == 0 ? data.model.position.ToString() : data.model.percent.ToString()+ "%";
            // The tier icon is looked up by the tier id; a missing sprite is logged and the image
            // gets null.
            var icon = data.assetProvider.ProvideResourceByName<Sprite>(data.model.id);
            if (icon == null)
            {
                Debug.LogError("Sprite: " + data.model.id);
            }
            seasonIcon.sprite = icon;
            myBackground.SetActive(data.imIn);
        }

        /// <summary>
        /// Unlike in the base version, resources always start at slot 2. Items fill from slot 0,
        /// any slot below 2 they leave empty is disabled, and then resources follow. Example with
        /// five slots, items {"x","none"} and resources {"gold","gems"}: slot 0 gets x, slot 1 is
        /// disabled, slots 2 and 3 get the resources, and slot 4 is disabled.
        /// </summary>
        protected override void FillResources()
        {
            int j = -1;
            int i = 0;
            for (i = 0; i < data.model.items.Length && i < resourceWidgets.Count; i++)
            {
                if (data.model.items[i].Equals("none"))
                {
                    j = i - 1;
                    break;
                }
                Sprite crafting = WidgetHelpers.GetResourceSprite(data.model.items[i], data.assetProvider);

                if(crafting == null)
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
            j++;

            i = 2; // RESET FOR RESOURCES

            for (int k = j; k < i ; k++)
            {
                resourceWidgets[k].Disable();
            }


			int offset = i; // RESET FOR RESOURCES

            for (i = offset; i < data.model.resources.Length + offset && i < resourceWidgets.Count; i++)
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
                    Debug.LogError("SPRITE: "+ data.model.resources[idx]);
                }


                var widgetData = new ResourceWidgetData(WidgetHelpers.GetResourceSprite(data.model.resources[idx], data.assetProvider), data.model.amounts[idx], 0);
                resourceWidgets[i].Initialize(widgetData);
                resourceWidgets[i].Enable();
                j = i;
            }

            j++;

            for (i = j; i < resourceWidgets.Count; i++)
            {
                resourceWidgets[i].Disable();
            }
        }
    }
}
