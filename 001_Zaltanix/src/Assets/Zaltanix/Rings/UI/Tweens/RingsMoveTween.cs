/*
 * Moves a UI element between two inspector-set local positions with a DOTween tween, using the
 * duration, delay and ease inherited from RingsTween. Play snaps to the start position and tweens
 * to the end, PlayReverse does the opposite, and the start and end hooks do nothing.
 */
using Zaltanix.Rings.UI.Tweens;
using DG.Tweening;
using UnityEngine;

namespace Assets.Zaltanix.Rings.UI.Tweens
{
    public class RingsMoveTween : RingsTween
    {
        [SerializeField]
        private Vector3 startPosition;

        [SerializeField]
        private Vector3 endPosition;

        public override void OnEnd(IRingsTween tween)
        {
        }

        public override void OnStart(IRingsTween tween)
        {
        }

        public override void Play()
        {
            transform.localPosition = startPosition;
            this.rectTransform().DOLocalMove(endPosition, duration)
                .SetDelay(delay)
                .SetEase(easeCurve);
        }

        public override void PlayReverse()
        {
            transform.localPosition = endPosition;
            this.rectTransform().DOLocalMove(startPosition, duration)
                .SetDelay(delay)
                .SetEase(easeCurve);
        }
    }
}
