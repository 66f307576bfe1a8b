// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): there is no device; the host feeds a
// tap or a key press (Tap, PressKey: not Unity APIs), which the game then reads frame by frame as Unity reports it:
// down (touch Began) in the next frame, up (touch Ended) in the frame after, then nothing. Written for this project.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        enum Stage { None, Down, Up }

        static Stage pointer;
        static int pointerFrame;
        static readonly Dictionary<KeyCode, Stage> keys = new Dictionary<KeyCode, Stage>();
        static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();

        static Input()
        {
            EngineLoop.onFrame += Step;
            EngineLoop.onReset += () => { pointer = Stage.None; keys.Clear(); keyFrames.Clear(); };
        }

        /// <summary>Not a Unity API: the player taps the screen at this point (pixels, origin bottom left).</summary>
        public static void Tap(Vector2 position)
        {
            mousePosition = position;
            pointer = Stage.Down;
            pointerFrame = Time.frameCount;
        }

        /// <summary>Not a Unity API: the player presses and releases this key.</summary>
        public static void PressKey(KeyCode key)
        {
            keys[key] = Stage.Down;
            keyFrames[key] = Time.frameCount;
        }

        // After each frame: a press fed before the frame turns into its release, a release into nothing.
        static void Step()
        {
            if (pointerFrame < Time.frameCount) pointer = Next(pointer);
            foreach (var k in keys.Keys.ToList())
                if (keyFrames[k] < Time.frameCount) keys[k] = Next(keys[k]);
        }
        static Stage Next(Stage s) { return s == Stage.Down ? Stage.Up : Stage.None; }

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return pointer == Stage.None ? 0 : 1; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || pointer == Stage.None) throw new System.ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = mousePosition, phase = pointer == Stage.Down ? TouchPhase.Began : TouchPhase.Ended, tapCount = 1 };
        }
        public static Touch[] touches { get { return pointer == Stage.None ? new Touch[0] : new[] { GetTouch(0) }; } }

        public static bool GetMouseButton(int button) { return button == 0 && pointer == Stage.Down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pointer == Stage.Down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && pointer == Stage.Up; }

        static Stage Key(KeyCode key) { return keys.TryGetValue(key, out var s) ? s : Stage.None; }
        public static bool GetKey(KeyCode key) { return Key(key) == Stage.Down; }
        public static bool GetKeyDown(KeyCode key) { return Key(key) == Stage.Down; }
        public static bool GetKeyUp(KeyCode key) { return Key(key) == Stage.Up; }
    }
}
