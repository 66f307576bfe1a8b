/*
 * Shows up to two prizes, each an icon and a text, loading every icon by name through the given
 * asset provider from its default icon path with DONT_CLEAN. The first prize's objects are never
 * toggled here, while the second prize is switched on by InitializePrice2 and off by HidePrizes2.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Rings.UI
{
    public class ExplorerPrizesWidget : MonoBehaviour
    {
        [SerializeField]
        Image prize1Icon;
        [SerializeField]
        TextMeshProUGUI prize1Text;

        [SerializeField]
        Image prize2Icon;
        [SerializeField]
        TextMeshProUGUI prize2Text;

        public void InitializePrice1(string sprite, string text, IAssetProvider assetProvider)
        {
            prize1Icon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(sprite), false, CleanType.DONT_CLEAN);
            prize1Text.text = text;
        }
        public void InitializePrice2(string sprite, string text, IAssetProvider assetProvider)
        {
            // Switches the second prize's objects back on, since HidePrizes2 may have hidden them
            // during earlier use.
            prize2Icon.gameObject.SetActive(true);
            prize2Text.gameObject.SetActive(true);
            prize2Icon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(sprite), false, CleanType.DONT_CLEAN);
            prize2Text.text = text;
        }
        public void HidePrizes2()
        {
            prize2Icon.gameObject.SetActive(false);
            prize2Text.gameObject.SetActive(false);
        }
    }
}
