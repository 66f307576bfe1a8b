/*
 * Turns character models into data for full character cards and for a lighter card variant. Each
 * builder assigns the shared static WidgetHelpers.assetProvider before any sprite lookup and sets
 * it back to null before returning, so those lookups belong inside that window. A full
 * RingsCharacterModel gives an unblocked card with the level shown one higher, a static model
 * alone gives a blocked card at level -1, and a dynamic plus static pair blocks the card when the
 * dynamic part is null. GetDataMain and the last GetData pick a builder by checking the full model
 * for null.
 */
using System;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
    public class CharacterWidgetHelper
    {
        /// <summary>
        /// Card backed by a full character model: not blocked, level raised by one, and the upgrade
        /// marker set when any item can be applied or the fragments allow an improvement.
        /// </summary>
        public static CharacterWidgetData GetData
        (RingsGameStaticModel _gameStaticModel, RingsGameDynamicModel _gameDynamicModel
            , IAssetProvider _assetProvider
            , IWarehouse<Inventory> _inventoryWarehouse
            , RingsCharacterModel _charModel,
            Action<string,string> _onClickCallback
        )
        {
            WidgetHelpers.assetProvider = _assetProvider;
            
            
            string _idStatic = _charModel.TemplateId;
            string _idDynamic = _charModel.Id;
            string _iconCharPath = _charModel.View;
            // The model's level is zero-based here, e.g. Level 0 is shown as 1.
            int _characterLevel = _charModel.Level+1;
            bool blocked = false;
            
            FragmentsInfo fragInfo = WidgetHelpers.GetCurrentFragments(_charModel, _inventoryWarehouse);
            bool showMore = WidgetHelpers.CanApplyAnyItem(_charModel, _inventoryWarehouse, _gameStaticModel, _gameDynamicModel);
            
            // Either condition alone turns the marker on; canImprove can only raise it, not clear
            // it.
            if (fragInfo.canImprove)
            {
                showMore = true;
            }
            
            CharacterWidgetData data = new CharacterWidgetData(
                _idStatic,
                _idDynamic,
                WidgetHelpers.GetCharSprite(_iconCharPath),
                WidgetHelpers.GetRoleSprite(_charModel.ROL.ToString()),
                WidgetHelpers.GetStarSprite(_charModel.rarity),
                ConfigUI.GetElementColor(_charModel.ElementType),
                _charModel.LocalizedName,
                _characterLevel,
                _charModel.rarity,
                fragInfo.current,
                fragInfo.max,
                blocked,
                showMore,
                _onClickCallback
            );
            
            WidgetHelpers.assetProvider = null;
            return data;
        }
        
        /// <summary>
        /// Card for a character known only by its static model: blocked, no dynamic id, and level
        /// -1 so the label reads "0".
        /// </summary>
        public static CharacterWidgetData GetData(
            RingsGameStaticModel _gameStaticModel, 
            RingsGameDynamicModel _gameDynamicModel,
            IAssetProvider _assetProvider
            , IWarehouse<Inventory> _inventoryWarehouse
            , RingsCharacterStaticModel _staticModel
            , Action<string,string> _onClickCallback
        )
        {
            WidgetHelpers.assetProvider = _assetProvider;
            
            string _idStatic = _staticModel.id;
            string _iconCharPath = _staticModel.view;
            int _characterLevel = -1;
            bool blocked = true;
            bool showMore = false;

            // Fragments are counted with no dynamic model.
            FragmentsInfo fragInfo = WidgetHelpers.GetCurrentFragments(_staticModel, null, _inventoryWarehouse);

            // The marker lights once fragments reach the maximum, e.g. 10 of 10 or 12 of 10, but
            // not 9 of 10.
            if (fragInfo.current >= fragInfo.max)
            {
                showMore = true;
            }
            
            CharacterWidgetData data = new CharacterWidgetData(
                _idStatic,
                null,
                WidgetHelpers.GetCharSprite(_iconCharPath),
                WidgetHelpers.GetRoleSprite(_staticModel.ROL.ToString()),
                WidgetHelpers.GetStarSprite(_staticModel.rarity),
                ConfigUI.GetElementColor(_staticModel.Element),
                _staticModel.LocalizedName,
                _characterLevel,
                _staticModel.rarity,
                fragInfo.current,
                fragInfo.max,
                blocked,
                showMore,
                _onClickCallback
            );
            
            WidgetHelpers.assetProvider = null;
            
            return data;
        }
        
        /// <summary>
        /// Card from a dynamic and static pair: a null dynamic model gives a blocked card with
        /// level -1 and no dynamic id.
        /// </summary>
        public static CharacterWidgetData GetData(
            IAssetProvider _assetProvider
            , IWarehouse<Inventory> _inventoryWarehouse
            , RingsCharacterDynamicModel _dynamicModel
            , RingsCharacterStaticModel _staticModel
            , Action<string,string> _onClickCallback
        )
        {
            WidgetHelpers.assetProvider = _assetProvider;
            
            string _idStatic = _staticModel.id;
            string _iconCharPath = _staticModel.view;
            // Unlike the full-model builder, the level passes through without adding one, e.g.
            // level 3 is shown as 3.
            int _characterLevel = _dynamicModel != null ? _dynamicModel.level : -1;
            string _idDynamic = _dynamicModel != null ?_dynamicModel.id : null;

            bool blocked = _dynamicModel == null;

            FragmentsInfo fragInfo = WidgetHelpers.GetCurrentFragments(_staticModel, _dynamicModel, _inventoryWarehouse);
            // This builder does not turn on the upgrade marker.
            bool showMore = false;
            
            CharacterWidgetData data = new CharacterWidgetData(
                _idStatic, _idDynamic,
                WidgetHelpers.GetCharSprite(_iconCharPath),
                WidgetHelpers.GetRoleSprite(_staticModel.ROL.ToString()),
                WidgetHelpers.GetStarSprite(_staticModel.rarity),
                ConfigUI.GetElementColor(_staticModel.Element),
                _staticModel.LocalizedName,
                _characterLevel,
                _staticModel.rarity,
                fragInfo.current,
                fragInfo.max,
                blocked,
                showMore,
                _onClickCallback
            );
            
            WidgetHelpers.assetProvider = null;
            return data;
        }

        /// <summary>
        /// Takes the static-only card when _charModel is null, otherwise the full-model card;
        /// _staticModel is used only in the first case.
        /// </summary>
        public static CharacterWidgetData GetDataMain(IAssetProvider _assetProvider
            ,IWarehouse<Inventory> _inventoryWarehouse
            , RingsCharacterModel _charModel
            , RingsCharacterStaticModel _staticModel
            , RingsGameStaticModel _gameStaticModel
            , RingsGameDynamicModel _gameDynamicModel
            , Action<string,string> _onClickCallback
        )
        {
            if (_charModel == null)
            {
                return GetData(_gameStaticModel, _gameDynamicModel, _assetProvider
                    , _inventoryWarehouse, _staticModel, _onClickCallback);
            }
            return GetData(_gameStaticModel, _gameDynamicModel, _assetProvider
                , _inventoryWarehouse, _charModel, _onClickCallback);
        }

        /// <summary>
        /// Light card from a dynamic and static pair; the name comes from the static model's name
        /// field and the maximum passed is max_level plus one, e.g. 29 becomes 30.
        /// </summary>
        public static LightCharacterWidgetData GetData(IAssetProvider _assetProvider,
            RingsCharacterDynamicModel _dynamicModel, RingsCharacterStaticModel _staticModel, 
            Action<string> _onClickCallback)
        {
            WidgetHelpers.assetProvider = _assetProvider;
            string _idStatic = _staticModel.id;
            string _iconCharPath = _staticModel.view;
            int _maxLevel = _staticModel.max_level;
            // Without a dynamic model the level is -1 and the progress is 0.
            int _characterLevel = _dynamicModel != null ? _dynamicModel.level : -1;
            float _percentInLevel = _dynamicModel != null ? _dynamicModel.percent_xp : 0;
            bool blocked = _dynamicModel == null;
            
            LightCharacterWidgetData data = new LightCharacterWidgetData(
                _idStatic,
                WidgetHelpers.GetCharSprite(_iconCharPath),
                ConfigUI.GetElementColor(_staticModel.Element),
                _staticModel.name,
                _characterLevel,
                _maxLevel + 1,
                _percentInLevel,
                _onClickCallback
            );
            
            WidgetHelpers.assetProvider = null;

            return data;
        }

        /// <summary>
        /// Light card from a full model: level and maximum both get one added, e.g. Level 4 with
        /// MaxLevel 29 is passed as 5 and 30.
        /// </summary>
        public static LightCharacterWidgetData GetData(IAssetProvider _assetProvider
            , RingsCharacterModel _charModel, Action<string> _onClickCallback)
        {
            WidgetHelpers.assetProvider = _assetProvider;
            string _idStatic = _charModel.TemplateId;
            string _iconCharPath = _charModel.View;
            int _maxLevel = _charModel.MaxLevel;
            int _characterLevel = _charModel.Level+1;
            float _percentInLevel = _charModel.percent_xp;
            
            LightCharacterWidgetData data = new LightCharacterWidgetData(
                _idStatic,
                WidgetHelpers.GetCharSprite(_iconCharPath),
                ConfigUI.GetElementColor(_charModel.ElementType),
                _charModel.Name,
                _characterLevel,
                _maxLevel + 1,
                _percentInLevel,
                _onClickCallback
            );
            
            WidgetHelpers.assetProvider = null;
            
            return data;
        }

        /// <summary>
        /// Light card from the static model alone, with level -1 and zero progress.
        /// </summary>
        public static LightCharacterWidgetData GetData(IAssetProvider _assetProvider
            , RingsCharacterStaticModel _staticModel, Action<string> _onClickCallback)
        {
            WidgetHelpers.assetProvider = _assetProvider;
            
            string _idStatic = _staticModel.id;
            string _iconCharPath = _staticModel.view;
            // Passed as is here, while the other two light builders add one to the maximum.
            int _maxLevel = _staticModel.max_level;
            int _characterLevel = -1;
            float _percentInLevel = 0;
            
            LightCharacterWidgetData data = new LightCharacterWidgetData(
                _idStatic,
                WidgetHelpers.GetCharSprite(_iconCharPath),
                ConfigUI.GetElementColor(_staticModel.Element),
                _staticModel.name,
                _characterLevel,
                _maxLevel,
                _percentInLevel,
                _onClickCallback
            );
            
            WidgetHelpers.assetProvider = null;
            
            return data;
        }

        /// <summary>
        /// Takes the static-only light card when _charModel is null, otherwise the full-model light
        /// card.
        /// </summary>
        public static LightCharacterWidgetData GetData
        (
            IAssetProvider _assetProvider
            , RingsCharacterModel _charModel
            , RingsCharacterStaticModel _staticModel
            , Action<string> _onClickCallback
        )
        {
            return _charModel == null ? GetData(_assetProvider, _staticModel, _onClickCallback) : GetData(_assetProvider, _charModel, _onClickCallback);
        }
    }
}
