/*
 * Builds PortraitWidgetData for the local user from several sources. The icon is the hexagon icon
 * of the user's avatar character, loaded by name through the asset provider. The rest are the nick
 * in upper case, an empty clan name, the main player's level plus one, its percent_xp and the ELO
 * from the user controller.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.corebase.user;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class PortraitWidgetHelper
    {
        public static PortraitWidgetData GetData(IAssetProvider _assetProvider,
            RingsUserModel userModel, RingsCharacterDynamicModel _mainPlayer, UserController _userController)
        {
            Sprite icon = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(userModel.avatar_character, ConfigResources.TYPE_ICON.HEXAGON));
            PortraitWidgetData s =
                new PortraitWidgetData(icon,
                _userController.GetNick().ToUpper(),
                string.Empty,
                _mainPlayer.level + 1,
                _mainPlayer.percent_xp, _userController.GetElo());
            return s;
        }
    }
}
