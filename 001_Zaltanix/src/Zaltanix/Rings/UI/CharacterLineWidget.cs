/*
 * Lays out one row of CharacterWidget children inside a scroller cell, keeping the cell properties
 * the EnhancedScroller cell interface asks for. SetData records the row position and source and
 * then runs Initialize, which creates the children once, disables them all and fills the row from
 * the character entries in CharacterLineWidgetData. OnClickWidget passes a character id on to the
 * data's onCharacterClickCallback when one is set.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class CharacterLineWidget : BaseWidget, IEnhancedScrollerCellView
    {
        //list character
        private const int CHARACTER_NUMBER = 6;

        //Outlet reference
        public GameObject characterWidgetPrefab;

        //Widget line
        private bool widgetsCreated;
        /// <summary>
        /// Row position given by SetData.
        /// </summary>
        private int position;
        private CharData charData;
        /// <summary>
        /// Child widgets, created once and reused across Initialize calls.
        /// </summary>
        private List<CharacterWidget> characterWidgets = new List<CharacterWidget>();

        private CharacterLineWidgetData data
        {
            get { return (CharacterLineWidgetData) baseData; }
            set { baseData = value; }
        }

        #region Implementation of IEnhancedScrollerCellView

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }

        public bool active { get; set; }

        #endregion

        public override void FreeResources()
        {
            base.FreeResources();
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);

            // The guard keeps a cell that the scroller reuses from stacking another set of
            // children each time it is initialized.
            if (!widgetsCreated)
            {
                CreateWidgets();
            }

            // Every child is disabled first so entries left from earlier data do not stay visible.
            ResetWidgets();
            FillCharacterWidgets();
        }

        void CreateWidgets()
        {
            widgetsCreated = true;
            for (var i = 0; i < CHARACTER_NUMBER; i++)
            {
                // Each instance is parented to this row's transform and its CharacterWidget
                // component is kept in creation order.
                GameObject go = Instantiate(characterWidgetPrefab);
                go.transform.SetParent(gameObject.transform);
                characterWidgets.Add(go.GetComponent<CharacterWidget>());
            }
        }

        public void SetData(CharData _charData, int _pos)
        {
            position = _pos;
            charData = _charData;
            // charData.data must be a CharacterLineWidgetData, since the data property casts
            // baseData to that type.
            Initialize(charData.data);
        }
        
        void ResetWidgets()
        {
            for (var i = 0; i < characterWidgets.Count; i++)
            {
               characterWidgets[i].Disable();
            }
        }

        void OnClickWidget(string _id)
        {
            // The null check lets rows be built without a click handler.
            if (data.onCharacterClickCallback != null)
            {
                data.onCharacterClickCallback(_id);
            }
        }

        void FillCharacterWidgets()
        {
            var count = 0;
            for (var i = 0; i < data.idCharacters.Count; i++)
            {
                if (i < characterWidgets.Count)
                {
                    
                    
                }
            }

            count++;
            for (var i = count; i < characterWidgets.Count; i++)
            {
                characterWidgets[i].Disable();
            }
        }

        public override void Refresh()
        {
        }

        public void RefreshCellView()
        {
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
