/*
 * Draws a character's or boss's health bar with level text, element icon and buff icons.
 * Initialize must run first: it records the bar's full width and height. UpdateValue then resizes
 * the bar to the share of that width given by current over max value. Show and ShowBoss set the
 * colours, max value and level, and Show also places the bar over a target object. Buff icons come
 * from the BattleCanvas pool and go back to it; Finish returns every one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Rings.UI
{
	//Clase que renderiza la barra de vida, nivel y asigna un personaje/enemigo
	public class HealthBar : UIWidget
	{
		[SerializeField] private Image progressBar;
		[SerializeField] private Image progressBackground;
		[SerializeField] private TextMeshProUGUI levelText;
		[SerializeField] private GameObject buffsPlaceholder;
		[SerializeField] private Color localFrontColor;
		[SerializeField] private Color localBackColor;
		[SerializeField] private Color enemyFrontColor;
		[SerializeField] private Color enemyBackColor;
		[SerializeField] private Image bossIcon;
		[SerializeField] private Image elementIcon;

		private RectTransform rectTransform;
		/// <summary>
		/// Width of the bar at full health, taken in Initialize.
		/// </summary>
		private float maxProgressBarSize;
		private float verticalBarSize;
		private float currentProgressBarValue;
		private float maxValue;
		private List<BuffIcon> buffsIcons = new List<BuffIcon>();
		private GameObject target;
		private bool initialized;
		
		public void Initialize()
		{
			rectTransform = progressBar.GetComponent<RectTransform>();
			maxProgressBarSize = rectTransform.sizeDelta.x;
			verticalBarSize = rectTransform.sizeDelta.y;
			initialized = true;
		}

		public void ShowBoss(string level, float maxValue, Sprite icon, float currentValue = float.MinValue)
		{
			this.maxValue = maxValue;
			// Stores the scaled width but does not resize the bar; UpdateValue applies it.
			currentProgressBarValue = (currentValue / maxValue) * maxProgressBarSize;
			levelText.text = level;
			progressBar.color = enemyFrontColor;
			progressBackground.color = enemyBackColor;
			bossIcon.sprite = icon;
		}

		public void Show(GameObject go, string level, float maxValue, float currentValue = float.MinValue, bool localCharacter = false, Sprite element = null)
		{
			// Moves the bar to the first sibling, so siblings after it draw on top.
			transform.GetComponent<RectTransform>().SetSiblingIndex(0);
			this.maxValue = maxValue;
			currentProgressBarValue = (currentValue / maxValue) * maxProgressBarSize;
			levelText.text = level;
			SetPositionByGameObject(go);
			target = go;
			if (localCharacter)
			{
				progressBar.color = localFrontColor;
				progressBackground.color = localBackColor;
			}
			else
			{
				progressBar.color = enemyFrontColor;
				progressBackground.color = enemyBackColor;
			}

			if (element != null)
			{
				elementIcon.sprite = element;
				elementIcon.gameObject.SetActive(true);
			}
			else
			{
				elementIcon.gameObject.SetActive(false);
			}
		}

		public void UpdateValue(float currentValue)
		{
			// Does nothing before Initialize. Width is current / max times the full width, e.g.
			// 250 of 1000 on a 200-wide bar gives 50; the height stays fixed.
			if(initialized) { 
				currentProgressBarValue = (currentValue / maxValue) * maxProgressBarSize;
				if (rectTransform == null && progressBar != null)
				{
					rectTransform = progressBar.GetComponent<RectTransform>();
				}
				if(rectTransform != null)
				{
					rectTransform.sizeDelta = new Vector2(currentProgressBarValue, verticalBarSize);
				}
			}
		}

		public void AddBuff(Buff buff, IAssetProvider assetProvider)
		{
			// Only the effect types listed in IsValidBuff get an icon.
			if (!IsValidBuff(buff.EffectType))
				return;
			BuffIcon buffIconInstance = BattleCanvas._instance.Load<BuffIcon>();
			// If the icon's Show rejects the buff, the instance goes straight back to the pool.
			if (buffIconInstance.Show(this, buff, assetProvider))
			{
				buffsIcons.Add(buffIconInstance);
			}
			else
			{
				BattleCanvas._instance.Unload<BuffIcon>(buffIconInstance);
			}
		}

		public void RemoveBuff(BuffIcon buffIcon)
		{
			buffsIcons.Remove(buffIcon);
			BattleCanvas._instance.Unload<BuffIcon>(buffIcon);
		}

		public bool IsValidBuff(EffectType type)
		{
			switch (type)
			{
				case EffectType.DEFENSE_BUFF:
				case EffectType.DEFENSE_DEBUFF:
				case EffectType.MAGIC_DEFENSE_BUFF:
				case EffectType.MAGIC_DEFENSE_DEBUFF:
				case EffectType.ATTACK_BUFF:
				case EffectType.ATTACK_DEBUFF:
				case EffectType.AGILITY_BUFF:
				case EffectType.AGILITY_DEBUFF:
				case EffectType.BARRIER_BUFF:
				case EffectType.BARRIER_DEBUFF:
				case EffectType.INTELLIGENCE_BUFF:
				case EffectType.INTELLIGENCE_DEBUFF:
				case EffectType.SLEEP_BUFF:
				case EffectType.SLEEP_DEBUFF:
				case EffectType.INMUNITY_BUFF:
				case EffectType.INMUNITY_DEBUFF:
				case EffectType.CONFUSION_BUF:
				case EffectType.CONFUSION_DEBUFF:
				case EffectType.DEFERRED_DAMAGE_BUFF:
				case EffectType.DEFERRED_DAMAGE_DEBUFF:
				case EffectType.POISON_DEBUFF:
				case EffectType.HEALTH_BUFF:
				case EffectType.STUN:
				case EffectType.PROVOKED:
				case EffectType.PROVOKER:
				case EffectType.CRIT_BUFF:
				case EffectType.CRIT_DEBUFF:
				case EffectType.CRIT_DMG_BUFF:
				case EffectType.CRIT_DMG_DEBUFF:
				case EffectType.SHIELD_BUFF:
				case EffectType.INMUNITY_TO_DBFF_BUFF:
				case EffectType.IGNITE_DEBUFF:
				case EffectType.TRANSFER_ATK_BUFF:
				case EffectType.TRANSFER_ATK_DEBUFF:
					{
						return true;
					}
			}
			return false;
		}

		public GameObject GetBuffsPlaceholder()
		{
			return buffsPlaceholder;
		}

		public GameObject GetTarget() {
			return target;
		}

        public override void Finish()
        {
			// Iterates backwards because RemoveBuff removes each entry from buffsIcons.
			for (int i = buffsIcons.Count - 1; i >= 0; i--)
			{
				RemoveBuff(buffsIcons[i]);
			}
			base.Finish();
        }
    }
}
