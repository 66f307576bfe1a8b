/*
 * Fills the loading screen, alternating between two layouts through a static counter shared by all
 * instances. The first call, and every sixth call after it, shows the old layout; the other calls
 * hand over to NewLoadingPopupUI. The old layout shows a chapter panel with render and role
 * sprites, rarity stars and a description when the first unfinished campaign chapter passes the
 * present-chapter check. Otherwise it falls back to the logo with tips.
 */
using System;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using zaltanix;
using zaltanix.corebase;
using DoozyUI;
using System.Collections.Generic;
using Zaltanix.Rings.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class LoadingPopupUI : MonoBehaviour
	{
		private static int currentIndexPopup = 0;

		public GameObject oldPopupGO;

		public GameObject newPopupGO;
		public NewLoadingPopupUI newPopup;

		public GameObject chapterGO;
		public GameObject logoGO;
		public TMP_Text descriptionLabel;
		public List<TMP_Text> tipLabels;
		public List<Image> stars;
		public Image render;
		public Image role;
		
		[Inject] private IGameStaticModel _gameStaticModel;
		[Inject] private Core.Game.AssetsProviders.IAssetProvider _assetProvider;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicModel;

		private RingsCharacterStaticModel currentStaticChar;
		private string keyZone;
		private WidgetHelpers.PresentChapter presentChapter;

		private RingsGameStaticModel ringsModel
		{
			get { return (RingsGameStaticModel) _gameStaticModel; }
		}


		public void Initialize()
		{
			//logic for showing old and new LoadingScreens
			if (currentIndexPopup % 6 == 0)
			{
				this.SetupOldPopup();
			}
			else
			{
				this.SetupNewPopup();
			}
			// The counter runs 0 to 5 and wraps to 0, so after six calls the old layout comes back
			// on the seventh.
			currentIndexPopup = (currentIndexPopup += 1) % 6;
		}

		private void SetupNewPopup()
		{
			this.oldPopupGO.gameObject.SetActive(false);
			this.newPopupGO.gameObject.SetActive(true);
			this.newPopup.Init();
		}

		private void SetupOldPopup()
		{
			this.oldPopupGO.gameObject.SetActive(true);
			this.newPopupGO.gameObject.SetActive(false);
			
			this.CheckProgress();

			if (this.InitChar())
			{
				chapterGO.SetActive(true);
				logoGO.SetActive(false);
				this.Refresh();
			}
			else
			{
				chapterGO.SetActive(false);
				logoGO.SetActive(true);
				this.RefreshTip();
			}
		}

		/// <summary>
		/// Picks the first CHAPTER zone whose easy progress is below its easy level count; a zone
		/// with no progress counts as 0 levels done. The pick is cleared again unless the zone has
		/// a present_id for which MenuProvider.IsShowedPresentChapter returns true.
		/// </summary>
		private void CheckProgress()
		{
			List<string> chapterKeyModel = ringsModel.GetZoneModelKeys();

			this.keyZone = string.Empty;
			
			foreach (string key in chapterKeyModel)
			{
				if (key.Contains("CHAPTER"))
				{
					int totalLevels = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(key, RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count;
					ProgressDynamicModel progressDynamicModel = dynamicModel.GetProgressByTemplateId(key + "_EASY");
					int progressLevels = 0;
					if (progressDynamicModel != null)
					{
						progressLevels = progressDynamicModel.currentLevel;
					}

					if (progressLevels < totalLevels)
					{
						this.keyZone = key;
						break;
					}
				}
			}

			if (!string.IsNullOrEmpty(this.keyZone))
			{
				bool presentChapter = false;
				string presentId = ringsModel.GetZoneModel(this.keyZone).present_id;
				if (!string.IsNullOrEmpty(presentId))
				{
					presentChapter = MenuProvider.IsShowedPresentChapter(presentId);
				}

				if (!presentChapter)
				{
					this.keyZone = string.Empty;
				}
			}
		}
		
		/// <summary>
		/// Relies on keyZone from CheckProgress. Returns false when no zone was picked or the
		/// present chapter data reports no success.
		/// </summary>
		private bool InitChar()
		{
			if (string.IsNullOrEmpty(this.keyZone))
			{
				return false;
			}

			string bossID = this.ringsModel.GetZoneModel(this.keyZone).present_id;
			this.presentChapter = WidgetHelpers.GetPresentChapterData(bossID, this.keyZone, this._gameStaticModel, this._assetProvider);

			return this.presentChapter.success;
		}

		/// <summary>
		/// Shows the first rarity stars; rarity 3 with five stars turns on indices 0 to 2.
		/// </summary>
		private void DoStars()
		{
			for (int i = 0; i < this.stars.Count; i++)
			{
				this.stars[i].gameObject.SetActive(i < this.presentChapter.rarity);
			}
		}

		private void Refresh()
		{
			this.DoStars();
			this.descriptionLabel.text = this.presentChapter.description;
			this.RefreshTip();
			this.render.sprite = this.presentChapter.renderSprite;
			this.role.sprite = this.presentChapter.elementSprite;
		}

		/// <summary>
		/// Each tip label gets the result of its own GetTip call.
		/// </summary>
		private void RefreshTip()
		{
			foreach (TMP_Text label in this.tipLabels)
			{
				label.text = ConfigGeneral.GetTip();
			}
		}
	}
}
