/*
 * Lists a character's visible skills as a pool of toggle buttons. The data object builds skillList
 * when it is constructed. Refresh disables every button, then gives the first buttons one skill
 * each through ActiveButtonWidgetHelper and records each button's position and skill id in
 * allButtonsIds. Clicking a button selects it and sends its skill id to onClickCallback, and
 * clicking it again deselects it and calls onDesactiveCallback. PlayEffectButton finds a button by
 * skill id and plays its particles.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Zaltanix.Rings.Gameplay.Skill;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.RingsCharacter;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.UI {
	
	public class AllSkillsButtonWidget : BaseWidget {

		int activeItemPosition = -1;
		public List<SkillButtonWidget> skillButtons;
		/// <summary>
		/// Maps button position to skill id and is rebuilt on every Refresh; it turns a clicked
		/// position into a skill id, and the reverse for PlayEffectButton.
		/// </summary>
		Dictionary<int, string> allButtonsIds;

		public TMP_Text titleLabel;

		AllSkillsButtonWidgetData data
		{ 
			get { return (AllSkillsButtonWidgetData)baseData; }
			set { baseData = value; }
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			Refresh ();
		}

		void ResetWidgets()
		{ 
			for (int i = 0; i < skillButtons.Count; ++i) {
				skillButtons [i].Disable ();
			}
		}

		public override void Refresh ()
		{
			// Disabling everything first keeps the slots past the skill count hidden.
			ResetWidgets ();
			titleLabel.text = LanguageWrapper.Get ("BU_ONECHAR_MENU_TITLE_SKILLS", LanguageSheetType.BUILDER);

			int k = 0;
			allButtonsIds = new Dictionary<int, string> ();
			foreach (var item in data.skillList) {
				if (k < skillButtons.Count) {

					SkillButtonWidgetData dataModel = ActiveButtonWidgetHelper.GetData (data.assetProvider, data.currentCharModel, data.currentCharStaticModel, data.factory, item.Key, k, OnClickSkillWidget);
					skillButtons [k].gameObject.name = item.Key;
					skillButtons [k].Initialize (dataModel);
					skillButtons [k].Enable ();
					allButtonsIds.Add (k, item.Key);
					k++;
				}
			}
		}

		public void ResetButtons()
		{
			if (this.data == null) {
				return;
			}
			
			// Acts like a repeat click: the active button is deselected and onDesactiveCallback
			// fires; with -1 nothing happens.
			OnClickSkillWidget (this.activeItemPosition);
		}

		void OnClickSkillWidget (int _position)
		{

			if (_position >= 0 && _position < skillButtons.Count) {
				if (activeItemPosition != _position) {
					if (activeItemPosition >= 0 && activeItemPosition < skillButtons.Count) {
						skillButtons [activeItemPosition].UpdateData (false);
					}

					activeItemPosition = _position;
					skillButtons [_position].UpdateData (true);

					// A position is in the map only when Refresh gave it a skill, so a click on an
					// unused slot still toggles but sends no id.
					if(allButtonsIds.ContainsKey(_position))
					{
						OnClickSkillButton(allButtonsIds[_position]);
					}

				} else {
					activeItemPosition = -1;
					skillButtons [_position].UpdateData (false);
					if (this.data.onDesactiveCallback != null) {
						this.data.onDesactiveCallback ();
					}
				}
			}
		}

		public void PlayEffectButton(string _idSkill)
		{
			int buttonPosition = -1;
			// Linear search by skill id; if no button has the id, buttonPosition stays -1 and no
			// particles play.
			foreach (var item in allButtonsIds) {
				if (item.Value.Equals (_idSkill)) {
					buttonPosition = item.Key;
					break;
				}
			}

			if (buttonPosition >= 0) {
				skillButtons [buttonPosition].PlayParticles ();
			}
		}

		private void OnClickSkillButton(string _idSkill)
		{
			if (data.onClickCallback != null) {
				data.onClickCallback (_idSkill);
			}
		}

		public override void FreeResources ()
		{
			base.FreeResources ();
			foreach (SkillButtonWidget item in this.skillButtons)
				item.FreeResources ();
		}

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}
	}

	public class AllSkillsButtonWidgetData : BaseWidgetData {
		public IAssetProvider assetProvider;
		public Dictionary<string,RingsSkillModel> skillList;
		public zaltanix.core.model.character.CharacterDynamicModel mainPlayer;
		public RingsCharacterStaticModel currentCharStaticModel;
		public ModelFactory factory;
		public System.Action<string> onClickCallback;
		public System.Action onDesactiveCallback; 
		public RingsCharacterModel currentCharModel;

		public AllSkillsButtonWidgetData(RingsCharacterStaticModel _currentCharStaticModel, RingsCharacterModel _currentCharModel, zaltanix.core.model.character.CharacterDynamicModel _mainPlayer, ModelFactory _factory, IAssetProvider _assetProvider, System.Action<string> _onClickCallback, System.Action _onDesactiveCallback)
		{
			this.onDesactiveCallback = _onDesactiveCallback;
			this.onClickCallback = _onClickCallback;
			this.currentCharStaticModel = _currentCharStaticModel;
			this.currentCharModel = _currentCharModel;
			this.mainPlayer = _mainPlayer;
			this.assetProvider = _assetProvider;
			this.factory = _factory;
			// Runs last so that factory and currentCharStaticModel are already set when the list
			// is built.
			this.GetSkillList ();
		}

		void GetSkillList ()
		{
			skillList = new Dictionary<string, RingsSkillModel> ();

			// Only skills whose model is Visible get an entry, and so a button.
			List<string> listSkill = new List<string> (currentCharStaticModel.Skills);

			foreach (string item in listSkill) {
				RingsSkillModel skill = factory.GetSkillModel (item);
				if (skill.Visible) {
					skillList.Add (item, skill);
				}
			}
		}
	}

	public class ActiveButtonWidgetHelper
	{
		public static SkillButtonWidgetData GetData (IAssetProvider _assetProvider, RingsCharacterModel _currentModel, RingsCharacterStaticModel _currentStaticModel, ModelFactory factory,
			string _skillID, int _function, System.Action<int> _onClickCallback)
		{
			RingsSkillModel skillModel = factory.GetSkillModel (_skillID);
			SkillDynamicModel sdm = null;
			if (_currentModel != null) {
				sdm = _currentModel.GetDynamicSkillByName (_skillID);
			}

			// A missing skill logs an error and returns null before the shared asset provider is
			// touched.
			if (skillModel == null) {
				Debug.LogError ("NO EXISTE LA SKILL");
				return null;
			}

			// The static provider is set around the GetDefaultIcon call and cleared again
			// afterwards.
			WidgetHelpers.assetProvider = _assetProvider;

			// isUnlocked is always true here. The blocked state comes from the character's dynamic
			// skill when one exists, otherwise from the static skill.
			bool isUnlocked = true;
			bool isBlocked = sdm != null ? WidgetHelpers.IsDynamicSkillBlocked (factory, sdm) : skillModel.IsBlocked ();

			SkillButtonWidgetData data = new SkillButtonWidgetData (isBlocked, isUnlocked,
				                             Color.white, Color.grey,
				                             skillModel.Id, _function,
				                             WidgetHelpers.GetDefaultIcon (skillModel.Id), _onClickCallback);

			WidgetHelpers.assetProvider = null;
			return data;
		}
	}
}
