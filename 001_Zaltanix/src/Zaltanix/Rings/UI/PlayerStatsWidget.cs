/*
 * Fills the player's rank, elo, tickets and prestige labels; SetTickets updates the tickets label
 * alone.
 */
using TMPro;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class PlayerStatsWidget : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI rankValueText;
        [SerializeField]
        private TextMeshProUGUI eloValueText;
        [SerializeField]
        private TextMeshProUGUI ticketsText;
        [SerializeField]
        private TMP_Text prestigeValue;

        public void Init(int rank, int elo, int tickets, int prestigePoints)
        {
            // rank is zero-based, with -1 meaning no rank. A rank of -1 shows the localized
            // unranked text, and rank 0 shows the rank text followed by " #1".
            rankValueText.text = rank == -1 ? LanguageWrapper.Get("BU_UNRANKED", LanguageSheetType.BUILDER) : LanguageWrapper.Get("BU_RANK", LanguageSheetType.BUILDER) + " #" + (rank + 1);
            eloValueText.text = elo.ToString();
            ticketsText.text = tickets.ToString();
            prestigeValue.text = prestigePoints.ToString();
        }

        public void SetTickets(int ticketsValue)
        {
            ticketsText.text = ticketsValue.ToString();
        }
    }
}
