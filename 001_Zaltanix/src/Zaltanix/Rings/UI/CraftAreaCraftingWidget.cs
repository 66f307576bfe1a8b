/*
 * Shows a crafting screen for one resource: a back button, a craft button, the resource's item
 * tile and two material tiles, all built from CraftAreaCraftingWidgetData. Initialize stores the
 * data and sets up only the two buttons; the item tiles are built when Refresh is called. The
 * craft button is blocked whenever the data says the resource cannot be crafted. Each material
 * tile is blocked or unblocked by its own canCraft flag and uses craftMaterialCallback for clicks.
 */
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaCraftingWidget : BaseWidget
    {
        //Outlet References
        public ActiveColorButtonWidget doCraftButton;
        public TMP_Text titleLabel;
        public ButtonWidget backButton;
        public ItemWidget resource;
        public ItemWidget mat1;
        public ItemWidget mat2;

        private CraftAreaCraftingWidgetData data
        {
            get { return (CraftAreaCraftingWidgetData) baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// Read from ConfigUI on every access rather than cached.
        /// </summary>
        public Color activeColor
        {
            get { return ConfigUI.GetButtonActiveButton(); }
        }

        public Color desactiveColor
        {
            get { return ConfigUI.GetButtonDesactiveButton(); }
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);

            DoButtons();
        }

        void DoButtons()
        {
            // The back button gets no sprites and empty text, only the data's back callback.
            ButtonWidgetData backButtonData = new ButtonWidgetData(null, null, string.Empty
                , data.backCallback);
            backButton.Initialize(backButtonData);

            // The resource id goes in next to DoCraftResourceCallback, which takes an id and adds
            // the player inventory when it calls the crafting code.
            ActiveColorButtonWidgetData doCraftButtonData = new ActiveColorButtonWidgetData(true, activeColor, desactiveColor,
                "CRAFT",
                data.resourceID,
                null, data.DoCraftResourceCallback, null, null);
            doCraftButton.Initialize(doCraftButtonData);

            // Blocking follows canCraftResource only; canCraftX10Resource plays no part here.
            if (!data.canCraftResource)
            {
                doCraftButton.BlockWidget();
            }
            else
            {
                doCraftButton.UnBlockWidget();
            }
        }

        public override void FreeResources()
        {
            // Leaves the craft button blocked, so a later Initialize with craftable data depends
            // on DoButtons to unblock it.
            doCraftButton.BlockWidget();
            base.FreeResources();
        }

        public void OnClickResource(string _resourceID)
        {
        }

        public override void Refresh()
        {
            // The resource tile shows the owned quantity as text, with its name looked up as
            // resourceID plus "_NAME" in the ITEMS sheet.
            ItemWidgetData resourceData = new ItemWidgetData(
                data.resourceID,
                LanguageWrapper.Get(data.resourceID + "_NAME", LanguageSheetType.ITEMS),
                data.myResourceAmount.ToString(),
                false,
                true,
                Color.white,
                Color.white,
                data.resourceID,
                data.spriteIcon,
                data.spriteRareIcon,
                OnClickResource);
            resource.Initialize(resourceData);
            // The resource tile is blocked whatever the amounts.
            resource.BlockWidget();

            // matsAmount needs at least two entries; only the first two are shown, and fewer makes
            // the index access throw.
            ItemWidgetData mat1Data = new ItemWidgetData(
                data.matsAmount[0].materialID,
                LanguageWrapper.Get(data.matsAmount[0].materialID + "_NAME", LanguageSheetType.ITEMS),
                data.matsAmount[0].myAmount,
                data.matsAmount[0].totalAmount,
                data.matsAmount[0].canCraft,
                true,
                Color.white,
                Color.white,
                data.matsAmount[0].materialID,
                data.matsAmount[0].sprite,
                data.matsAmount[0].rareSprite,
                data.craftMaterialCallback);
            mat1.Initialize(mat1Data);
            // A material tile is usable when that material's own tier can be crafted, which is
            // separate from whether enough of it is held.
            if (data.matsAmount[0].canCraft)
            {
                mat1.UnBlockWidget();
            }
            else
            {
                mat1.BlockWidget();
            }

            ItemWidgetData mat2Data = new ItemWidgetData(
                data.matsAmount[1].materialID,
                LanguageWrapper.Get(data.matsAmount[1].materialID + "_NAME", LanguageSheetType.ITEMS),
                data.matsAmount[1].myAmount,
                data.matsAmount[1].totalAmount,
                data.matsAmount[1].canCraft,
                true,
                Color.white,
                Color.white,
                data.matsAmount[1].materialID,
                data.matsAmount[1].sprite,
                data.matsAmount[1].rareSprite,
                data.craftMaterialCallback);
            mat2.Initialize(mat2Data);
            if (data.matsAmount[1].canCraft)
            {
                mat2.UnBlockWidget();
            }
            else
            {
                mat2.BlockWidget();
            }
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
