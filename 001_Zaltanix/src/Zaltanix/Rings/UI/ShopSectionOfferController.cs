/*
 * Sets up a shop offer's highlight badge from a highlight type. Init hides the badge for NONE, or
 * for the most-sold and best-price types shows it with that type's sprite and a localized label.
 * The label goes into both the text and the shadow fields. Particles can be played on request.
 */
using Zaltanix.Rings.InApp;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class ShopSectionOfferController : MonoBehaviour
    {
        [SerializeField]
        private Sprite mostSelled;
        [SerializeField]
        private Sprite bestPrice;
        [SerializeField]
        private Image spritePlaceHolder;
        [SerializeField]
        private TMPro.TMP_Text text, shadow;
        [SerializeField]
        private ParticleSystem particles;

        public void Init(InAppHighLightType type, bool showParticles)
        {
            // Stopping first means a repeat call with showParticles false leaves no earlier effect
            // running.
            particles.Stop();
            // The badge is activated before the switch so that NONE can hide it again. An unlisted
            // type keeps the badge visible with whatever sprite and text were set before.
            gameObject.SetActive(true);
            switch (type)
            {
                case InAppHighLightType.NONE:
                    SetupAsNone();
                    break;
                case InAppHighLightType.MOST_SELLED:
                    SetupAsMostSelled();
                    break;
                case InAppHighLightType.BEST_PRICE:
                    SetupAsBestPrice();
                    break;
                default:
                    break;
            }

            if(showParticles)
            {
                particles.Play();
            }
        }

        private void SetupAsNone()
        {
            gameObject.SetActive(false);
        }

        private void SetupAsMostSelled()
        {
            spritePlaceHolder.sprite = mostSelled;

            text.text = LanguageWrapper.Get("ME_SHOP_BEST_SELLED", LanguageSheetType.MESSAGES);
            // The shadow field gets the same localized string so it matches the main text.
            shadow.text = LanguageWrapper.Get("ME_SHOP_BEST_SELLED", LanguageSheetType.MESSAGES);
        }

        private void SetupAsBestPrice()
        {
            spritePlaceHolder.sprite = bestPrice;

            text.text = LanguageWrapper.Get("ME_SHOP_BEST_PRICE", LanguageSheetType.MESSAGES);
            shadow.text = LanguageWrapper.Get("ME_SHOP_BEST_PRICE", LanguageSheetType.MESSAGES);
        }
    }
}
