/*
 * Shows the enemies of one battle wave as EnemyEditorWidget rows in an EnhancedScroller and lets
 * the user add or remove them. A wave shown here always keeps at least one enemy: SetBattleWave
 * adds a blank one to an empty list and RemoveEnemy refuses to drop the last. Each row gets the
 * wave, its index and the removal callback; the boss toggle appears only when shouldShowBossToggle
 * is set, using the group from SetBossToggleGroup, which should be given before rows are built.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Battle;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI {
    public class EnemiesEditorWidget : MonoBehaviour, IEnhancedScrollerDelegate {
        public EnhancedScroller scroller;
        public GameObject cellViewPrefab;
        public bool shouldShowBossToggle;
        public BattleWaveStaticModel battleWave { get; private set; }
        private ToggleGroup _bossToggleGroup;
        
        public void SetBattleWave(BattleWaveStaticModel newBattleWave) {
            battleWave = newBattleWave;
            // This changes the caller's wave model itself, so an empty wave gains a blank enemy in
            // the shared data.
            if (battleWave.enemies.Count == 0) {
                battleWave.enemies.Add(new BattleEnemyStaticModel());
            }
        }

        public void SetBossToggleGroup(ToggleGroup bossToggleGroup) {
            _bossToggleGroup = bossToggleGroup;
        }

        public void Enable() {
            gameObject.SetActive(true);
            scroller.Delegate = this;
        }

        public void Disable() {
            gameObject.SetActive(false);
        }
        
        private void RemoveEnemy(BattleEnemyStaticModel enemy) {
            // With one enemy left the click is ignored; otherwise the enemy is removed and rows
            // are rebuilt.
            if (battleWave.enemies.Count <= 1) {
                return;
            }
            battleWave.enemies.Remove(enemy);
            scroller.ReloadData();
        }

        public void OnAddAccountCharacterButtonClick() {
            var newEnemy = new BattleEnemyStaticModel();
            // Differs from the battle-only button only by giving the new entry the id "-".
            newEnemy.id = "-";
            battleWave.enemies.Add(newEnemy);
            scroller.ReloadData();
        }

        public void OnAddBattleOnlyCharacterButtonClick() {
            var newEnemy = new BattleEnemyStaticModel();
            battleWave.enemies.Add(newEnemy);
            scroller.ReloadData();
        }

        public int GetNumberOfCells(EnhancedScroller scroller) {
            return battleWave.enemies.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
            // Every row has the same fixed height of 70.
            return 70;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
            var cellView = scroller.GetCellView(cellViewPrefab.GetComponent<IEnhancedScrollerCellView>()) as EnemyEditorWidget;
            cellView.name = "Cell " + dataIndex.ToString();
            
            cellView.SetBattleWaveModel(battleWave, dataIndex);
            cellView.SetRemovedEnemyCallback(RemoveEnemy);
            
            // The group passed is whatever SetBossToggleGroup last stored, null if it was never
            // called.
            if (shouldShowBossToggle) {
                cellView.SetBossToggleGroup(_bossToggleGroup);
                cellView.ShowBossToggle();
            } else {
                cellView.HideBossToggle();
            }

            return cellView;
        }
    }
}
