/*
 * Scroller listing the test controller's characters by name; tapping a row makes that character
 * current. Initialize builds the rows only once, so characters added later do not appear. If no
 * controller exists yet, the list stays null and the next Initialize call tries again.
 */
using zaltanix.game.test;
using DoozyUI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.game.testui {
    public class ProjectilesTestMenu: MonoBehaviour, IEnhancedScrollerDelegate
    {

        public EnhancedScroller scroller;
        public ProjectileTestWidget cellViewPrefab;

        public UIElement uiElement;

        private List<LevelData> _dataList;


        public SkillsAnimationTestController TestController
        {
            get { return SkillsAnimationTestController._instance; }
        }

        public void Initialize()
        {
 
            if (_dataList == null)
            {
                // The delegate must be set before ReloadData, which asks it for cell counts and
                // views.
                scroller.Delegate = this;
                if (TestController != null)
                {
                    _dataList = new List<LevelData>();
                    for (int i = 0; i < TestController.characters.Count; i++)
                    {
                        var data = new LevelData();
                        data.text = TestController.characters[i].name;
                        _dataList.Add(data);
                    }

                    scroller.ReloadData();
                }

            }
        
        }

        #region EnhancedUI Scroller Delegate
        /// <summary>
        /// Expects _dataList to have been built by Initialize.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _dataList.Count;
        }

        /// <summary>
        /// Every row uses the same fixed size of 100.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 100f;
        }


        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Reuses a pooled cell from the prefab. The row index given to SetData is the
            // character's position in the controller's list, and OnProjectileClick forwards it to
            // SetCurrentCharacter.
            var cellView = scroller.GetCellView(cellViewPrefab) as ProjectileTestWidget;
            string cvName = "Character ";
            cellView.name = cvName + dataIndex.ToString();
            cellView.SetData(_dataList[dataIndex], dataIndex, OnProjectileClick);
            return cellView;
        }

        public void OnProjectileClick(int _pos)
        {
            if(TestController != null)
            {
                TestController.SetCurrentCharacter(_pos);
            }
        }


        #endregion

    }

}
