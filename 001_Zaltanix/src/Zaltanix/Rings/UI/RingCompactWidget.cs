/*
 * Shows one ring in a small slot, or an empty slot with a plus sign when the ring is null. For a
 * ring, it loads the icon by template id through the asset provider and writes "LV " followed by
 * the level. It also turns on as many rarity stars as the template's rarity, counting from the
 * first star.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Items;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class RingCompactWidget : MonoBehaviour
    {
        [SerializeField]
        Image icon;
        [SerializeField]
        TextMeshProUGUI levelValue;
        [SerializeField]
        Image plusImage;
        [SerializeField]
        List<GameObject> rarityStars = new List<GameObject>();

        public void SetRing(ItemRing ring, IAssetProvider assetProvider)
        {
            // The object is activated before either branch, so a null ring still shows the empty
            // slot instead of hiding the widget.
            gameObject.SetActive(true);
            if (ring == null)
            {
                icon.gameObject.SetActive(false);
                plusImage.gameObject.SetActive(true);
                levelValue.text = string.Empty;
                for (int i = 0; i < rarityStars.Count; i++)
                {
                    rarityStars[i].SetActive(false);
                };
            }
            else
            {
                icon.gameObject.SetActive(true);
                plusImage.gameObject.SetActive(false);
                icon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetRingIcon(ring.TemplateId));
                levelValue.text = "LV " + ring.Level;
                for (int i = 0; i < rarityStars.Count; i++)
                {
                    // For example, rarity 3 with five stars lights indices 0 to 2. A rarity at or
                    // above the star count lights every star.
                    if (i < ring.Template.rarity)
                    {
                        rarityStars[i].SetActive(true);
                    }
                    else
                    {
                        rarityStars[i].SetActive(false);
                    }
                };
            }
        }
    }
}
