/*
 * Menu data that adds a zone key string to BaseMenuData.
 */
namespace Zaltanix.Rings.UI
{
    public class ChapterMenuData : BaseMenuData
    {
        public string zonekey;
    }
}
