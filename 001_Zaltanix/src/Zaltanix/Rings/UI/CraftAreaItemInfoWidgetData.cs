/*
 * Holds everything the item-upgrade panel shows and the callbacks it triggers, as built by
 * CraftAreaItemInfoWidgetHelper. The widget reads the public flags and texts directly. Quantities,
 * character, inventory and the apply callback stay private and reach the outside only through
 * GetQuantityColor, resourceString and DoApplyCallback. datasWidget starts null and is filled by
 * the widget's FillStatModifiers before apply is used.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.RingsCharacter;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaItemInfoWidgetData : BaseWidgetData
    {
        /// <summary>
        /// Id of the crafting material, not of the upgraded item.
        /// </summary>
        public string resourceID;
        public IAssetProvider assetProvider;
        public string title;
        public string description;
        public string titleItem;
        public Sprite resourceIcon;
        public Sprite resourceRarityIcon;
        public Action findCallback;
        public Action<string> craftCallback;
        public Dictionary<string, StatValue> stats;

        /// <summary>
        /// Required amount of the material; GetQuantityColor and resourceString compare
        /// resourceMyQuantity against it.
        /// </summary>
        int resourceTotalQuantity;
        int resourceMyQuantity;
        Action<RingsCharacterModel, Item, Inventory, List<string>> applyCallback;
        Inventory playerInventory;


        public Item item;
        RingsCharacterModel charModel;

        public bool oneButton;
        public bool canCraft;
        public bool canApply;
        public bool canFind;
        public bool external;
        /// <summary>
        /// Localized stat-modifier lines written by the widget and passed on by DoApplyCallback.
        /// </summary>
        public List<string> datasWidget;

        public Action backCallback;

        /// <summary>
        /// Only copies its arguments. _charInventory is accepted but not stored.
        /// </summary>
        public CraftAreaItemInfoWidgetData(
            Item _item,
            RingsCharacterModel _charModel, string _resourceID, 
            string _title, string _description, string _titleItem, 
            Dictionary<string, StatValue> _stats, 
            int _resourceTotalQuantity, int _resourceMyQuantity,
            Sprite _resourceIcon,
            Sprite _resourceRarityIcon,
            bool _oneButton,bool _canCraft,bool _canApply,bool _canFind,
            Inventory _playerInventory,
            Inventory _charInventory,
            Action _findCallback,
            Action<RingsCharacterModel, Item, Inventory,List<string>> _applyCallback,
            Action<string> _craftCallback,
            Action _backCallback,
            IAssetProvider _assetProvider,
            bool _external)
        {
            external = _external;
            canFind = _canFind;
            canApply = _canApply;
            stats = _stats;
            playerInventory = _playerInventory;
            item = _item;
            charModel = _charModel;
            oneButton = _oneButton;
            canCraft = _canCraft;
            resourceID = _resourceID;
            assetProvider = _assetProvider;
            title = _title;
            description = _description;
            titleItem = _titleItem;
            resourceIcon = _resourceIcon;
            resourceRarityIcon = _resourceRarityIcon;
            resourceTotalQuantity = _resourceTotalQuantity;
            resourceMyQuantity = _resourceMyQuantity;
            findCallback = _findCallback;
            applyCallback = _applyCallback;
            craftCallback = _craftCallback;
            backCallback = _backCallback;
        }

        /// <summary>
        /// Equal counts are treated as enough: 5 owned against 5 required gives green, and 4
        /// against 5 gives red.
        /// </summary>
        public Color GetQuantityColor()
        {
            if(resourceMyQuantity >= resourceTotalQuantity)
            {
                return Color.green;
            } else
            {
                return Color.red;
            }
        }

        /// <summary>
        /// Formats owned over required, such as 3 owned of 5 as "3 / 5".
        /// </summary>
        public string resourceString
        {
            get
            {
                return resourceMyQuantity.ToString() + " / " + resourceTotalQuantity.ToString();
            }
        }

        /// <summary>
        /// Sends the character, item, player crafting inventory and datasWidget to the caller, and
        /// does nothing when no apply callback was given.
        /// </summary>
        public void DoApplyCallback()
        {
            if (applyCallback != null)
            {
                applyCallback.Invoke(charModel, item, playerInventory,datasWidget);
            }
        }
    }
}
