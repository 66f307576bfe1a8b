/*
 * Carries two flags for ActivityRewardWidget: whether progress may animate, and whether the widget
 * sits in the activity menu.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class ActivityRewardWidgetData : BaseWidgetData
    {
        public bool animActive = false;
        public bool isInActivityMenu = false;

        public ActivityRewardWidgetData(bool _animActive, bool _isInActivityMenu)
        {
            animActive = _animActive;
            isInActivityMenu = _isInActivityMenu;
        }
    }
}
