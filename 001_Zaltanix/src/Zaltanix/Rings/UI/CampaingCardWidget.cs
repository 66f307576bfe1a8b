/*
 * Displays a chapter card on a campaign map with its localised name, a zero-padded chapter number,
 * a lock state and a completion bar built from the player's progress records. Configure or
 * ConfigureBoss must run before clicks do anything, because they wire the button, store the zone
 * key and callback, and decide whether the card is locked. A click goes through OnClickWidget,
 * which waits out the DoozyUI button's click animation when one is enabled. ClickedWidget then
 * hands the zone key to the callback, but only for unlocked cards. AnimateLock pulses the lock
 * icon relative to the scale captured in Awake.
 */
using System;
using System.Collections;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Progress;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Utils.Localization;
using TMPro;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class CampaingCardWidget : MonoBehaviour
	{
		[Inject (Id = "localplayer")] public IGameDynamicModel dynamicModel;
		[Inject] IGameStaticModel gameModel;

		RingsGameStaticModel ringsModel;

		public Button button;
		public UIButton uiButton;

		[SerializeField] private Image backgroundImage;
		[SerializeField] private Image backgroundLockedImage;
		[SerializeField] private Image lockImage;
		[SerializeField] private Image currentProgressImage;

		[SerializeField] private TextMeshProUGUI currentProgressText;
		[SerializeField] private TextMeshProUGUI levelNameText;
		[SerializeField] private TextMeshProUGUI levelIndexText;
		[SerializeField] private Button GoButton;
        [SerializeField] private ParticleSystem unlockParticles;

		bool locked = true;
		private string zoneKey;

		private Action<string> OnClick;
		
		Vector3 localLockScale;

		bool animatingLockflag = false;

		[Inject]
		private void OnInject()
		{
			// The injected static model is cast to the Rings model because the per-zone,
			// per-difficulty level counts come from it. The cast throws if a different model type
			// is bound.
			ringsModel = (RingsGameStaticModel)gameModel;
		}

		private void Awake()
		{
			// The lock icon's starting scale is recorded once, so AnimateLock always returns the
			// icon to this size instead of compounding scales.
			localLockScale = lockImage.rectTransform.localScale;
		}

		private void DoButton()
		{
			if (button != null)
			{
				// Clearing listeners first keeps repeated Configure calls from stacking duplicate
				// handlers on the same button.
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(OnClickWidget);

				// ExecuteClick forwards the click to the DoozyUI button, so it is added only when
				// one is assigned.
				if(uiButton!=null)
					button.onClick.AddListener(ExecuteClick);
			}
		}

		void ExecuteClick()
		{
			if(AudioCollection._instance!=null) AudioCollection._instance.Play("ui_click");
			uiButton.ExecuteButtonClick();
		}

        /// <summary>
        /// Plays the unlock particle effect together with the "summon_finish" sound.
        /// </summary>
        public void UnlockParticles()
        {
            unlockParticles.Play();
            AudioCollection._instance.Play("summon_finish");
        }

		public void Configure(string zoneKey, int index, Action<string> callback)
		{
			DoButton();

			levelNameText.text = LocalizationSystem.Localize("CH_" + zoneKey + "_NAME", LocalizationSystem.ECategory.CHAPTERS);
            string chapterText = index.ToString();
            // Single-digit chapters are padded, so 7 is shown as "07" while 12 stays "12".
            if (index < 10)
            {
                chapterText = "0" + chapterText;
			}
			levelIndexText.text = LocalizationSystem.Localize("BU_MAPMENU_CHAPTER", LocalizationSystem.ECategory.BUILDER) + " " + chapterText;


			animatingLockflag = false;

			this.zoneKey = zoneKey;
			OnClick = callback;

			var countEasy = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count;
			var countMed = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM).Count;
			var countHard = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.HARD).Count;

			ProgressDynamicModel lastProgress = dynamicModel.GetProgressByTemplateId("CHAPTER" + (index-1) + "_EASY");

			// Chapter 1 is always open. Chapter n opens only when the CHAPTER(n-1)_EASY record's
			// currentLevel equals the number of easy levels in zone CHAPTER(n-1), meaning the
			// previous chapter's easy track is finished.
			if (index == 1 || (index > 1 && lastProgress != null && lastProgress.currentLevel == ringsModel.GetZoneLevelModelKeysByZoneAndDifficult("CHAPTER" + (index-1), RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count))
			{
				backgroundImage.gameObject.SetActive(true);
				backgroundLockedImage.gameObject.SetActive(false);
				lockImage.gameObject.SetActive(false);

				float counter = 0;

				ProgressDynamicModel progress = dynamicModel.GetProgressByTemplateId("CHAPTER" + index + "_EASY");

				// Progress is counted as a cascade. Medium levels are added only once easy is
				// fully cleared, and hard only once medium is, so progress on a later track does
				// not count before the earlier track is done.
				if (progress != null)
				{
					counter += progress.currentLevel;

					if (countEasy == progress.currentLevel)
					{
						progress = dynamicModel.GetProgressByTemplateId("CHAPTER" + index + "_MEDIUM");

						if (progress != null)
						{
							counter += progress.currentLevel;

							if (countMed == progress.currentLevel)
							{
								progress = dynamicModel.GetProgressByTemplateId("CHAPTER" + index + "_HARD");

								if (progress != null)
								{
									counter += progress.currentLevel;
								}
							}
						}
					}
				}
				
				// Worked example: 10 easy, 10 medium and 10 hard levels, with easy at 10 and
				// medium at 5, give 15 / 30 = 0.5, shown as "50%".
				float fillProgress = counter / (float) (countEasy + countMed + countHard);
				currentProgressImage.fillAmount = fillProgress;
				// The percentage is truncated, not rounded, so 0.666 shows as "66%".
				currentProgressText.text = ((int) (fillProgress * 100)) + "%";
				locked = false;
			}
			else
			{
				// A locked card shows the locked background and lock icon with an empty bar. The
				// locked flag also makes ClickedWidget ignore clicks.
				backgroundImage.gameObject.SetActive(false);
				backgroundLockedImage.gameObject.SetActive(true);
				lockImage.gameObject.SetActive(true);
				

				currentProgressImage.fillAmount = 0;
				currentProgressText.text = "0%";
				locked = true;
			}
		}

		private bool IsBossUnlocked(string _zoneKey)
		{
			return true;
		}

		/// <summary>
		/// Uses the same layout and progress calculation as Configure, but the unlock decision
		/// comes from IsBossUnlocked. That method returns true, so the card always takes the
		/// unlocked branch.
		/// </summary>
		public void ConfigureBoss(string zoneKey, int index, Action<string> callback)
		{
			DoButton();

			levelNameText.text = LocalizationSystem.Localize("CH_" + zoneKey + "_NAME", LocalizationSystem.ECategory.CHAPTERS);
            string chapterText = index.ToString();
            if (index < 10)
            {
                chapterText = "0" + chapterText;
            }
            levelIndexText.text = LocalizationSystem.Localize("BU_MAPMENU_CHAPTER", LocalizationSystem.ECategory.BUILDER) + " " + chapterText;

			animatingLockflag = false;

			this.zoneKey = zoneKey;
			OnClick = callback;

			var countEasy = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count;
			var countMed = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM).Count;
			var countHard = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.HARD).Count;

			ProgressDynamicModel lastProgress = dynamicModel.GetProgressByTemplateId("CHAPTER" + (index-1) + "_EASY");

			if (IsBossUnlocked(zoneKey))
			{
				backgroundImage.gameObject.SetActive(true);
				backgroundLockedImage.gameObject.SetActive(false);
				lockImage.gameObject.SetActive(false);

				float counter = 0;

				ProgressDynamicModel progress = dynamicModel.GetProgressByTemplateId("CHAPTER" + index + "_EASY");

				if (progress != null)
				{
					counter += progress.currentLevel;

					if (countEasy == progress.currentLevel)
					{
						progress = dynamicModel.GetProgressByTemplateId("CHAPTER" + index + "_MEDIUM");

						if (progress != null)
						{
							counter += progress.currentLevel;

							if (countMed == progress.currentLevel)
							{
								progress = dynamicModel.GetProgressByTemplateId("CHAPTER" + index + "_HARD");

								if (progress != null)
								{
									counter += progress.currentLevel;
								}
							}
						}
					}
				}
				
				float fillProgress = counter / (float) (countEasy + countMed + countHard);
				currentProgressImage.fillAmount = fillProgress;
				currentProgressText.text = ((int) (fillProgress * 100)) + "%";
				locked = false;
			}
			else
			{
				backgroundImage.gameObject.SetActive(false);
				backgroundLockedImage.gameObject.SetActive(true);
				lockImage.gameObject.SetActive(true);
				

				currentProgressImage.fillAmount = 0;
				currentProgressText.text = "0%";
				locked = true;
			}
		}

		/// <summary>
		/// Turns the card into a placeholder: the index is not zero-padded here, and the name
		/// becomes "???". The locked flag and the callback are left as they were.
		/// </summary>
		public void SetChapterIndexLabel(int index)
		{
			levelIndexText.text = LocalizationSystem.Localize("BU_MAPMENU_CHAPTER", LocalizationSystem.ECategory.BUILDER) + " " + index;

			backgroundImage.gameObject.SetActive(false);

			currentProgressImage.fillAmount = 0;
			currentProgressText.text = "0%";
			levelNameText.text = "???";
		}

		public void OnClickWidget()
		{
			// When DoozyUI click animations are enabled, the callback is delayed by their duration
			// so the animation plays first.
			if(uiButton!=null && uiButton.AreOnClickAnimationsEnabled)
			{
				var duration = uiButton.GetOnClickAnimationsDuration;
				LaunchFunction(duration, ClickedWidget);
				return;
			}

			ClickedWidget();
		}

		void ClickedWidget()
		{
			// The zone key is passed on only when Configure has supplied a callback and the card
			// is unlocked.
			if (OnClick != null)
			{
				if (!locked)
					OnClick(zoneKey);
			}
		}

		/// <summary>
		/// A zero or negative duration runs the action immediately. A positive one defers it
		/// through a coroutine, which stops if this GameObject is deactivated or destroyed.
		/// </summary>
		protected void LaunchFunction(float _duration, Action _function)
		{
			if (_duration > 0)
			{
				StartCoroutine(LaunchFunctionRoutine(_duration, _function));
			}
			else if (_function != null) {
				_function();
			}
		}
		
		private IEnumerator LaunchFunctionRoutine(float _duration, Action _function)
		{
			yield return new WaitForSeconds(_duration);
			if (_function != null)
				_function();
		}

		/// <summary>
		/// Grows the lock icon to 107% of its base scale and back again. Each half takes about 0.25
		/// s because time advances at four times deltaTime. Lerp clamps t, so overshooting 1 still
		/// lands exactly on the end scale.
		/// </summary>
		IEnumerator AnimateLock()
		{
			animatingLockflag = true;

			float time =0;

			var finalLockScale = localLockScale * 1.07f;
			while (time < 1)
			{
				time +=  Time.deltaTime * 4;
				var lockScale = Vector3.Lerp(localLockScale, finalLockScale, time);
				lockImage.rectTransform.localScale = lockScale;
				yield return new WaitForEndOfFrame();
			}

			time = 0;
			while (time < 1)
			{
				time +=  Time.deltaTime * 4;
				var lockScale = Vector3.Lerp(finalLockScale, localLockScale, time);
				lockImage.rectTransform.localScale = lockScale;
				yield return new WaitForEndOfFrame();
			}

			animatingLockflag = false;
		}

	}
}
