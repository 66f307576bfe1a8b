/*
 * Shows one stat line with its localized name, value and icon, and animates an increase. The
 * difference appears in a second label, fades in and slides onto the value label. Then the value
 * is replaced, particles and a sound play, and the optional callback fires. oldValue holds the
 * last value shown, set by SetStat and by the end of each animation, so each animation shows the
 * gain since then. Dispose hides the widget and flags it, so a tween that finishes later skips its
 * end step.
 */
using Zaltanix.Rings.UI;
using DG.Tweening;
using System;
using TMPro;
using Zaltanix.RPG.Stats;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.Items;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// ExecuteInEditMode makes Awake run in the editor as well, so originPosition is captured
    /// outside play mode too.
    /// </summary>
    [ExecuteInEditMode]
    public class RingImprovedStatWidget : MonoBehaviour, IDisposable
    {
        [SerializeField]
        protected TextMeshProUGUI statName;
        [SerializeField]
        protected TextMeshProUGUI statValue;
        [SerializeField]
        protected TextMeshProUGUI newStatValue;
        [SerializeField]
        protected Image statIcon;

        [SerializeField]
        protected ParticleSystem endImproveParticles;
        [SerializeField]
        ParticleSystem newStatParticles;

        /// <summary>
        /// Resting local position of the difference label, restored before each animation because
        /// Move shifts it.
        /// </summary>
        Vector3 originPosition;

        float oldValue;

        Action OnCompleteCallback;

        StatModifier modifier;

        bool disposed = false;

        private void Awake()
        {
            // Awake must run before SetStat or DoImprovedAnimation, since both reset the label to
            // this position.
            originPosition = newStatValue.transform.localPosition;
        }

        public void SetStat(string statName, float statValue, Sprite statIcon)
        {
            newStatValue.transform.localPosition = originPosition;
            this.statName.text = LanguageWrapper.Get(ConfigLanguage.GetStatLocalization(statName), LanguageSheetType.STATS);
            SetValueText(this.statValue, statValue);
            this.statIcon.sprite = statIcon;
            oldValue = statValue;
            // A duration of 0 hides the difference label at once.
            newStatValue.DOFade(0, 0);
            gameObject.SetActive(true);
            // Clears the disposed flag so that the reused widget's animations complete again.
            disposed = false;
        }

        public void DoNewStat()
        {
            newStatParticles.Play();
            AudioCollection._instance.Play("improvingRingNewStat");
        }

        public void DoImprovedAnimation(StatModifier modifier, Action OnCompleteCallback)
        {
            // Stops the particles from an earlier improvement before a new one starts.
            endImproveParticles.Stop();
            newStatValue.transform.localPosition = originPosition;
            this.modifier = modifier;
            this.OnCompleteCallback = OnCompleteCallback;
            // Kills tweens targeting the label, such as an unfinished fade, before starting a new
            // one.
            newStatValue.DOKill();
            // For example, an oldValue of 10 and a modifier value of 12.5 show +2.5.
            SetValueText(newStatValue, modifier.GetValue() - oldValue);
            // Fades the label in linearly over 0.8 s and then starts the move.
            newStatValue.DOFade(1, 0.8f).SetEase(Ease.Linear).OnComplete(Move);
        }

        private void Move()
        {
            // After a 0.5 s delay, moves in world X to the value label's X over 0.75 s, then runs
            // OnComplete.
            newStatValue.transform.DOMoveX(statValue.transform.position.x, 0.75f)
                .SetEase(Ease.InExpo).SetDelay(0.5f).OnComplete(OnComplete);
        }

        private void SetValueText(TextMeshProUGUI text, float newValue)
        {
            string value = string.Empty;
            // Positive values get a plus sign. Any other value gets a minus sign before its
            // absolute value, so -3 shows as -3.
            if (newValue > 0)
            {
                value = "+" + (newValue);
            }
            else
            {
                value = "-" + Mathf.Abs(newValue);
            }
            text.text = value;
        }

        private void OnComplete()
        {
            // A move that completes after Dispose returns here without touching the labels or the
            // callback.
            if(disposed)
            {
                return;
            }
            AudioCollection._instance.Play("improvingRingStatImproved");
            endImproveParticles.Play();
            newStatValue.DOFade(0, 0);
            // The value label now shows the full new value, and oldValue moves to it for the next
            // difference.
            SetValueText(statValue, modifier.GetValue());
            oldValue = modifier.GetValue();
            if (OnCompleteCallback != null)
            {
                OnCompleteCallback();
            }
        }

        public void Dispose()
        {
            disposed = true;
            // Stops transform tweens, including a pending move, before the object is hidden.
            newStatValue.transform.DOKill();
            statValue.transform.DOKill();
            gameObject.SetActive(false);
        }
    }
}
