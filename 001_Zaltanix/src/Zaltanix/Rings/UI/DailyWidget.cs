/*
 * Shows one day of a daily reward strip. DailyWidgetData turns the quest's first reward into an
 * icon and an amount and formats the day and quantity texts, and DailyWidget copies them into its
 * labels on Refresh. Initialize records the prefab's current colors through SetColors and prepares
 * a hidden collect button. The owner then switches the widget between three looks: SetMainMode
 * reveals the collect button and shine, SetOldMode dims the colors, and SetNormalMode, also run
 * from FreeResources, restores the recorded colors and hides the extras. Collecting reports the
 * quest's dynamic id through the data's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Rings;
using Zaltanix.Core.Game.Base.Systems;

namespace Zaltanix.Rings.UI
{
	public class DailyWidget : BaseWidget
	{
		public bool isBig;
		public TMP_Text dayLabel;
		public Color colorDayLabel;
		public TMP_Text quantityLabel;
		public Color colorQuantityLabel;
		public Image icon;
		public ButtonWidget button;
		bool colorsDone;
		public List<Image> backgrounds;
		public List<Color> colorBackgrounds;
		public ParticleSystem shineParticles;

		/// <summary>
		/// Casts the base data on every access, so if the widget holds any other data type, every
		/// member that reads it throws InvalidCastException.
		/// </summary>
		private DailyWidgetData data
		{
			get{ return (DailyWidgetData)baseData; } 
			set{ baseData = value; }
		}
		public override void FreeResources ()
		{
			base.FreeResources ();
			// Restoring the normal look here means a reused widget comes back undimmed and without
			// its button or particles.
			SetNormalMode ();
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			// Resets the scale to 1 on every initialization, whatever scale earlier use left
			// behind.
			transform.localScale = new Vector3 (1f, 1f, 1f);
			// Colors must be recorded before any mode changes them, or SetNormalMode would later
			// restore dimmed values.
			if (!colorsDone) 
			{
				SetColors ();
			}
			if (button != null)
			{
				ButtonWidgetData buttonData = new ButtonWidgetData (null, null, LanguageWrapper.Get ("BU_COLLECT_BUTTON", LanguageSheetType.BUILDER), OnCollect);
				button.Initialize (buttonData);
				// The button stays hidden until SetMainMode shows it.
				button.gameObject.SetActive (false);
			}
		}
		private void OnCollect ()
		{
			Debug.LogError ("ONCOLLECT");
			// Without a callback the click does nothing.
			if (data.callback != null)
			{
				data.callback (data.questDynamicId);
			}
		}
		public void SetMainMode ()
		{
			dayLabel.gameObject.SetActive (false);
			if (button != null) 
			{
				button.gameObject.SetActive (true);
			}
			if (shineParticles != null)
			{
				shineParticles.gameObject.SetActive (true);
				shineParticles.Play ();
			}
		}
		public void SetNormalMode ()
		{
			dayLabel.gameObject.SetActive (true);
			if (button != null) 
			{
				button.gameObject.SetActive (false);
			}
			if (shineParticles != null)
			{
				shineParticles.gameObject.SetActive (false);
				shineParticles.Stop ();
			}

			// Backgrounds and recorded colors are paired by index, in the order SetColors appended
			// them.
			for (int i = 0; i < backgrounds.Count; i++) 
			{
				backgrounds [i].color = colorBackgrounds [i];
			}
			dayLabel.color = colorDayLabel;
			quantityLabel.color = colorQuantityLabel;
		}
		public void SetOldMode ()
		{
			// Subtracts 0.3 from every channel, alpha included, and clamps the result to 0..1, so
			// (1, 0.5, 0.2, 1) becomes (0.7, 0.2, 0, 0.7). Each further call dims again until
			// SetNormalMode restores the recorded colors.
			foreach (Image background in backgrounds) 
			{
				background.color = new Color (Mathf.Clamp (background.color.r - 0.3f, 0f, 1f), Mathf.Clamp (background.color.g - 0.3f, 0f, 1f), Mathf.Clamp (background.color.b - 0.3f, 0f, 1f), Mathf.Clamp (background.color.a - 0.3f, 0f, 1f));
			}
			dayLabel.color = new Color (Mathf.Clamp (dayLabel.color.r - 0.3f, 0f, 1f), Mathf.Clamp (dayLabel.color.g - 0.3f, 0f, 1f), Mathf.Clamp (dayLabel.color.b - 0.3f, 0f, 1f), Mathf.Clamp (dayLabel.color.a - 0.3f, 0f, 1f)); 
			quantityLabel.color = new Color (Mathf.Clamp (quantityLabel.color.r - 0.3f, 0f, 1f), Mathf.Clamp (quantityLabel.color.g - 0.3f, 0f, 1f), Mathf.Clamp (quantityLabel.color.b - 0.3f, 0f, 1f), Mathf.Clamp (quantityLabel.color.a - 0.3f, 0f, 1f));
		}
		public void SetColors ()
		{
			foreach (Image background in backgrounds)
			{
				// Stores each background color clamped to 0..1 and appends it to colorBackgrounds
				// in list order.
				Color color = new Color (Mathf.Clamp (background.color.r, 0f, 1f), Mathf.Clamp (background.color.g, 0f, 1f), Mathf.Clamp (background.color.b, 0f, 1f), Mathf.Clamp (background.color.a, 0f, 1f));
				colorBackgrounds.Add (color);
			}
			colorDayLabel = dayLabel.color;
			colorQuantityLabel = quantityLabel.color;
		}

		public override void Refresh ()
		{
			dayLabel.text = data.dayText;
			quantityLabel.text = data.quantityText;
			icon.sprite = data.iconSprite;
		}

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}
	}

	public class DailyWidgetData : BaseWidgetData
	{
		int indexDay;
		int quantity;
		public Sprite iconSprite;
		public Action<string> callback;
        Zaltanix.Core.Game.Base.Systems.QuestsSystem questSystem;
        IAssetProvider assetProvider;
		public Zaltanix.Core.Game.Base.Model.Quests.QuestStaticModel quest;
		public string questDynamicId;

		public DailyWidgetData (int _indexDay, Zaltanix.Core.Game.Base.Model.Quests.QuestStaticModel _quest, string dynamicId, Zaltanix.Core.Game.Base.Systems.QuestsSystem _questSystem, IAssetProvider _assetProvider, Action<string> _callback = null)
		{
			questDynamicId = dynamicId;
			quest = _quest;
			questSystem = _questSystem;
			assetProvider = _assetProvider;
			indexDay = _indexDay;
			callback = _callback;
			// The icon and quantity are resolved once, at construction, not on each Refresh.
			ConfigureWidget ();
		}
		public string dayText
		{
			get 
			{
				// Joins the localized day word and the index with a space, so index 3 gives the
				// word followed by " 3".
				return LanguageWrapper.Get ("BU_DAY", LanguageSheetType.BUILDER) + " " + indexDay.ToString ();
			}
		}
		public string quantityText
		{
			get
			{
				// A quantity of 50 gives "X50".
				return "X" + quantity.ToString ();
			}
		}

		void ConfigureWidget ()
		{
			// Only the first reward resource and the first reward amount are used, so both lists
			// need at least one entry or the constructor throws.
			string idRessource = quest.reward_resource [0];
			string path = ConfigResources.GetIconBigDefault (idRessource);
			iconSprite = assetProvider.ProvideResourceByName <Sprite> (path, false, CleanType.DONT_CLEAN);
			quantity = quest.reward_amount [0];
		}
	}
}
