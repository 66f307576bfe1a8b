/*
 * Popup data for the daily streak popup; it adds nothing to BasePopupData.
 */
using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.UI
{
    public class DailyStreakPopupUIData : BasePopupData
    {
        public DailyStreakPopupUIData()
        {
            
        }
    }
}
