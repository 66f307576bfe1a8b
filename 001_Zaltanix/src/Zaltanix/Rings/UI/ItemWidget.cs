/*
 * Builds display data for item and material slots and renders them as clickable buttons with a
 * quantity label, rarity tint and a "more" indicator. MaterialAmount and ItemWidgetData hold
 * either a free-text quantity or an owned/required pair, and ItemWidgetHelper.GetData builds the
 * text form from inventory level and craftability. ItemWidget reads the data in RefreshButtons to
 * toggle the indicator, pick the label text and colour, and name its button after the item id. A
 * short press runs the base button click and a long press opens the item info popup.
 */
using System;
using Zaltanix.Rings.Config;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.RingsCharacter;
using TMPro;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Pairs a material id with how many the player owns and how many are needed; it feeds the last
    /// ItemWidgetData constructor.
    /// </summary>
    public class MaterialAmount
    {
        public string materialID;
        public Sprite sprite;
        public Sprite rareSprite;
        public int totalAmount;
        public int myAmount;
        public bool canCraft = false;

        public MaterialAmount(string _matID, int _totalAmount, int _myAmount, bool _canCraft, Sprite _sprite, Sprite _rareSprite)
        {
            this.sprite = _sprite;
            this.totalAmount = _totalAmount;
            this.myAmount = _myAmount;
            this.materialID = _matID;
            this.canCraft = _canCraft;
            this.rareSprite = _rareSprite;
        }

        public string GetQuantityString()
        {
            return this.amountString;
        }

        string amountString
        {
            get
            {
                // e.g. myAmount 3 and totalAmount 5 give "3 / 5".
                return myAmount+" / "+totalAmount;
            }
        }

        public Color GetQuantityColor()
        {
            // Equal counts are enough: 5 of 5 is green, 3 of 5 is red.
            bool Crafeable = myAmount >= totalAmount;

            if (Crafeable)
            {
                return Color.green;
            }
            else
            {
                return Color.red;
            }
        }
    }

    public class ItemWidgetData : ActiveColorButtonWidgetData
    {
        public string itemID;
        public Sprite spriteItemIcon;
        public Sprite spriteRareIcon;
        public bool showMore;
        /// <summary>
        /// quantityText applies only while isQuantityString is true; myQuantity and totalQuantity
        /// apply otherwise.
        /// </summary>
        string quantityText;
        int myQuantity;
        int totalQuantity;
        bool isQuantityString = true;

        /// <summary>
        /// Text mode with an int function id and no rare icon.
        /// </summary>
        public ItemWidgetData(string _itemID, string _nameText, string _quantityText, bool _showMore, bool _isActive, Color _activeColor, Color _desactiveColor, int _function, Sprite _spriteIcon, Action<int> _clickCallback) : base(_isActive, _activeColor, _desactiveColor, _nameText, _function, _spriteIcon, _clickCallback)
        {
            spriteRareIcon = null;
            isQuantityString = true;
            itemID = _itemID;
            showMore = _showMore;
            this.quantityText = _quantityText;
        }

        public ItemWidgetData(string _itemID, string _nameText, string _quantityText, bool _showMore, bool _isActive, Color _activeColor, Color _desactiveColor, string _function, Sprite _spriteIcon, Sprite _spriteRareIcon, Action<string> _clickCallback) : base(_isActive, _activeColor, _desactiveColor, _nameText, _function, _spriteIcon, _clickCallback)
        {
            spriteRareIcon = _spriteRareIcon;
            isQuantityString = true;
            itemID = _itemID;
            showMore = _showMore;
            this.quantityText = _quantityText;
        }

        /// <summary>
        /// Numeric mode: the label shows the owned/required pair and is coloured.
        /// </summary>
        public ItemWidgetData(string _itemID, string _nameText, int _myQuantity, int _totalQuantity, bool _showMore, bool _isActive, Color _activeColor, Color _desactiveColor, string _function, Sprite _spriteIcon, Sprite _spriteRareIcon, Action<string> _clickCallback) : base(_isActive, _activeColor, _desactiveColor, _nameText, _function, _spriteIcon, _clickCallback)
        {
            spriteRareIcon = _spriteRareIcon;
            isQuantityString = false;
            itemID = _itemID;
            showMore = _showMore;
            myQuantity = _myQuantity;
            totalQuantity = _totalQuantity;
        }

        /// <summary>
        /// The material id doubles as the function id passed to the base, and canCraft decides
        /// whether the more indicator shows.
        /// </summary>
        public ItemWidgetData(MaterialAmount matAmount, string _nameText, bool _isActive, Color _activeColor, Color _desactiveColor, Action<string> _clickCallback) : base(_isActive, _activeColor, _desactiveColor, _nameText, matAmount.materialID, matAmount.sprite, _clickCallback)
        {
            spriteRareIcon = matAmount.rareSprite;
            isQuantityString = false;
            itemID = matAmount.materialID;
            showMore = matAmount.canCraft;
            myQuantity = matAmount.myAmount;
            totalQuantity = matAmount.totalAmount;
        }

        public string GetQuantityString()
        {
            string amountString = myQuantity + " / " + totalQuantity;

            if (isQuantityString)
            {
                // Text-mode data with an empty quantityText falls back to the pair, which is "0 /
                // 0" because the text constructors never set the counts.
                if (String.IsNullOrEmpty(quantityText)) 
                {
                    return amountString;
                }
                else
                {
                    return quantityText;
                }
            }
            
            return amountString;
        }

        public Color GetQuantityColor()
        {
            bool Crafeable = myQuantity >= totalQuantity;

            if(Crafeable)
            {
                return Color.green;
            }
            else
            {
                return Color.red;
            }
        }

        /// <summary>
        /// True only for the two numeric constructors, so text quantities keep the label's existing
        /// colour.
        /// </summary>
        public bool UseQuantityColor
        {
            get
            {
                return !isQuantityString;
            }
        }
    }

    public class ItemWidgetHelper
    {
        public static ItemWidgetData GetData(IAssetProvider _assetProvider, IGameStaticModel _gameStaticModel, Inventory _inventory,Inventory _playerInventory,string _idItem, int _index, Action<int> _onClickCallback, RingsCharacterModel _charModel, Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Inventory> _inventoryWarehouse)
        {
            // The WidgetHelpers calls below see this provider only while GetData runs; it is
            // cleared before returning.
            WidgetHelpers.assetProvider = _assetProvider;
            int level = 0;
            Item unlockedItem = _inventory.GetitemByTemplate(_idItem);
            int maxLevel = 0;
            // Items not yet in _inventory keep level and maxLevel at 0, which the check below
            // turns into canCraft false.
            if (unlockedItem != null)
            {
                level = unlockedItem.Level;

                maxLevel = WidgetHelpers.GetMaxLevel(_idItem, _charModel, _inventoryWarehouse);
            }
            
            ItemStaticModel staticItem = _gameStaticModel.GetItem(_idItem);
            bool canCraft = WidgetHelpers.CanCraft(staticItem, _playerInventory);

            // An item at or past its max level never shows the more indicator; level 3 of max 5
            // keeps the CanCraft result, level 5 of 5 clears it.
            if (level >= maxLevel)
            {
                canCraft = false;
            }
            // Text mode with the level as the quantity, inactive, white colours, and _index as the
            // int function id.
            ItemWidgetData data = new ItemWidgetData(_idItem, string.Empty, level.ToString(), canCraft, false, Color.white, Color.white, _index, WidgetHelpers.GetDefaultIcon(_idItem) ,_onClickCallback);
            WidgetHelpers.assetProvider = null;
            return data;

        }
    }

    public class ItemWidget : ActiveColorButtonWidget
    {
        public ParticleSystem levelUpParticles;
        public ParticleSystem moreIconParticle;
        public Image moreIcon;
        public TMP_Text quantityLabel;
        public Image selectedEffect;
        public Image border;
        public LongClickableWidget longClickWidget;
        private static UnityEngine.Camera doozyCamera;

        private int handlers;

        private ItemWidgetData data
        {
            get { return (ItemWidgetData)baseData; }
            set { baseData = value; }
        }

        public override void Initialize(BaseButtonWidgetData _data)
        {
            base.Initialize(_data);

            // Thrown when base.Initialize left no data.
            if (baseData == null)
            {
                throw new Exception("Fallo al inicializar el BaseButtonWidget");
            }

            if (longClickWidget != null)
            {
                // Short and long presses go through longClickWidget only when one is assigned.
                longClickWidget.Initialice(OnShortClickItem, OnLongClickItem);
            }

            if (border != null)
            {
                border.color = ConfigResources.GetRarityColor(data.itemID);
            }
        }

        void OnShortClickItem()
        {
            ExecuteButtonClick();
        }

        void OnLongClickItem()
        {
            MenuProvider.EnableItemInfoPopup(data.itemID);
        }

        public void EnableLevelUpParticles()
        {
            if(levelUpParticles != null)
            {
                levelUpParticles.gameObject.SetActive(true);
                levelUpParticles.Play(true);
            }
        }

        /// <summary>
        /// Particles are hidden on release so a released widget shows no leftover effects.
        /// </summary>
        public override void FreeResources()
        {
            base.FreeResources();

            if(levelUpParticles != null)
            {
                levelUpParticles.gameObject.SetActive(false);
            }

            if(moreIconParticle != null)
            {
                moreIconParticle.gameObject.SetActive(false);
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            RefreshButtons();
        }

        public void RefreshButtons()
        {
            if (moreIconParticle != null)
            {
                // Both the particle and the icon follow showMore; the particle is replayed on each
                // refresh while shown.
                moreIconParticle.gameObject.SetActive(data.showMore);
                if (data.showMore)
                {
                    moreIconParticle.Play(true);
                }
            }

            if (moreIcon != null)
            {
                moreIcon.gameObject.SetActive(data.showMore);
            }

            if (quantityLabel != null)
            {
                quantityLabel.text = data.GetQuantityString();
                // Colour is set only in numeric mode: green when owned meets required, red
                // otherwise.
                if (data.UseQuantityColor)
                {
                    quantityLabel.color = data.GetQuantityColor();
                }
            }

            if (selectedEffect != null)
            {
                selectedEffect.color = ConfigResources.GetRarityColor(data.itemID);
                // Tinted to the item's rarity and shown only while the data is active.
                selectedEffect.gameObject.SetActive(data.isActive);
            }

            if (button != null)
            {
                // Renames the button's GameObject to the item id.
                button.gameObject.name = data.itemID;
            }
        }
    }

}
