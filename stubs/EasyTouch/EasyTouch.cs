// Stand-in for HedgehogTeam.EasyTouch (EasyTouch, a touch-gesture library): the gesture events the game subscribes
// to, raised from the host's input through the Raise* methods (the host stands in for the touch screen). Written for
// this project.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaPinch;
        public GameObject pickedObject;

        // Without a renderer, a touch is over a UI rect when what it picked is that rect or lies inside it.
        public bool IsOverRectTransform(RectTransform tr, Camera camera)
        {
            return tr != null && pickedObject != null && pickedObject.transform.IsChildOf(tr);
        }
    }

    public static class EasyTouch
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void LongTapStartHandler(Gesture gesture);
        public delegate void SwipeStartHandler(Gesture gesture);
        public delegate void SwipeHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);
        public delegate void PinchHandler(Gesture gesture);
        public delegate void PinchInHandler(Gesture gesture);
        public delegate void PinchOutHandler(Gesture gesture);
        public delegate void PinchEndHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;
        public static event SimpleTapHandler On_SimpleTap;
        public static event LongTapStartHandler On_LongTapStart;
        public static event SwipeStartHandler On_SwipeStart;
        public static event SwipeHandler On_Swipe;
        public static event SwipeEndHandler On_SwipeEnd;
        public static event PinchHandler On_Pinch;
        public static event PinchInHandler On_PinchIn;
        public static event PinchOutHandler On_PinchOut;
        public static event PinchEndHandler On_PinchEnd;

        static bool uiCompatibility = true;

        static EasyTouch()
        {
            EngineLoop.onReset += () =>
            {
                On_TouchStart = null; On_SimpleTap = null; On_LongTapStart = null;
                On_SwipeStart = null; On_Swipe = null; On_SwipeEnd = null;
                On_Pinch = null; On_PinchIn = null; On_PinchOut = null; On_PinchEnd = null;
                uiCompatibility = true;
            };
        }

        // With UI compatibility on, touches on a UI element are left to the UI and raise no gesture.
        public static void SetUICompatibily(bool value) { uiCompatibility = value; }

        // Not an EasyTouch API: the host's tap on an object (a 3D object or a UI element) at a screen position.
        public static void RaiseTap(GameObject picked, Vector2 position)
        {
            if (LeftToUI(picked)) return;
            var gesture = new Gesture { position = position, pickedObject = picked };
            On_TouchStart?.Invoke(gesture);
            On_SimpleTap?.Invoke(gesture);
        }

        // Not an EasyTouch API: the host's long press on an object at a screen position.
        public static void RaiseLongTap(GameObject picked, Vector2 position)
        {
            if (LeftToUI(picked)) return;
            var gesture = new Gesture { position = position, pickedObject = picked };
            On_TouchStart?.Invoke(gesture);
            On_LongTapStart?.Invoke(gesture);
        }

        // Not an EasyTouch API: the host's swipe (or drag) from one screen position to another: the start now, one
        // On_Swipe step per frame for the given number of frames, then the end on the following frame.
        public static void RaiseSwipe(Vector2 from, Vector2 to, int frames = 5)
        {
            frames = Mathf.Max(1, frames);
            var start = new Gesture { position = from };
            On_TouchStart?.Invoke(start);
            On_SwipeStart?.Invoke(start);
            int step = 0;
            Vector2 last = from;
            System.Action next = null;
            next = () =>
            {
                if (++step > frames)
                {
                    EngineLoop.onFrame -= next;
                    On_SwipeEnd?.Invoke(new Gesture { position = to });
                    return;
                }
                var now = Vector2.Lerp(from, to, step / (float)frames);
                var gesture = new Gesture { position = now, deltaPosition = now - last };
                last = now;
                On_Swipe?.Invoke(gesture);
            };
            EngineLoop.onFrame += next;
        }

        // Not an EasyTouch API: the host's pinch; a positive amount spreads the fingers (pinch out), a negative one
        // closes them (pinch in).
        public static void RaisePinch(float amount)
        {
            var gesture = new Gesture { deltaPinch = Mathf.Abs(amount) };
            On_Pinch?.Invoke(gesture);
            if (amount > 0f) On_PinchOut?.Invoke(gesture);
            else if (amount < 0f) On_PinchIn?.Invoke(gesture);
            On_PinchEnd?.Invoke(gesture);
        }

        static bool LeftToUI(GameObject picked)
        {
            return uiCompatibility && picked != null && picked.transform is RectTransform;
        }
    }
}
