using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	// A stat a ring gives: its icon, name and value, and whether it is better or worse than the equipped ring's.
	public class RingStatWidget : MonoBehaviour
	{
		public Image icon;
		public TMP_Text nameLabel;
		public TMP_Text valueLabel;
		public GameObject betterArrow;
		public GameObject worseArrow;

		public void SetStat(string _statType, string _valueText, Sprite _icon, Color _valueColor, RingsMenuUI.STAT_IMPROVE _improve)
		{
			gameObject.SetActive(true);
			icon.sprite = _icon;
			nameLabel.text = LanguageWrapper.Get(ConfigLanguage.GetStatLocalization(_statType), LanguageSheetType.STATS);
			valueLabel.text = _valueText;
			valueLabel.color = _valueColor;
			betterArrow.SetActive(_improve == RingsMenuUI.STAT_IMPROVE.BETTER);
			worseArrow.SetActive(_improve == RingsMenuUI.STAT_IMPROVE.WORSE);
		}
	}
}
