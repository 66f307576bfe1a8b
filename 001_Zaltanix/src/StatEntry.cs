/*
 * Shows one stat row in a popup. Start fills the description from the BUILDER language sheet,
 * loads the icon sprite for StatName through the injected asset provider, and leaves the row
 * unselected. SetSelected and SetNotSelected switch the highlight background and flip the text
 * between black and white.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.UI;
using Zenject;

public class StatEntry : MonoBehaviour
{
    #region SERIALIZEFIELDS
    [SerializeField] public string StatName;
    [SerializeField] TMP_Text statDescriptionLabel;
    [SerializeField] string statDescriptionKey;
    [SerializeField] GameObject Background;
    [SerializeField] Image Icon;
    #endregion

    #region INJECT
    [Inject] IAssetProvider assetProvider;
    #endregion

    void Start()
    {
        statDescriptionLabel.text = LanguageWrapper.Get(statDescriptionKey, LanguageSheetType.BUILDER);
        Icon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(StatName));
        // Start ends unselected, so a SetSelected call made before this entry's Start has run is
        // undone here.
        SetNotSelected();
    }


    #region PUBLIC

    public void SetSelected()
    {
        Background.gameObject.SetActive(true);
        statDescriptionLabel.color = Color.black;
    }

    public void SetNotSelected()
    {
        Background.gameObject.SetActive(false);
        statDescriptionLabel.color = Color.white;
    }
    #endregion
}
