using System;
using Zaltanix.Rings.Battle;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;

namespace Zaltanix.Rings.UI
{
	// A row of the battle editor's enemy list: edits one enemy of a wave (template, level, whether it is the boss), or in
	// the player's team the id of one of the player's characters (a row without template).
	public class EnemyEditorWidget : MonoBehaviour, IEnhancedScrollerCellView
	{
		public TMP_InputField idInput;
		public TMP_InputField templateIdInput;
		public TMP_InputField levelInput;
		public Toggle bossToggle;

		private BattleWaveStaticModel battleWaveModel;
		private Action<BattleEnemyStaticModel> onRemovedEnemy;

		public string cellIdentifier { get; set; }
		public int cellIndex { get; set; }
		public int dataIndex { get; set; }

		public bool active { get; set; }

		private BattleEnemyStaticModel enemy
		{
			get { return battleWaveModel.enemies[dataIndex]; }
		}

		void Awake()
		{
			idInput.onEndEdit.AddListener(OnIdChanged);
			templateIdInput.onEndEdit.AddListener(OnTemplateIdChanged);
			levelInput.onEndEdit.AddListener(OnLevelChanged);
			bossToggle.onValueChanged.AddListener(OnBossToggleChanged);
		}

		public void RefreshCellView()
		{
			if (battleWaveModel == null)
			{
				return;
			}
			idInput.text = enemy.id;
			templateIdInput.text = enemy.templateId;
			levelInput.text = enemy.level.ToString();
			bossToggle.isOn = battleWaveModel.bossIndex == dataIndex;
		}

		public void SetBattleWaveModel(BattleWaveStaticModel _battleWaveModel, int _dataIndex)
		{
			battleWaveModel = _battleWaveModel;
			dataIndex = _dataIndex;
			RefreshCellView();
		}

		public void SetRemovedEnemyCallback(Action<BattleEnemyStaticModel> _onRemovedEnemy)
		{
			onRemovedEnemy = _onRemovedEnemy;
		}

		public void SetBossToggleGroup(ToggleGroup _group)
		{
			bossToggle.group = _group;
		}

		public void ShowBossToggle()
		{
			bossToggle.gameObject.SetActive(true);
		}

		public void HideBossToggle()
		{
			bossToggle.gameObject.SetActive(false);
		}

		public void OnRemoveButtonClick()
		{
			if (onRemovedEnemy != null)
			{
				onRemovedEnemy(enemy);
			}
		}

		private void OnIdChanged(string _id)
		{
			enemy.id = _id;
		}

		private void OnTemplateIdChanged(string _templateId)
		{
			enemy.templateId = _templateId;
		}

		private void OnLevelChanged(string _level)
		{
			int level;
			if (int.TryParse(_level, out level))
			{
				enemy.level = level;
			}
		}

		private void OnBossToggleChanged(bool _isBoss)
		{
			if (_isBoss)
			{
				battleWaveModel.bossIndex = dataIndex;
			}
			else if (battleWaveModel.bossIndex == dataIndex)
			{
				battleWaveModel.bossIndex = -1;
			}
		}
	}
}
