/*
 * Builds the data for an element filter button by setting the shared WidgetHelpers asset provider
 * just long enough to load the element sprite.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class FilterButtonWidgetHelper
    {
        public static ActiveColorButtonWidgetData GetData(
            IAssetProvider _assetProvider,
            bool[] activeFilters,
            CharactersMenuUI.FilterButton filterButton,
            Action<int> _onClickCallback)
        {
            WidgetHelpers.assetProvider = _assetProvider;
            // The filter type's int value indexes activeFilters and is also the button function,
            // so the click callback gets the filter index. White means active and grey inactive.
            var data = new ActiveColorButtonWidgetData(activeFilters[(int)filterButton.type], Color.white, Color.grey, 
                String.Empty, (int)filterButton.type, WidgetHelpers.GetElementSprite(filterButton.type), _onClickCallback);
            // The static provider is cleared so it is set only during this call.
            WidgetHelpers.assetProvider = null;
            return data;
        }
    }
}
