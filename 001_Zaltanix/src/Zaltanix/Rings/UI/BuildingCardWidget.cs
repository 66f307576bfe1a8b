/*
 * Card showing a building's name and its first build cost; pressing it passes the building's
 * template id to the optional callback.
 */
using System;
using TMPro;
using zaltanix.buildings;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class BuildingCardWidget : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI buildingName;
        [SerializeField]
        private TextMeshProUGUI goldCost;

        private Action<string> buttonCallback;
        private string templateId;

        public void Initialize(BuildingStaticModel staticBuilding, Action<string> buttonCallback = null)
        {
            buildingName.text = staticBuilding.name;
            // Only the first entry of build_cost_1 is shown, in the gold cost label.
            var cost = staticBuilding.build_cost_1[0];
            goldCost.text = cost.ToString();
            this.buttonCallback = buttonCallback;
            templateId = staticBuilding.id;
        }

        public void ButtonClick()
        {
            buttonCallback?.Invoke(templateId);
        }
    }
}
