/*
 * Scroller cell used by both test menus. SetData stores the label, row index and callback, and
 * OnClickWidget reports that index back, doing nothing when no callback is set. The four
 * properties satisfy IEnhancedScrollerCellView.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using System;
using TMPro;
using UnityEngine;

namespace zaltanix.game.testui {
    public class ProjectileTestWidget : MonoBehaviour, IEnhancedScrollerCellView {
        private int position;
        public TextMeshProUGUI text;
        private Action<int> _onClickCallback;
        
        public void SetData(LevelData data, int _pos, Action<int> _callback)
        {
            text.text = data.text;
            position = _pos;
            _onClickCallback = _callback;
        }
        
        public void OnClickWidget()
        {
            if (_onClickCallback != null)
            {
                _onClickCallback.Invoke(position);
            }

        }

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }


        /// <summary>
        /// Only logs a message; the label is set through SetData instead.
        /// </summary>
        public void RefreshCellView()
        {
            Debug.LogError("RefreshCellView");
        }
    }
}
