/*
 * Data holders: an empty one for the season area, and one that carries a tier model, the asset
 * provider for its sprites, and whether the player is in that tier.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Player;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class SeasonAreaWidgetData : BaseWidgetData
    {
    }

    public class SeasonDataWidgetData: BaseWidgetData
    {
        public ArenaSeasonStaticModel model;
        public IAssetProvider assetProvider;
        public bool imIn;
        public SeasonDataWidgetData(ArenaSeasonStaticModel _model, IAssetProvider _assetProvider, bool _imIn)
        {
            model = _model;
            assetProvider = _assetProvider;
            imIn = _imIn;
        }
    }
}
