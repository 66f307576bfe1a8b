/*
 * Shows an energy cost as plain text.
 */
using TMPro;
using UnityEngine;

namespace Zaltanix.UI.Widgets
{
    public class EnergyWidget : MonoBehaviour
    {
        [SerializeField]
        public TextMeshProUGUI energyText;

        public void Setup(int energycost)
        {
            energyText.text = energycost.ToString();
        }
    }
}
