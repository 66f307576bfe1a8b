/*
 * Builds a CharTitleWidgetData from a character's static model, using rarity both for the star
 * sprite and for the number of stars shown.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
    public class CharTitleWidgetHelper
    {
        public static CharTitleWidgetData GetData(IAssetProvider _assetProvider
            , RingsCharacterStaticModel _staticModel
        )
        {
            // Assigned for the WidgetHelpers sprite lookups below and set back to null once the
            // data is built.
            WidgetHelpers.assetProvider = _assetProvider;
            
            string _idCharacter = _staticModel.id;
            CharTitleWidgetData data = new CharTitleWidgetData(
                _idCharacter,
                WidgetHelpers.GetElementSprite(_staticModel.Element),
                WidgetHelpers.GetRoleSprite(_staticModel.ROL.ToString()),
                WidgetHelpers.GetStarSprite(_staticModel.rarity),
                _staticModel.LocalizedName,
                _staticModel.LocalizedSubtitle,
                _staticModel.rarity
            );
            
            WidgetHelpers.assetProvider = null;
            
            return data;
        }
    }
}
