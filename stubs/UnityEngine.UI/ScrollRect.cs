// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): keeps its content and viewport; the normalized scroll positions
// are computed from the content's and the viewport's rects and setting one moves the content. No inertia is simulated
// (velocity is kept as set). Written for this project.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } }
        public float horizontalNormalizedPosition { get { return Get(0); } set { Set(0, value); } }
        public float verticalNormalizedPosition { get { return Get(1); } set { Set(1, value); } }

        // Content min edge and sizes along an axis, in the view's space (content is a child of the view).
        bool Measure(int axis, out float contentMin, out float viewMin, out float hidden)
        {
            contentMin = viewMin = hidden = 0f;
            var view = View;
            if (content == null || view == null) return false;
            var cr = content.rect;
            var vr = view.rect;
            Vector3 offset = view.InverseTransformPoint(content.TransformPoint(new Vector3(cr.xMin, cr.yMin)));
            contentMin = axis == 0 ? offset.x : offset.y;
            viewMin = axis == 0 ? vr.xMin : vr.yMin;
            hidden = (axis == 0 ? cr.width - vr.width : cr.height - vr.height);
            return true;
        }

        float Get(int axis)
        {
            if (!Measure(axis, out float contentMin, out float viewMin, out float hidden)) return 0f;
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void Set(int axis, float value)
        {
            if (!Measure(axis, out float contentMin, out float viewMin, out float hidden)) return;
            float delta = (viewMin - value * Mathf.Max(hidden, 0f)) - contentMin;
            if (Mathf.Abs(delta) < 1e-4f) return;
            var p = content.localPosition;
            if (axis == 0) p.x += delta; else p.y += delta;
            content.localPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
