/*
 * Shows one buff on a health bar and keeps its number in step with the buff's reactive Duration.
 * Show attaches it under the bar's buff placeholder and subscribes. When the duration reaches zero
 * it unsubscribes and asks the bar to remove it, and a tap opens the buff info menu for the bar's
 * target.
 */
using Zaltanix.Core.Game;
using Zaltanix.Rings.Gameplay.Buff;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class BuffIcon : UIWidget
    {
        [SerializeField]
        private TextMeshProUGUI levelText;

        [SerializeField]
        private Image icon;

        public Buff buff;

        private IDisposable sub;

        private HealthBar parentHB;

        /// <summary>
        /// Returns false and changes nothing if the bar, its placeholder or the buff is missing.
        /// The true flag keeps the icon's world position when reparenting.
        /// </summary>
        public bool Show(HealthBar parent, Buff buff, Zaltanix.Core.Game.AssetsProviders.IAssetProvider assetProvider)
        {
            if(parent == null || parent.GetBuffsPlaceholder() == null || buff == null)
            {
                return false;
            }

            parentHB = parent;

            transform.SetParent(parent.GetBuffsPlaceholder().transform, true);
            this.buff = buff;

            sub = buff.Duration.Subscribe(x => OnDurationChange(x));
            levelText.text = buff.DurationValue.ToString();

            icon.sprite = assetProvider.ProvideResourceByName<Sprite>(buff.EffectType.ToString());
            return true;
        }

        /// <summary>
        /// Clearing sub makes the removal happen only once, even if zero is pushed again. The text
        /// is still updated to show 0.
        /// </summary>
        public void OnDurationChange(int duration)
        {
            if (duration == 0 && sub != null)
            {
                sub.Dispose();
                sub = null;
                parentHB.RemoveBuff(this);
            }
            levelText.text = duration.ToString();
         
        }

        public void OnClick()
        {
            UIBattleController._instance.ShowBuffInfoMenu(parentHB.GetTarget(), buff);
        }

        /// <summary>
        /// Releases the subscription if the icon is destroyed before its buff runs out.
        /// </summary>
        private void OnDestroy()
        {
            if (sub != null) sub.Dispose();
        }
    }
}
