/*
 * Holds one map section's level-entry widgets and lets callers hide them all or fetch one by its
 * position in the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class LevelMapWidget : MonoBehaviour
    {
        public bool active;
        public bool firstWidget = true;
        public List<EnterLevelWidget> enterLevelWidgets = new List<EnterLevelWidget>();

        public void HideAll()
        {
            for(int i = 0; i < enterLevelWidgets.Count; i++)
            {
                enterLevelWidgets[i].Hide();
            }
        }

        public EnterLevelWidget GetEnterLevelWidget(int index)
        {
            // Indexes the list directly, so index must be between 0 and Count-1.
            return enterLevelWidgets[index];
        }

    }

}
