/*
 * Builds the crafting screen data for one resource from the player's crafting or memories
 * inventory and the game's static item data. The recipe comes from the owned item when the
 * inventory has it, otherwise from the static item model; each recipe slot is then walked to count
 * owned materials, decide whether one or ten crafts are affordable and whether that material can
 * itself be crafted. The shared WidgetHelpers.assetProvider is set for the icon lookups and
 * cleared before returning.
 */
using System;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.RingsCharacter;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaCraftingWidgetHelper
    {
        public static CraftAreaCraftingWidgetData GetData(IAssetProvider _assetProvider,
            RingsCharacterDynamicModel _mainPlayer, IWarehouse<Inventory> inventoryWarehouse,
            IGameStaticModel _gameStaticModel,
            string _resourceID, Action<string, Inventory> _doCraftCallback, Action<string> _craftMaterialCallback
            , Action _backCallback, bool _isMemory = false)
        {
            WidgetHelpers.assetProvider = _assetProvider;
            
            // Multiplier for the batch check, e.g. a slot needing 3 requires 30 owned for the
            // ten-craft flag.
            int _quantityToCraft = 10;

            Dictionary<string,StatValue> _statsModified = new Dictionary<string, StatValue>();
            int _myResourceAmount = 0;

            // Both flags start true and each slot can only turn them off.
            bool _canCraftResource = true;
            bool _canCraftX10Resource = true;

            Item _resource = null;
            int[] _materialsAmountToCraft = null;
            string[] _materialsNeeded = null;
            string[] _findInLevels = null;
            Inventory _inventory = null;
            string definitionKey = string.Empty;
            List<MaterialAmount> _matsAmount = new List<MaterialAmount>();

            // With no inventories the data keeps an empty material list, a null inventory, zero
            // owned and both craft flags true.
            if (_mainPlayer.inventories.Length > 0)
            {
                // _isMemory switches the lookup from the CRAFTING inventory to MEMORIES.
                string inventoryName = !_isMemory ? "CRAFTING" : "MEMORIES";
                _inventory = inventoryWarehouse.Find(inventoryName);
                _resource = _inventory.GetitemByTemplate(_resourceID);

                // An owned resource supplies its quantity; when the recipe comes from static data
                // the owned amount stays 0.
                if (_resource != null)
                {
                    definitionKey = _resource.DescriptionKey;
                    _findInLevels = _resource.Template.FindInLevels;
                    _materialsNeeded = _resource.CraftingMaterials;
                    _materialsAmountToCraft = _resource.CraftingAmount;
                    _myResourceAmount = _resource.Quantity;
                    _statsModified = WidgetHelpers.GetStatsModifiers(_resource.Template.StatsModified
                        , _resource.Template.StatsModifiedValues);
                }
                else
                {
                    //Recibe el ID del crafteo del material
                    ItemStaticModel dataResource = _gameStaticModel.GetItem(_resourceID);

                    if (dataResource != null)
                    {
                        definitionKey = dataResource.definition_key;
                        _findInLevels = dataResource.FindInLevels;
                        _materialsNeeded = dataResource.CraftingMaterials;
                        _materialsAmountToCraft = dataResource.CraftingAmount;
                        _statsModified =
                            WidgetHelpers.GetStatsModifiers(dataResource.StatsModified, dataResource.StatsModifiedValues);
                    }
                }

                // The recipe arrays are read by index together: _materialsNeeded[i] needs
                // _materialsAmountToCraft[i] units.
                for (var i = 0; i < _materialsNeeded.Length; i++)
                {
                    // "none" marks an empty slot, which starts out as not craftable.
                    bool _canCraftThisMaterialTier = !_materialsNeeded[i].Equals("none");
                    int myAmount = 0;
                    List<Item> materials = _inventory.GetItems();
                    Item currentMaterial = _inventory.GetitemByTemplate(_materialsNeeded[i]);
                    if (currentMaterial != null)
                    {
                        myAmount = currentMaterial.Quantity;
                        // Example: needs 3 and owns 20, so one craft passes, but 20 is below 30
                        // and the ten-craft flag turns off.
                        if (myAmount < _materialsAmountToCraft[i])
                        {
                            _canCraftResource = false;
                        }

                        if (myAmount < _materialsAmountToCraft[i] * _quantityToCraft)
                        {
                            _canCraftX10Resource = false;
                        }
                        
                        //Check if dont have any material as crafteable
                        if (currentMaterial.CraftingMaterials != null && currentMaterial.CraftingMaterials.Length > 0)
                        {
                            // A material whose own recipe starts with "none" is a tier that cannot
                            // be crafted; an item with no recipe keeps the value from the "none"
                            // check above.
                            _canCraftThisMaterialTier = !currentMaterial.CraftingMaterials[0].Equals("none");
                        }
                    }
                    else
                    {
                        // A material not held blocks both one and ten crafts, and its owned amount
                        // stays 0.
                        _canCraftX10Resource = _canCraftResource = false;

                        ItemStaticModel resourceInData = null;

                        // The static lookup is skipped for "none", so an empty slot ends up not
                        // craftable.
                        if (!_materialsNeeded[i].Equals("none"))
                        {
                            resourceInData = _gameStaticModel.GetItem(_materialsNeeded[i]);
                        }

                        //Check if dont have any material as crafteable
                        if (resourceInData != null && resourceInData.CraftingMaterials != null 
                            && resourceInData.CraftingMaterials.Length > 0 )
                        {
                            // Same tier rule as for held items, read from static data; no static
                            // entry or no recipe means not craftable.
                            _canCraftThisMaterialTier = !resourceInData.CraftingMaterials[0].Equals("none");
                        }
                        else
                        {
                            _canCraftThisMaterialTier = false;
                        }
                    }  

                    MaterialAmount materialAmount = new MaterialAmount(
                        _materialsNeeded[i]
                        , _materialsAmountToCraft[i],
                        myAmount, 
                        _canCraftThisMaterialTier
                        , WidgetHelpers.GetCraftingIcon(_materialsNeeded[i])
                        , WidgetHelpers.GetResourceRarityIcon(_materialsNeeded[i])
                    );

                    _matsAmount.Add(materialAmount);
                }
            }
            
            // The title fills the localized BU_CRAFT_CRAFT_TITLE template from the BUILDER sheet
            // with the resource's localized name.
            CraftAreaCraftingWidgetData data =
                new CraftAreaCraftingWidgetData(string.Format(LanguageWrapper.Get("BU_CRAFT_CRAFT_TITLE"
                    , LanguageSheetType.BUILDER), LanguageWrapper.Get(_resourceID + "_NAME", LanguageSheetType.ITEMS)),
                    _resourceID, definitionKey
                    , WidgetHelpers.GetCraftingIcon(_resourceID)
                    , WidgetHelpers.GetResourceRarityIcon(_resourceID)
                    , _matsAmount
                    , _canCraftResource, _canCraftX10Resource, _myResourceAmount
                    , _findInLevels, _doCraftCallback, _craftMaterialCallback, _inventory
                    , _statsModified, _backCallback
                    , _assetProvider
                );

            WidgetHelpers.assetProvider = null;
            
            return data;
        }
    }
}
