/*
 * Shows a single stat as a name, an optional icon, a base amount and any gain over that base.
 * StatWidgetHelper builds the data: it localizes the stat name, clears it for the id "none", and
 * optionally loads an icon through an asset provider that it places in a static field for the call
 * and clears afterwards. StatWidget renders that data on Initialize and on each Refresh.
 * StatWidgetData also offers a one-line text of name plus gain.
 */
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Zaltanix.Rings.UI
{
    public class StatWidget : BaseWidget
    {
        public GameObject iconGO;
        public GameObject noIconGO;
        public Image icon;
        public TMP_Text nameStat;
        public TMP_Text noIconNameStat;
        public TMP_Text currentAmountLabel;
        public TMP_Text baseAmountLabel;

        private StatWidgetData data
        {
            get { return (StatWidgetData)baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// Refresh runs right after the base stores the data, so the labels match it from the first
        /// frame.
        /// </summary>
        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            Refresh();
        }

        public override void Refresh()
        {
            // Exactly one of the icon and no-icon layouts is active, chosen by whether a sprite
            // was supplied; both name labels get the same text so either layout can show it.
            iconGO.SetActive(data.icon != null);
            noIconGO.SetActive(data.icon == null);

            icon.sprite = data.icon;
            noIconNameStat.text = nameStat.text = data.nameStat;
            currentAmountLabel.text = data.GetDifferenceText();
            baseAmountLabel.text = data.baseAmount + (data.isPercent ? string.Empty : " %");
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        protected override void BlockingWidget()
        {
            //Nothing to block
        }

        protected override void UnBlockingWidget()
        {
            //Nothing to block
        }
    }

    public class StatWidgetData : BaseWidgetData
    {
        public Sprite icon;
        public string nameStat;
        public float currentAmount;
        public float baseAmount;
        public bool isPercent;

        public StatWidgetData(Sprite _icon, string _nameStat, float _currentAmount, float _baseAmount, bool _isPercent = false)
        {
            icon = _icon;
            nameStat = _nameStat;
            currentAmount = _currentAmount;
            baseAmount = _baseAmount;
            isPercent = _isPercent;
        }

        /// <summary>
        /// Positive when the current value is above the base; e.g. current 12 and base 10 give 2.
        /// </summary>
        public float difference { get { return currentAmount - baseAmount; } }
        
        public string GetDifferenceText()
        {
            // Only gains are shown: current 12 and base 10 yield "+ 2", while an equal or lower
            // current yields an empty string.
            return difference > 0 ? "+ " + difference : string.Empty;
        }

        public string GetAllText()
        {
            // A stat with no name, such as one built for the id "none", produces no text at all
            // even if it has a difference.
            if (string.IsNullOrEmpty(nameStat))
                return string.Empty;

            return nameStat + " " + GetDifferenceText();
        }
    }

    public class StatWidgetHelper
    {
        public static StatWidgetData GetData(IAssetProvider _assetProvider, string _idStat, StatValue _statValue, bool _hasIcon = true)
        {
            // GetStatIcon reads its provider from this static field, so it is set before the icon
            // lookup and reset to null once the data is built.
            WidgetHelpers.assetProvider = _assetProvider;

            string nameStat = LanguageWrapper.Get(ConfigLanguage.GetStatLocalization(_idStat), LanguageSheetType.STATS);
            // The name is looked up first and then blanked for "none"; _idStat must not be null
            // since Equals is called on it.
            if (_idStat.Equals("none"))
                nameStat = string.Empty;

            StatWidgetData _data = new StatWidgetData(_hasIcon ? WidgetHelpers.GetStatIcon(_idStat) : null, nameStat, _statValue.currentValue, _statValue.baseValue, _hasIcon);

            WidgetHelpers.assetProvider = null;

            return _data;
        }

        public static StatWidgetData GetData(IAssetProvider _assetProvider, string _idStat, int _statValue, bool _hasIcon = true)
        {
            WidgetHelpers.assetProvider = _assetProvider;

            string nameStat = LanguageWrapper.Get(ConfigLanguage.GetStatLocalization(_idStat), LanguageSheetType.STATS);
            if (_idStat.Equals("none"))
                nameStat = string.Empty;

            // An integer value is treated as a plain amount over a base of 0, so e.g. 5 shows "+
            // 5" with a base of 0.
            StatWidgetData _data = new StatWidgetData(_hasIcon ? WidgetHelpers.GetStatIcon(_idStat) : null, nameStat, _statValue, 0, _hasIcon);

            WidgetHelpers.assetProvider = null;

            return _data;
        }
    }
}
