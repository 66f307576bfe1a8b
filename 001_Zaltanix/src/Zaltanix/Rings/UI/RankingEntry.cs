/*
 * One row of a ranking list: draws a rival's avatar, level, name, elo and rank, and shows a
 * highlight image for the top three.
 */
using Zaltanix.Rings.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Calls.Arena;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class RankingEntry : MonoBehaviour
    {
        [SerializeField]
        private AvatarWidget avatar;
        [SerializeField]
        private Text name;
        [SerializeField]
        private TextMeshProUGUI elo;
        [SerializeField]
        private TextMeshProUGUI rankText;
        [SerializeField]
        private TextMeshProUGUI rankValue;
        [SerializeField]
        private Image top3;

        public void Init(IAssetProvider assetProvider, zaltanix.corebase.IGameStaticModel _gameStaticModel, ArenaRival rival, int rank)
        {
            avatar.Init(assetProvider, rival.avatar);
            // The level is shown one higher than the stored value.
            avatar.SetLevel(rival.level + 1);

            // The shown name is the part of the nick before the first '#', or the whole nick when
            // it has no '#'.
            var nickParts = rival.nick.Split('#');

            if (nickParts.Length > 0)
                name.text = nickParts[0];
            else
                name.text = rival.nick;

            elo.text = rival.elo.ToString();
            rankText.text = LanguageWrapper.Get("BU_RANK", LanguageSheetType.BUILDER);
            // rank is shown as given, unlike in PlayerStatsWidget; the top3 image shows for any
            // rank of 3 or less.
            rankValue.text = "#" + rank.ToString();

            if (rank > 3)
                top3.gameObject.SetActive(false);
            else
                top3.gameObject.SetActive(true);
        }


    }
}
