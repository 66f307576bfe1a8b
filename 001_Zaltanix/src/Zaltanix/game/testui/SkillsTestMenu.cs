/*
 * Scroller listing the names of the current character's animation configurations; tapping a row
 * plays that configuration through the test controller. Unlike the character menu, each Initialize
 * call rebuilds the list, so it follows whichever character is current.
 */
using zaltanix.game.test;
using DoozyUI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.game.testui
{
    public class SkillsTestMenu : MonoBehaviour, IEnhancedScrollerDelegate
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
            // The delegate must be set before Refresh calls ReloadData.
            scroller.Delegate = this;
            Refresh();
        }

        void Refresh()
        {

            // Without a controller, the previous list, or null, is left in place and the scroller
            // is not reloaded.
            if (TestController != null)
            {
                _dataList = new List<LevelData>();
                var character = TestController.currentCharacter;
                // No current character gives an empty list, so the scroller shows no rows.
                if(character != null){
                    for (int i = 0; i < character.animationEvent.animationConfig.Count; i++)
                    {
                        var data = new LevelData();
                        // Row order matches animationConfig order, so a row index selects the same
                        // configuration in ExecuteSkill.
                        data.text = character.animationEvent.animationConfig[i].idName;
                        _dataList.Add(data);
                    }
                }
                scroller.ReloadData();
            }

        }

        #region EnhancedUI Scroller Delegate
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _dataList.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 100f;
        }


        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cellView = scroller.GetCellView(cellViewPrefab) as ProjectileTestWidget;
            // Cells are named by row index alone; OnSkillClick forwards that index to
            // OnClickSkill.
            cellView.name = dataIndex.ToString();
            cellView.SetData(_dataList[dataIndex], dataIndex, OnSkillClick);
            return cellView;
        }

        public void OnSkillClick(int _pos)
        {
            if (TestController != null)
            {
                TestController.OnClickSkill(_pos);
            }
        }


        #endregion
    }
}
