/*
 * Base popup whose IsPopup returns true, so BaseMenuUI navigation layers it over the current menu;
 * its popup data is set through a separate SetData overload.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class BasePopupUI : BaseMenuUI
    {
        protected BasePopupData baseData;

        public override void Initialize()
        {
            base.Initialize();
        }

        public void SetData(BasePopupData _data)
        {
            baseData = _data;
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        public override bool IsPopup()
        {
            return true;
        }
    }

    public class BasePopupData
    {
    }

}
