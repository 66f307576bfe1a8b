/*
 * Popup that, on Initialize, fills its title and two text labels with localized strings from the
 * builder sheet. Its menu blocking hooks do nothing.
 */
using Zaltanix.Rings.UI;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ElementsPopup : BasePopupUI {
    [SerializeField]
    private TextMeshProUGUI TitleLabel;

    [SerializeField]
    private TextMeshProUGUI TextOne;

    [SerializeField]
    private TextMeshProUGUI TextTwo;

    /// <summary>
    /// The base initialization runs before the labels are filled.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        TitleLabel.text = LanguageWrapper.Get("BU_ELEMENTS", LanguageSheetType.BUILDER);
        TextOne.text = LanguageWrapper.Get("BU_ELEMENTS_PANLE_TEXT_ONE", LanguageSheetType.BUILDER);
        TextTwo.text = LanguageWrapper.Get("BU_ELEMENTS_PANLE_TEXT_TWO", LanguageSheetType.BUILDER);

    }

    protected override void BlockingMenu()
    {

    }

    protected override void UnBlockingMenu()
    {

    }
}
