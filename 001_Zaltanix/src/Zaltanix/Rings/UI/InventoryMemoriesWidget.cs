/*
 * Shows the player's count of one memory type at three strengths, read from the "MEMORIES"
 * inventory, and opens the item info popup for the tapped strength. SetResource must run before
 * OnIconClick, which reads the stored memory name.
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
    public class InventoryMemoriesWidget: MonoBehaviour
    {
        [SerializeField]
        private List<InventoryMWidget> memories = new List<InventoryMWidget>();
        [SerializeField]
        private TextMeshProUGUI resourceName;
        /// <summary>
        /// Inserted between the memory name and "_MEMORIES": for memory "m" the templates are
        /// "m_VAGUE_MEMORIES", "m_MEMORIES" and "m_STRONG_MEMORIES". Index i matches memories[i],
        /// so the serialized list needs at least three entries.
        /// </summary>
        private List<string> rarities = new List<string>() {"_VAGUE",string.Empty, "_STRONG" };
        private string memory;
        public void SetResource(UserController userController, Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider, Zaltanix.Core.Game.Base.Warehouses.IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse, string memory)
        {
            this.memory = memory;
            resourceName.text = LanguageWrapper.Get(memory.ToUpper()+ "_MEMORIES_NAME", LanguageSheetType.ITEMS);
            zaltanix.corebase.Inventory inventory = _inventoryWarehouse.Find("MEMORIES");
            for (int i = 0; i < rarities.Count; i++)
            {
                memories[i].resourceIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCrafting(memory + rarities[i] + "_MEMORIES"));
                Item itemByTemplate = inventory.GetitemByTemplate(memory + rarities[i] + "_MEMORIES");
                if (itemByTemplate != null)
                {
                    // Items absent from the inventory show "0" instead.
                    memories[i].resourceAmount.text = itemByTemplate.Quantity.ToResource();
                }
                else
                {
                    memories[i].resourceAmount.text = "0";
                }
            }
        }
        [Serializable]
        private struct InventoryMWidget{
            public Image resourceIcon;
            public TextMeshProUGUI resourceAmount;
        }
        public void OnIconClick(int index)
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            // index must be 0 to 2 to match rarities; it builds the same template name used for
            // the icon and the count.
            MenuProvider.EnableItemInfoPopup(memory + rarities[index] + "_MEMORIES",null,null,true);
        }

    }
}
