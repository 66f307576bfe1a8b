/*
 * Shows one level marker on the tower. Setup stores the asset provider and avatar name, writes the
 * level number, shows or hides the prize badge and hides the avatar. One of SetAsCurrent,
 * SetAsPast or SetAsNext then picks the look. Setup must run before SetAsCurrent, which loads the
 * avatar icon through the stored provider and name.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Tower;
using Zaltanix.Rings.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelMarkerController : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] Color pastColor;
    [SerializeField] Sprite normal;
    [SerializeField] Sprite next;
    [SerializeField] Image token;
    [SerializeField] GameObject check;

    [SerializeField] GameObject special;

    [SerializeField] GameObject avatarObject;
    [SerializeField] Image avatarImage;

    [SerializeField] GameObject avatarShadow;

    [SerializeField] Image prizeIcon;
    [SerializeField] TextMeshProUGUI prizeAmount;

    int level;

    IAssetProvider assetProvider;

    string avatarName;

    public void Setup(int level, IAssetProvider assetProvider, string avatarName, TowerSpecialPrizes towerPrize)
    {
        this.assetProvider = assetProvider;
        this.avatarName = avatarName;

        this.level = level;
        text.text = level.ToString();
        if (towerPrize == null)
        {
            special.gameObject.SetActive(false);
        }
        else
        {
            special.gameObject.SetActive(true);

            // The amount follows an X, so an amount of 3 shows X3, and the icon is loaded by the
            // loot's default icon name.
            prizeAmount.text = "X" + towerPrize.special_amount;
            prizeIcon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(towerPrize.special_loot));
        }
        avatarObject.SetActive(false);
        avatarShadow.SetActive(false);
    }

    /// <summary>
    /// return level but zero based
    /// </summary>
    /// <returns></returns>
    public int GetLevel()
    {
        // A marker showing 1 returns index 0.
        return this.level - 1;
    }
    public void SetAsCurrent()
    {
        token.sprite = normal;
        check.gameObject.SetActive(false);
        avatarImage.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(avatarName, ConfigResources.TYPE_ICON.HEXAGON));
        avatarObject.SetActive(true);

        avatarShadow.SetActive(true);
    }

    public void SetAsPast()
    {
        token.sprite = normal;
        // Only this state changes the number's colour and shows the check mark.
        text.color = pastColor;
        check.gameObject.SetActive(true);
        avatarObject.SetActive(false);

        avatarShadow.SetActive(false);
    }

    public void SetAsNext()
    {
        token.sprite = next;
        check.gameObject.SetActive(false);
        avatarObject.SetActive(false);

        avatarShadow.SetActive(false);
    }

    public void SetSpecial()
    {
        // Shows the badge without setting the prize icon or amount, which only Setup fills.
        special.gameObject.SetActive(true);
    }

}
