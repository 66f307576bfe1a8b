/*
 * Holds the values CharTitleWidget shows for one character; the constructor only copies its
 * arguments, and nStars decides how many star images are turned on.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CharTitleWidgetData : BaseWidgetData
    {
        public string idCharacter;
        public Sprite iconElement;
        public Sprite iconRole;
        public string name;
        public string subTitle;
        public Sprite iconStar;
        public int nStars;

        /// <summary>
        /// Parameter order differs from field order: the element icon comes before the role icon,
        /// and the star icon before the name.
        /// </summary>
        public CharTitleWidgetData(string _idCharacter, Sprite _iconElement,
            Sprite _iconRole, Sprite _iconStar, string _name, string _sibtitle, int _nStars)
        {
            this.idCharacter = _idCharacter;
            this.iconRole = _iconRole;
            this.iconElement = _iconElement;
            this.iconStar = _iconStar;
            this.name = _name;
            this.subTitle = _sibtitle;
            this.nStars = _nStars;
        }
    }
}
