/*
 * Acts as one row in the scroller list of a level's waves: it holds a wave model, labels itself by
 * its data index, and on click hands its wave to the callback the list gave it.
 */
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;

namespace Zaltanix.Rings.UI {
    public class BattleWaveEditorWidget : MonoBehaviour, IEnhancedScrollerCellView {
        public Button button;
        public TMP_Text text;

        public BattleWaveStaticModel battleWaveModel { get; private set; }

        private OnSelectedBattleWave _callback;

        public delegate void OnSelectedBattleWave(BattleWaveStaticModel battleWave);

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }

        public bool active { get; set; }

        public void RefreshCellView() {
        }

        public void SetBattleWave(BattleWaveStaticModel newBattleWaveModel) {
            battleWaveModel = newBattleWaveModel;
            // The label reads dataIndex, so dataIndex must be assigned before this call, as
            // BattleWavesEditorWidget.GetCellView does.
            text.text = "Wave " + dataIndex;
        }

        public void SetCallback(OnSelectedBattleWave callback) {
            _callback = callback;
        }

        public void OnButtonClick() {
            // Clicks do nothing until SetCallback has been called.
            if (_callback != null) {
                _callback.Invoke(battleWaveModel);
            }
        }
    }
}
