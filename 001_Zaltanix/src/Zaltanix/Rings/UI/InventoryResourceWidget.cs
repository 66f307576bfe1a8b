/*
 * Shows up to two player resources side by side, each with a localized name, owned amount and
 * icon, and sends a tapped icon to a shop tab. SetResource stores both resource ids in order so
 * that OnIconClick can map index 0 and 1 back to them, and a NONE type hides its slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.Config;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Base;
using zaltanix.coreserver.calls.user;

namespace Zaltanix.Rings.UI
{
    public class InventoryResourceWidget: MonoBehaviour
    {
        [SerializeField]
        private InventoryRWidget widget1;
        [SerializeField]
        private InventoryRWidget widget2;
        private RingsGameStaticModel ringsStaticModel;
        private IGameDynamicModel _iGameDynamicModel;
        /// <summary>
        /// Holds exactly two entries after SetResource, NONE included, so index 0 is widget1 and
        /// index 1 is widget2.
        /// </summary>
        private List<string> resourceIds = new List<string>();

        public void SetResource(UserController userController, Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider, IGameDynamicModel _iGameDynamicModel, RESOURCE_TYPE type1 = RESOURCE_TYPE.NONE, RESOURCE_TYPE type2 = RESOURCE_TYPE.NONE)
        {
            this.ringsStaticModel = ringsStaticModel;
            this._iGameDynamicModel = _iGameDynamicModel;
            // Cleared first so repeated SetResource calls keep only the two current entries at
            // indices 0 and 1.
            resourceIds.Clear();
            resourceIds.Add(type1.Description());
            resourceIds.Add(type2.Description());
            if (type1 != RESOURCE_TYPE.NONE)
            {
                widget1.parentT.SetActive(true);
                // The name key is "BU_" plus the upper-case enum name, while the amount is looked
                // up by the enum's Description() string.
                widget1.resourceName.text = LanguageWrapper.Get("BU_"+type1.ToString().ToUpper(), LanguageSheetType.BUILDER);
                widget1.resourceAmoun.text = userController.GetResourceAmount(type1.Description()).ToResource();
                // The big icon is tried first, and the default icon, keyed by the same lower-case
                // enum name, is used when it returns null.
                Sprite sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconBigDefault(type1.ToString().ToLower()));
                if (sprite == null)
                {
                    sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(type1.ToString().ToLower()));
                }
                widget1.resourceIcon.sprite = sprite;
            }
            else
            {
                widget1.parentT.SetActive(false);
            }
            if (type2 != RESOURCE_TYPE.NONE)
            {
                widget2.parentT.SetActive(true);
                widget2.resourceName.text = LanguageWrapper.Get("BU_"+type2.ToString().ToUpper(), LanguageSheetType.BUILDER);
                widget2.resourceAmoun.text = userController.GetResourceAmount(type2.Description()).ToString();
                Sprite sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconBigDefault(type2.ToString().ToLower()));
                if (sprite == null)
                {
                    sprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(type2.ToString().ToLower()));
                }
                widget2.resourceIcon.sprite = sprite;
            }
            else
            {
                widget2.parentT.SetActive(false);
            }
            
        }
        [Serializable]
        private struct InventoryRWidget{
            public GameObject parentT;
            public TextMeshProUGUI resourceName;
            public Image resourceIcon;
            public TextMeshProUGUI resourceAmoun;
        }

        /// <summary>
        /// index is 0 for widget1 and 1 for widget2; it reads resourceIds, so SetResource must have
        /// run.
        /// </summary>
        public void OnIconClick(int index)
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            ShopMenuUI shopMenuUI = (MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ShopMenuUI) as ShopMenuUI);
            // The shop menu is shown before a tab is picked.
            MenuProvider.GoNextMenu(shopMenuUI);
            // Tab chosen from the resource id: "gems" opens 1, "arena_points" 4, "basic_runes" 3,
            // an id containing "boss_runes" opens no tab, and any other id opens 2.
            if (resourceIds[index] == "gems")
            {
                shopMenuUI.GetTabBar().OpenTab(1);
            }
            else if (resourceIds[index] == "arena_points")
            {
                shopMenuUI.GetTabBar().OpenTab(4);
            }
            else if (resourceIds[index] == "basic_runes")
            {
                shopMenuUI.GetTabBar().OpenTab(3);
            }
            else if (!resourceIds[index].Contains("boss_runes"))
            {
                shopMenuUI.GetTabBar().OpenTab(2);
            }
        }
    }
}
