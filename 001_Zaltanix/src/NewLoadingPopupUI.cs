/*
 * Fills a loading popup with one randomly chosen entry from a data asset that is loaded by name at
 * injection. The entry supplies a localized name and surname, a background sprite built from a
 * texture, and a star count. OnInject must run before Init, because Init reads popupData.
 */
using Zaltanix.Lang;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;

public class NewLoadingPopupUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI characterName;
    [SerializeField]
    private TextMeshProUGUI surName;
    [SerializeField]
    private Image[] stars;
    [SerializeField]
    private Image background;


    [Inject]
    private IAssetProvider assetProvider;

    public NewLoadingPopupData popupData;

    public NewLoadingPopupUI() { }

    [Inject]
    private void OnInject()
    {
        popupData = assetProvider.ProvideResourceByName<NewLoadingPopupData>("NewLoadingPopupData");
    }

    public void Init()
    {
        // The integer overload of Random.Range excludes the upper bound, so with 4 entries value
        // is 0 to 3.
        int value = UnityEngine.Random.Range(0, popupData.data.Count);
        PopupData data = popupData.data[value];
        LanguageSheetType sheet = data.sheet.Parse<LanguageSheetType>();

        characterName.text = LanguageWrapper.Get(data.nameKey, sheet);
        surName.text = LanguageWrapper.Get(data.surnameKey, sheet);

        Texture2D backgroundTexture = assetProvider.ProvideResourceByName<Texture2D>(data.backgroundImageName);
        Sprite sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), Vector2.zero);
        background.sprite = sprite;

        // Shows the first data.stars images and hides the rest; with 3 stars and 5 images, indices
        // 0 to 2 show and 3 to 4 hide.
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < data.stars)
            {
                stars[i].gameObject.SetActive(true);
                continue;
            }
            stars[i].gameObject.SetActive(false);
        }
    }

}
