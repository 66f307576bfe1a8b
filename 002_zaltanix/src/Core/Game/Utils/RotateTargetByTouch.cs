/*
 * Turns target about its own up axis while dragging; a drag of 10 pixels to the right turns it by
 * -10 degrees.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zaltanix.Core.Game.Utils
{
    public class RotateTargetByTouch: MonoBehaviour, IDragHandler
    {
        public GameObject target;

        public void OnDrag(PointerEventData eventData) {
            this.target.transform.Rotate(Vector3.up * -eventData.delta.x, Space.Self);
        }
    }
}
