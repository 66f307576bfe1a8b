using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	// A campaign level to find an item in: chapter, level and difficulty, locked until the player gets there.
	public class LevelInfoWidget : BaseWidget
	{
		public TMP_Text chapterLabel;
		public TMP_Text levelLabel;
		public Image icon;
		public Button button;
		public GameObject lockedGO;

		private LevelInfoWidgetData data
		{
			get { return (LevelInfoWidgetData)baseData; }
		}

		public override void Initialize(BaseWidgetData _data)
		{
			base.Initialize(_data);
			button.onClick.RemoveListener(OnClick);
			button.onClick.AddListener(OnClick);
		}

		public override void Refresh()
		{
			ConfigGeneral.LevelInfo info = data.levelInfo;
			chapterLabel.text = LanguageWrapper.Get("CH_" + info.chapterKey + "_NAME", LanguageSheetType.CHAPTERS);
			levelLabel.text = LanguageWrapper.Get("BU_CHAPTERMENU_LEVEL", LanguageSheetType.BUILDER) + " " + info.level
				+ " - " + LanguageWrapper.Get("BU_DIFFICULTY_" + info.difficult, LanguageSheetType.BUILDER);
			icon.sprite = data.assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(info.chapterKey));
			lockedGO.SetActive(!data.unlocked);
			button.interactable = data.unlocked;
		}

		private void OnClick()
		{
			if (data != null && data.unlocked && data.clickCallback != null)
				data.clickCallback(data.keyLevel);
		}

		protected override void BlockingWidget()
		{
			button.interactable = false;
		}

		protected override void UnBlockingWidget()
		{
			button.interactable = data != null && data.unlocked;
		}
	}
}
