/*
 * Carries what one character row needs: an asset provider, the inventory warehouse, an inventory
 * model, the list of character entries to show and a callback that receives a character id. The
 * constructor only copies the references, so the list is shared with the caller rather than
 * copied.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using UnityEngine;
using UnityEngine.Events;

namespace Zaltanix.Rings.UI
{
    public class CharacterLineWidgetData:BaseWidgetData
    {
        public IAssetProvider assetProvider;
        public IWarehouse<Inventory> inventoryWarehouse;
        public InventoryDynamicModel itemWarehouse;
        public List<CharRarityElement> idCharacters;
        /// <summary>
        /// Called by CharacterLineWidget.OnClickWidget with a character id; may be null.
        /// </summary>
        public Action<string> onCharacterClickCallback;

        public CharacterLineWidgetData(IAssetProvider _assetProvider, IWarehouse<Inventory> _inventoryWarehouse, 
            InventoryDynamicModel _itemWarehouse, List<CharRarityElement> _idCharacters , Action<string> _onCharacterClickCallback)
        {
            inventoryWarehouse = _inventoryWarehouse;
            assetProvider = _assetProvider;
            idCharacters = _idCharacters;
            onCharacterClickCallback = _onCharacterClickCallback;
            itemWarehouse = _itemWarehouse;
        }
    }
}
