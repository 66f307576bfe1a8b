/*
 * Lists a battle level's waves in an EnhancedScroller, tracks which wave is selected, and lets the
 * user add or remove waves and edit the selected wave's terrain section. Acting as the scroller's
 * delegate, it builds each BattleWaveEditorWidget cell and wires its click back to
 * SetSelectedBattleWave. Every change of selection updates the title and the terrain field,
 * reloads the scroller, then tells the owner through the callback. SetBattleLevel must run before
 * Enable, and the level needs at least one wave.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

namespace Zaltanix.Rings.UI {
    public class BattleWavesEditorWidget : MonoBehaviour, IEnhancedScrollerDelegate {
        public TMP_Text currentWaveTitle;
        public EnhancedScroller scroller;
        public GameObject cellViewPrefab;
        public TMP_InputField terrainSectionInput;
        public  BattleLevelStaticModel battleLevel { get; private set; }
        public BattleWaveStaticModel selectedBattleWave { get; private set; }
        
        private OnSelectedBattleWave _callback;

        public delegate void OnSelectedBattleWave(BattleWaveStaticModel battleWave);
        
        public void SetBattleLevel(BattleLevelStaticModel newBattleLevel) {
            battleLevel = newBattleLevel;
        }

        public void Enable() {
            gameObject.SetActive(true);
            scroller.Delegate = this;
            // Each Enable resets the selection to the first wave, so battleWaves must not be empty
            // here.
            SetSelectedBattleWave(battleLevel.battleWaves[0]);
        }

        public void Disable() {
            gameObject.SetActive(false);
        }

        public void OnAddBattleWaveButtonClick() {
            var newBattleWave = new BattleWaveStaticModel();
            battleLevel.battleWaves.Add(newBattleWave);
            SetSelectedBattleWave(newBattleWave);
        }

        public void OnRemoveBattleWaveButtonClick() {
            // At least one wave is kept, so Enable and the reselection below can always read index
            // 0.
            if (battleLevel.battleWaves.Count <= 1) {
                return;
            }
            battleLevel.battleWaves.Remove(selectedBattleWave);
            // Selection falls back to the first wave whatever position the removed one had.
            SetSelectedBattleWave(battleLevel.battleWaves[0]);
        }

        public void SetCallback(OnSelectedBattleWave callback) {
            _callback = callback;
        }
        
        private void SetSelectedBattleWave(BattleWaveStaticModel battleWave) {
            selectedBattleWave = battleWave;
            // Waves are numbered from zero by their place in the list, e.g. the second wave shows
            // "Wave 1".
            currentWaveTitle.text = "Wave " + battleLevel.battleWaves.IndexOf(battleWave);
            terrainSectionInput.text = selectedBattleWave.battleTerrainSection.ToString();
            scroller.ReloadData();
            if (_callback != null) {
                _callback.Invoke(battleWave);
            }
        }

        public void OnTerrainSectionInputEndEdit(string newTerrainSectionText) {
            // The field's own text is parsed rather than the argument; Int32.Parse throws on empty
            // or non-numeric text, leaving the value unchanged.
            selectedBattleWave.battleTerrainSection = Int32.Parse(terrainSectionInput.text);
        }

        public int GetNumberOfCells(EnhancedScroller scroller) {
            return battleLevel.battleWaves.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
            return 50;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
            // The scroller recycles cell views, so every field is reassigned here, dataIndex first
            // because SetBattleWave uses it for the label.
            var cellView = scroller.GetCellView(cellViewPrefab.GetComponent<IEnhancedScrollerCellView>()) as BattleWaveEditorWidget;
            cellView.dataIndex = dataIndex;
            cellView.name = "Cell " + dataIndex.ToString();
            
            cellView.SetBattleWave(battleLevel.battleWaves[dataIndex]);
            cellView.SetCallback(SetSelectedBattleWave);
            return cellView;
        }
    }
}
