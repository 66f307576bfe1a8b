/*
 * Shows how many of one crafting essence the player holds at each of six rarities, reading
 * quantities from the "CRAFTING" inventory. SetResource fills the name, icons and amounts and
 * remembers the essence, and OnIconClick then opens the item info popup for the tapped rarity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.Config;
using System.Collections.Generic;
using TMPro;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Rings.Base;
using Zaltanix.ExtensionMethods;
using DG.Tweening;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
    public class InventoryEssencesWidget: MonoBehaviour
    {
        [SerializeField]
        private List<InventoryEWidget> essences = new List<InventoryEWidget>();
        [SerializeField]
        private TextMeshProUGUI resourceName;
        /// <summary>
        /// Index i matches essences[i], so the serialized essences list needs at least these six
        /// entries.
        /// </summary>
        private List<string> rarities = new List<string>() { "NORMAL", "RARE", "SPECIAL", "EPIC", "LEGENDARY", "MYSTICAL"};
        private string essence = string.Empty;
        private bool isEssence;
        public void SetResource(UserController userController, Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider, Zaltanix.Core.Game.Base.Warehouses.IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse,string essence,bool isEssence = true)
        {
            // The field keeps the name without the suffix; only the parameter gets "_ESSENCE"
            // below, so OnIconClick adds it back itself.
            this.essence = essence;
            this.isEssence = isEssence;
            if (isEssence)
            {
                // With essence "x", templates become "x_ESSENCE_NORMAL" through
                // "x_ESSENCE_MYSTICAL"; with isEssence false the name is used bare, e.g.
                // "x_NORMAL".
                essence += "_ESSENCE";
            }
            resourceName.text = LanguageWrapper.Get(essence.ToUpper() + "_NORMAL_NAME", LanguageSheetType.ITEMS);
            zaltanix.corebase.Inventory inventory = _inventoryWarehouse.Find("CRAFTING");
            for (int i = 0; i < rarities.Count; i++)
            {
                essences[i].resourceIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCrafting(essence + "_"+rarities[i]));
                Item itemByTemplate = inventory.GetitemByTemplate(essence + "_" + rarities[i]);
                if (itemByTemplate != null)
                {
                    // Items absent from the inventory show "0" instead.
                    essences[i].resourceAmount.text = itemByTemplate.Quantity.ToResource();
                }
                else
                {
                    essences[i].resourceAmount.text = "0";
                }
            }
        }
        [Serializable]
        private struct InventoryEWidget{
            public Image resourceIcon;
            public TextMeshProUGUI resourceAmount;
        }
        public void OnIconClick(int index)
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            // Non-essence resources play the click sound but open no popup.
            if (isEssence)
            {
                MenuProvider.EnableItemInfoPopup(essence + "_ESSENCE_" + rarities[index]);
            }
        }

    }
}
