/*
 * Carries the state of the crafting screen for one resource: ids, icons, owned amount,
 * per-material amounts, whether one or ten crafts are affordable, where the resource can be found,
 * stat modifiers and the callbacks. The player inventory and the raw craft callback are private
 * and reachable only through DoCraftResourceCallback, which joins the clicked id with that
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaCraftingWidgetData : BaseWidgetData
    {
        public IAssetProvider assetProvider;
        /// <summary>
        /// One entry per recipe slot, in recipe order; CraftAreaCraftingWidget reads the first two.
        /// </summary>
        public List<MaterialAmount> matsAmount;
        public string resourceID;
        public string definitionKey;
        public int myResourceAmount;

        public Action<string> craftMaterialCallback;
        public Action backCallback;

        public bool canCraftResource;
        /// <summary>
        /// True when the owned materials cover ten crafts at once.
        /// </summary>
        public bool canCraftX10Resource;
        public List<String> findInLevels;
        public Sprite spriteIcon;
        public Sprite spriteRareIcon;

        /// <summary>
        /// Takes the resource id and the player's inventory; when null, a craft click does nothing.
        /// </summary>
        private Action<string, Inventory> doCraftResourceCallback;
        private Inventory playerInventory;
        public Dictionary<string, StatValue> statsModified;

        public string title;

        public CraftAreaCraftingWidgetData
        (string _title, string _resourceID, string _definitionKey
            , Sprite _spriteIcon, Sprite _spriteRareIcon
            , List<MaterialAmount> _matsAmount
            , bool _canCraftResource, bool _canCraftX10Resource, int _myResourceAmount
            , string[] _findInLevels, Action<string, Inventory> _doCraftResourceCallback
            , Action<string> _craftMaterialCallback, Inventory _playerInventory
            , Dictionary<string, StatValue> _statsModified
            ,Action _backCallback
            , IAssetProvider _assetProvider
        )
        {
            definitionKey = _definitionKey;
            statsModified = _statsModified;
            // A null levels array becomes an empty list, so readers can iterate without a null
            // check.
            findInLevels = _findInLevels != null ? _findInLevels.ToList() : new List<string>();
            title = _title;
            spriteRareIcon = _spriteRareIcon;
            spriteIcon = _spriteIcon;
            playerInventory = _playerInventory;
            assetProvider = _assetProvider;
            canCraftResource = _canCraftResource;
            canCraftX10Resource = _canCraftX10Resource;
            craftMaterialCallback = _craftMaterialCallback;
            resourceID = _resourceID;
            matsAmount = _matsAmount;
            doCraftResourceCallback = _doCraftResourceCallback;
            backCallback = _backCallback;
            myResourceAmount = _myResourceAmount;
        }

        /// <summary>
        /// Lets a button callback that only knows the id reach the crafting code with the inventory
        /// captured here.
        /// </summary>
        public void DoCraftResourceCallback(string _id)
        {
            if (doCraftResourceCallback != null)
            {
                doCraftResourceCallback(_id, playerInventory);
            }
        }
    }
}
