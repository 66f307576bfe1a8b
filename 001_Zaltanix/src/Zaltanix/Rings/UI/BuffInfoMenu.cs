/*
 * Popup describing one buff. Show sets the effect's icon and localized title, positions the info
 * widget at the target object and shows the UI element, and OnClick hides it again.
 */
using Zaltanix.Core.Game;
using Zaltanix.Rings.Gameplay.Buff;
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{

    public class BuffInfoMenu : MonoBehaviour
    {
        [SerializeField]
        private UIElement UI_Element;

        [SerializeField]
        private UIWidget infoWidget;

        [SerializeField]
        private TextMeshProUGUI buffText;

        [SerializeField]
        private Image icon;

        public void Show(GameObject target, Buff buff, Zaltanix.Core.Game.AssetsProviders.IAssetProvider assetProvider)
        {
            icon.sprite = assetProvider.ProvideResourceByName<Sprite>(buff.EffectType.ToString());
            // The text key is the effect type name followed by "_TITLE", with "BUFFS" as the
            // second argument.
            buffText.text = LanguageWrapper.Get(buff.EffectType.ToString() + "_TITLE", "BUFFS");
            infoWidget.SetPositionByGameObject(target, true);
            UI_Element.Show(false);
        }

        public void OnClick()
        {
            UI_Element.Hide(false);
        }
        
    }
}
