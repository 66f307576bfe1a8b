/*
 * Holds the values a PortraitWidget shows, all set once through the constructor: icon, display
 * name, clan name, level, experience and ELO.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class PortraitWidgetData : BaseWidgetData
    {
        public Sprite icon;
        public string name;
        public string clanName;
        public int level;
        public float experience;
        public int elo;

        public PortraitWidgetData(Sprite _icon, string _name, string _clanName, int _level, float _experience, int _elo)
        {
            icon = _icon;
            name = _name;
            clanName = _clanName;
            level = _level;
            experience = _experience;
            elo = _elo;
        }
    }
}
