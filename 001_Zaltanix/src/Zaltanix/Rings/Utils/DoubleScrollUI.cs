/*
 * Coordinates an outer ScrollRect with nested ones through EasyTouch swipe events. Initialize
 * subscribes the handlers and turns EasyTouch's UI compatibility off; FreeResources must be called
 * to undo both, because the static events otherwise keep this component subscribed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;

namespace Zaltanix.Rings.Utils
{
    public partial class DoubleScrollUI : MonoBehaviour
    {
        [SerializeField] private ScrollRect scroll;
        [SerializeField] private float speedMultiplier = 1f;

        private bool verticalDragEnabled;
        public List<ScrollRect> insideScrolls = new List<ScrollRect>();
        private Vector3 lastVelocity = Vector3.zero;

        public void Initialize()
        {
            EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
            EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
            EasyTouch.On_Swipe += HandleOn_Swipe;
            EasyTouch.SetUICompatibily(false);
        }

        /// <summary>
        /// After a swipe the outer scroll regains vertical movement and the remembered velocity, so
        /// it keeps its momentum, and every inner scroll regains horizontal movement.
        /// </summary>
        private void HandleOn_SwipeEnd(HedgehogTeam.EasyTouch.Gesture gesture)
        {
            scroll.vertical = true;
       		scroll.velocity = lastVelocity;
            verticalDragEnabled = false;

            for (int i = 0; i < insideScrolls.Count; i++)
            {
                insideScrolls[i].horizontal = true;
            }
        }

        public void FreeResources()
        {
            EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
            EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
            EasyTouch.On_Swipe -= HandleOn_Swipe;
            EasyTouch.SetUICompatibily(true);
        }
    }
}
