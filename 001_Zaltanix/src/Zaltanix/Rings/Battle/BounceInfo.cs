/*
 * Tracks a countdown of remaining bounces. StartBounce loads the counter, CanBounce tests whether
 * it is positive, and DoBounce decrements it. The class also holds the last bounce target and
 * position.
 */
using UnityEngine;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.Battle
{
    public class BounceInfo
    {
        public RingsBattleCharacterController lastBounceTarget;
        public Transform lastBouncePosition;
        public int maxBounces;
        public int currentBounces;
        public bool waitingBounce;

        public BounceInfo()
        {
            this.lastBounceTarget = null;
            this.lastBouncePosition = null;
            this.maxBounces = 0;
            this.currentBounces = 0;
        }

        public void StartBounce(int _maxBounces)
        {
            this.maxBounces = _maxBounces;
            // The counter counts down from the maximum. With StartBounce(3), CanBounce stays true
            // until the third DoBounce call, then becomes false. A maximum of zero or less never
            // allows a bounce.
            this.currentBounces = maxBounces;
        }

        public bool CanBounce()
        {
            return this.currentBounces > 0;
        }

        public void DoBounce()
        {
            currentBounces--;
        }
    }
}
