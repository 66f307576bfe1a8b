/*
 * Abstract base for inspector-configured UI tweens. Subclasses implement forward and reverse
 * playback plus start and end hooks, and read the shared duration, delay and ease, which defaults
 * to OutQuad.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Rings.UI.Tweens
{
    [System.Serializable]
    public abstract class RingsTween : MonoBehaviour, IRingsTween, IPlayable
    {
        [SerializeField]
        public float duration;

        [SerializeField]
        public float delay;

        [SerializeField]
        protected Ease easeCurve = Ease.OutQuad;

        public abstract void OnEnd(IRingsTween tween);
        public abstract void OnStart(IRingsTween tween);

        public abstract void Play();
        public abstract void PlayReverse();
    }
}
