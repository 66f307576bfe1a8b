/*
 * Rules popup that, on Initialize, fills the time-rule label by formatting the localized
 * BU_TOWER_RULE1_DESC text with tower_lock_time. That value comes from the static configuration
 * cast to RingsConfigurationStaticModel.
 */
using Zaltanix.Rings.UI;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Tower.UI
{
    public class RulesPopup : BaseMenuUI
    {
        [Inject]
        private zaltanix.corebase.IGameStaticModel _gameStaticModel;

        [SerializeField] TextMeshProUGUI timeRuleLabel;

        public override void Initialize()
        {
            base.Initialize();
            timeRuleLabel.text = string.Format(LanguageWrapper.Get("BU_TOWER_RULE1_DESC", LanguageSheetType.BUILDER),
                ((Base.RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration()).tower_lock_time);
        }

        protected override void BlockingMenu() { }
        protected override void UnBlockingMenu() { }
    }
}
