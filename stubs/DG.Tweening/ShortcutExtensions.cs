// Stand-in for the shortcut methods of DG.Tweening (DOTween, a tweening library): DO* extensions that tween a
// transform's position, scale and rotation (also along a linear or Catmull-Rom path, with an optional look-at), a
// RectTransform's anchored position, a UI graphic's colour and alpha, a CanvasGroup's alpha and a Slider's value; the
// tween's target is the component, so DOKill and DOComplete find it. Written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener On(object target, Tweener t)
        {
            t.target = target;
            return t;
        }

        static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            return On(target, DOTween.To(getter, setter, end, duration));
        }

        static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            return On(target, DOTween.To(getter, setter, end, duration));
        }

        // ---- Transform -------------------------------------------------------------------------------------------

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            DOGetter<Quaternion> get = () => local ? target.localRotation : target.rotation;
            DOSetter<Quaternion> set = q => { if (local) target.localRotation = q; else target.rotation = q; };
            if (mode == RotateMode.LocalAxisAdd)
                // The euler angles added so far, on the target's own axes (incremental loops keep adding).
                return Vector(target, () => { start = get(); return Vector3.zero; }, v => set(start * Quaternion.Euler(v)), endValue, duration);
            var end = Quaternion.Euler(endValue);
            return Float(target, () => { start = get(); return 0f; }, f => set(Quaternion.SlerpUnclamped(start, end, f)), 1f, duration);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            var done = Vector3.zero;
            return Vector(target, () => done = Vector3.zero, v => { target.localPosition += v - done; done = v; }, byValue, duration);
        }
        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            var done = Vector3.zero;
            return Vector(target, () => done = Vector3.zero, v => { target.localScale += v - done; done = v; }, byValue, duration);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, false, path, duration, pathType, resolution);
        }
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, true, path, duration, pathType, resolution);
        }

        // The path starts at the target's position when the tween starts and runs through the waypoints at an even speed.
        static Tweener Path(Transform target, bool local, Vector3[] waypoints, float duration, PathType pathType, int resolution)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            Tweener tween = null;
            DOGetter<float> startup = () =>
            {
                var nodes = new List<Vector3> { local ? target.localPosition : target.position };
                nodes.AddRange(waypoints);
                points.Clear();
                points.Add(nodes[0]);
                int steps = pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
                for (int i = 0; i < nodes.Count - 1; i++)
                    for (int s = 1; s <= steps; s++)
                        points.Add(pathType == PathType.CatmullRom ? CatmullRom(nodes, i, (float)s / steps) : nodes[i + 1]);
                lengths.Clear();
                lengths.Add(0f);
                for (int i = 1; i < points.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
                return 0f;
            };
            DOSetter<float> place = f =>
            {
                Vector3 p = PointAt(points, lengths, Mathf.Clamp01(f) * lengths[lengths.Count - 1]);
                if (local) target.localPosition = p; else target.position = p;
                if (tween.lookAt != null)
                {
                    var dir = tween.lookAt.position - target.position;
                    if (dir.sqrMagnitude > 0f) target.rotation = Quaternion.LookRotation(dir) * Quaternion.Inverse(Quaternion.LookRotation(tween.lookAtForward));
                }
            };
            tween = Float(target, startup, place, 1f, duration);
            return tween;
        }

        static Vector3 CatmullRom(List<Vector3> n, int i, float t)
        {
            Vector3 p0 = n[Math.Max(i - 1, 0)], p1 = n[i], p2 = n[i + 1], p3 = n[Math.Min(i + 2, n.Count - 1)];
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }

        static Vector3 PointAt(List<Vector3> points, List<float> lengths, float distance)
        {
            for (int i = 1; i < points.Count; i++)
                if (distance <= lengths[i])
                {
                    float segment = lengths[i] - lengths[i - 1];
                    return segment <= 0f ? points[i] : Vector3.Lerp(points[i - 1], points[i], (distance - lengths[i - 1]) / segment);
                }
            return points[points.Count - 1];
        }

        // ---- RectTransform, UI -----------------------------------------------------------------------------------

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return On(target, DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration));
        }
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return On(target, DOTween.To(() => target.color, c => target.color = c, endValue, duration));
        }
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.value, v => target.value = v, endValue, duration);
        }

        // ---- any component ---------------------------------------------------------------------------------------

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.ForTarget(target, t => t.Kill(complete));
        }
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return TweenManager.ForTarget(target, t => t.Complete());
        }

        // Used by DoozyUI's button: a scale punch that goes out by `punch` and back to the start scale.
        internal static Tweener Punch(Transform target, Vector3 punch, float duration)
        {
            var start = Vector3.one;
            return Float(target, () => { start = target.localScale; return 0f; }, f => target.localScale = start + punch * Mathf.Sin(f * Mathf.PI), 1f, duration).SetEase(Ease.Linear);
        }
    }
}
