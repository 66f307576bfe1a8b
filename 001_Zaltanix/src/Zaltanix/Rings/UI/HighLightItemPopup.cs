/*
 * Popup for a highlighted battle prize. On Initialize it hides the end-battle menu, shows the
 * prize in the ring or common view and keeps its particles off until the popup is enabled. When
 * its resources are freed, it shows the end-battle menu again and tells it to continue revealing
 * icons after the stored index.
 */
using zaltanix.corebase;
using zaltanix.coreserver.gachas;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Gacha;
using Zaltanix.Rings.Items;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class HighLightItemPopup : BasePopupUI
    {
        //=========================
        // Dependency Injection
        //=========================

        [Inject(Id = "localplayer")]
        public IGameDynamicModel player;
		[Inject] private IGameStaticModel gameStaticModel;
        [Inject] private IAssetProvider assetProvider;

        //=========================
        // Serializable fields
        //=========================

        public RingsRingIconGachaView ringsItem;
        public RingsIconGachaView commonItem;

        public ParticleSystem particleEffect;

        /// <summary>
        /// Typed view of baseData; the cast throws if the popup holds data of another type.
        /// </summary>
        private HighLightItemPopupData data
        {
            get
            {
                return (HighLightItemPopupData)baseData;
            }
            set
            {
                baseData = value;
            }
        }

        RingsGameStaticModel staticGameModel
        {
            get
            {
                return (RingsGameStaticModel)gameStaticModel;
            }
        }

        void Setup(GachaPrizesModel model)
        {
            // Ids starting with "ring_" use the ring view with their ring static model; the other
            // view is hidden.
            if (model.json.StartsWith("ring_"))
            {
                ItemRingStaticModel ringModel = staticGameModel.GetRingModel(model.json);
                ringsItem.Setup(assetProvider, model, ringModel);
                commonItem.gameObject.SetActive(false);
                ringsItem.gameObject.SetActive(true);
            }
            else
            {
                commonItem.Setup(assetProvider, model);
                commonItem.gameObject.SetActive(true);
                ringsItem.gameObject.SetActive(false);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            //Hiddes the nearest end battle menu
            DoozyUI.UIManager.HideUiElement(TYPE_MENU.EndBattleMenu.ToString());
            //Setups the item needed
            Setup(data.model);
            if (particleEffect != null)
            {
                particleEffect.gameObject.SetActive(false);
            }
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            if (particleEffect != null)
            {
                particleEffect.gameObject.SetActive(true);
                particleEffect.Play();
            }
        }
        public override void FreeResources()
        {
            //Back to the end battle menu
            DoozyUI.UIManager.ShowUiElement(TYPE_MENU.EndBattleMenu.ToString());
            EndBattleMenu menu = MenuProvider.GetMenu<EndBattleMenu>(TYPE_MENU.EndBattleMenu);
            if (menu != null)
            {
                // Passing the highlighted prize's index makes the menu resume from the next icon
                // on its next enable.
                menu.ContinueAppearingIcons(data.index);
            }
        }
    }

    /// <summary>
    /// Prize to display and its position in the end-battle prize list.
    /// </summary>
    public class HighLightItemPopupData : BasePopupData
    {
        public GachaPrizesModel model;
        public int index;

        public HighLightItemPopupData(GachaPrizesModel _model, int _index)
        {
            model = _model;
            index = _index;
        }
    }
}
