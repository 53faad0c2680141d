// Stand-in for UnityEngine.Input: this machine has no keyboard, mouse or touch screen; the host simulates presses (Input.Simulate*).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private const int Never = int.MaxValue;

        /// <summary>Per key, the frame it went down and the frame it came up (Never when it has not).</summary>
        private static readonly Dictionary<KeyCode, KeyValuePair<int, int>> _keys = new Dictionary<KeyCode, KeyValuePair<int, int>>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return _keys.TryGetValue(key, out KeyValuePair<int, int> k) && k.Key <= Time.frameCount && Time.frameCount < k.Value;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.TryGetValue(key, out KeyValuePair<int, int> k) && k.Key == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keys.TryGetValue(key, out KeyValuePair<int, int> k) && k.Value == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        /// <summary>Presses a key (KeyCode.Mouse0.. for mouse buttons): GetKeyDown holds in the next frame, GetKey from then until it is released.</summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            _keys[key] = new KeyValuePair<int, int>(Time.frameCount + 1, Never);
        }

        /// <summary>Releases a key (pressed or not): GetKeyUp holds in the next frame, GetKey no longer.</summary>
        public static void SimulateKeyUp(KeyCode key)
        {
            int down = _keys.TryGetValue(key, out KeyValuePair<int, int> k) && k.Value == Never ? k.Key : Never;
            _keys[key] = new KeyValuePair<int, int>(down, Time.frameCount + 1);
        }

        /// <summary>The fingers on the screen from now on (none to lift them all).</summary>
        public static void SimulateTouches(params Touch[] touches)
        {
            _touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        internal static void Reset()
        {
            _keys.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
