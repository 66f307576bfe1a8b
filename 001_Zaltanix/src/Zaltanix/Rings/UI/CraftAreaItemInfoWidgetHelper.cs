/*
 * Builds CraftAreaItemInfoWidgetData for one item of an inventory by working out its first
 * crafting material, how much of it the player owns, and whether the upgrade can be applied. The
 * CRAFTING inventory is searched for the material first, and the static item model is the fallback
 * when the player has none. The static WidgetHelpers.assetProvider is set for the duration of the
 * WidgetHelpers calls and cleared afterwards, so calls must not overlap. Two text helpers format
 * stat differences and per-level stat modifiers.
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
    public class CraftAreaItemInfoWidgetHelper
    {
        public static CraftAreaItemInfoWidgetData GetData(
            bool canFind,
            IAssetProvider _assetProvider, 
            RingsCharacterDynamicModel _mainPlayer, 
            IWarehouse<Inventory> inventoryWarehouse,
            IGameStaticModel _gameStaticModel,
            Inventory _inventory, 
            RingsCharacterModel _charModel,
            string _itemID, 
            Action _findCallback, 
            Action<RingsCharacterModel, Item, Inventory,List<string>> _applyCallback,
            Action<string> _craftCallback,
            Action _backCallback,bool _external)
        {
            // Shared static field read by the WidgetHelpers calls below; it is reset to null
            // before returning.
            WidgetHelpers.assetProvider = _assetProvider;
            string nameMaterial = string.Empty;
            int costMaterial = 0;
            int myAmountMaterial = 0;
            string rareString = string.Empty;
            Inventory playerInventory = null;
            var item = _inventory.GetitemByTemplate(_itemID);
            bool canCraftCost = true;
            bool materialAvaliable = true;
            // The default of 10 is always replaced by GetMaxLevel on the next line.
            int maxLevel = 10;

            maxLevel = WidgetHelpers.GetMaxLevel(_itemID, _charModel, inventoryWarehouse);

            if (item != null)
            {
                // Only the first crafting material and its amount are considered, so both arrays
                // need at least one entry.
                nameMaterial = item.CraftingMaterials[0];
                costMaterial = item.CraftingAmount[0];
                

                Item materialItem = null;
                // The CRAFTING inventory is looked up only when the player has inventories;
                // otherwise playerInventory stays null and the owned amount stays 0.
                if (_mainPlayer.inventories.Length > 0)
                {
                    playerInventory = inventoryWarehouse.Find("CRAFTING");
                    materialItem = playerInventory.GetitemByTemplate(nameMaterial);
                    if (materialItem != null)
                    {
                        myAmountMaterial = materialItem.Quantity;

                        rareString = materialItem.TemplateId;
                        if (materialItem.CraftingMaterials != null && materialItem.CraftingMaterials.Length > 0)
                        {
                            // A material whose own first recipe entry is "none" cannot be crafted,
                            // so canCraftCost is false.
                            if(materialItem.CraftingMaterials[0].Equals("none"))
                            {
                                canCraftCost = false;
                            } else
                            {
                                canCraftCost = WidgetHelpers.CanCraft(materialItem, playerInventory);
                            }
                            // Availability is recomputed only when the material has a non-empty
                            // recipe list; otherwise it keeps its default of true.
                            materialAvaliable = costMaterial <= myAmountMaterial;
                        }
                    }
                    else
                    {
                        // Fallback when the player owns none of the material: its static model
                        // supplies the rarity id and recipe. myAmountMaterial stays 0, so
                        // availability is true only for a cost of 0 or less.
                        ItemStaticModel mat = _gameStaticModel.GetItem(item.CraftingMaterials[0]);
                        if (mat != null)
                        {
                            rareString = mat.id;
                            if (mat.CraftingMaterials != null && mat.CraftingMaterials.Length > 0)
                            {
                                if (mat.CraftingMaterials[0].Equals("none"))
                                {
                                    canCraftCost = false;
                                }
                                else
                                {
                                    canCraftCost = WidgetHelpers.CanCraft(mat, playerInventory);
                                }
                                materialAvaliable = costMaterial <= myAmountMaterial;
                            }
                        }
                    }

                }


                // An item at or past its max level can never be applied, whatever materials are
                // owned.
                if(item.Level >= maxLevel)
                {
                    materialAvaliable = false;
                }
            }


            // Example: cost 4 and 6 owned gives canCraft true; cost 4 and 0 owned gives false.
            bool canCraft = costMaterial <= myAmountMaterial;
            bool oneButton = canCraft;


            // The argument order matters: nameMaterial becomes resourceID, canCraftCost becomes
            // canCraft, and materialAvaliable becomes canApply, which drives the widget's apply
            // button.
            CraftAreaItemInfoWidgetData data = new CraftAreaItemInfoWidgetData(
                item, 
                _charModel, 
                nameMaterial, 
                string.Format(LanguageWrapper.Get("BU_CRAFT_IMPROVE_TITLE", LanguageSheetType.BUILDER), LanguageWrapper.Get(item.TemplateId + "_NAME", LanguageSheetType.ITEMS)),
                LanguageWrapper.Get(item.DescriptionKey, LanguageSheetType.ITEMS),
                LanguageWrapper.Get(rareString + "_NAME", LanguageSheetType.ITEMS),
                WidgetHelpers.GetStatsModifiers(item.StatsModified, item.StatsModifiedValues),
                costMaterial,
                myAmountMaterial,
                WidgetHelpers.GetCraftingIcon(nameMaterial),
                WidgetHelpers.GetResourceRarityIcon(nameMaterial),
                oneButton,
                canCraftCost,
                materialAvaliable,
                canFind,
                playerInventory,
                _inventory,
                _findCallback,
                _applyCallback,
                _craftCallback,
                _backCallback,
                _assetProvider,
                _external);

            WidgetHelpers.assetProvider = null;

            return data;
        }

        /// <summary>
        /// Example: current 12 and base 10 gives "+ 2"; no change or a drop gives an empty string.
        /// </summary>
        static string GetDifferenceText(StatValue _stat)
        {
            float diference = _stat.currentValue - _stat.baseValue;
            return diference > 0 ? "+ " + diference.ToString() : string.Empty;
        }

        /// <summary>
        /// Uses _lvl as an index into both arrays and returns null when it is outside _values.
        /// Example: values {"0","3"} with _lvl 1 gives "+ 3 " followed by _stats[1]. A value of 0
        /// or less leaves only a space before the stat name. int.Parse throws on non-numeric text,
        /// and _stats must be at least as long as _values.
        /// </summary>
        public static string GetCurrentStatModifier(string[] _stats, string[] _values, int _lvl)
        {
            if (_lvl < _values.Length && _lvl >= 0)
            {
                int value = int.Parse(_values[_lvl]);
                string diference = value > 0 ? "+ " + value.ToString() : string.Empty;
                diference = diference + " " + _stats[_lvl];
                return diference;
            }
            return null;
        }
    }
}
