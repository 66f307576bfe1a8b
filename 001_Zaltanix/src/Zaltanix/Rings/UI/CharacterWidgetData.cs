/*
 * Holds everything one character card shows plus the click callback that receives the static and
 * dynamic ids. Values are stored as given; only levelLabel derives anything, turning a negative
 * level into "0".
 */
using System;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CharacterWidgetData : BaseWidgetData
    {
        public string idStatic;
        /// <summary>
        /// Null when the card is built from a static model alone.
        /// </summary>
        public string idDynamic;
        public Sprite iconChar;
        public Sprite iconRole;
        public Sprite iconStar;
        public Color backgroundColor;
        public string name;
        public int level;
        public int nStars;
        public int fragments;
        public int maxFragments;
        public bool blocked;
        public bool showMore;
        public Action<string, string> onClickCallback;

        public CharacterWidgetData(string _idStatic, string _idDynamic, Sprite _iconChar,
            Sprite _iconRole, Sprite _iconStar, Color _backgroundColor, string _name, int _level,
            int _nStars, int _fragments, int _maxFragments, bool _blocked, bool _showMore,
            Action<string, string> _onClickCallback)
        {
            showMore = _showMore;
            idStatic = _idStatic;
            idDynamic = _idDynamic;
            iconRole = _iconRole;
            iconChar = _iconChar;
            iconStar = _iconStar;
            backgroundColor = _backgroundColor;
            name = _name;
            level = _level;
            nStars = _nStars;
            fragments = _fragments;
            maxFragments = _maxFragments;
            blocked = _blocked;
            onClickCallback = _onClickCallback;
        }

        public string levelLabel
        {
            // Negative levels show as "0": -1, which the helpers set for blocked cards, gives "0",
            // while 4 gives "4".
            get { return level >= 0 ? level.ToString() : "0"; }
        }
    }
}
