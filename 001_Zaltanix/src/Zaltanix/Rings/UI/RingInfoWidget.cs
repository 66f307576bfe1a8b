/*
 * Shows a ring's localized name, rarity stars, large icon and level. Setup stores the ring and
 * fills the parts that do not change. Refresh rewrites only the level label, so it can be called
 * again after the ring levels up, but only once Setup has stored a ring.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class RingInfoWidget : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI levelLabel;
        [SerializeField]
        protected TextMeshProUGUI ringName;
        [SerializeField]
        protected GameObject[] stars;
        [SerializeField]
        Image ringIconPlaceHolder;

        ItemRing ring;

        public void Setup (ItemRing ring, IAssetProvider assetProvider)
        {
            this.ring = ring;
            ringName.text = LanguageWrapper.Get(ring.DescriptionKey, LanguageSheetType.ITEMS);
            for (int i = 0; i < stars.Length; i++)
            {
                // Shows stars from index 0 up to the ring's rarity minus one and hides the rest.
                if(i < ring.Rarity)
                {
                    stars[i].gameObject.SetActive(true);
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
            ringIconPlaceHolder.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetRingIconBig(ring.TemplateId));
            Refresh();
        }

        public void Refresh()
        {
            levelLabel.text = ring.Level.ToString();
        }
    }
}
