// Stand-in for the game engine (UnityEngine): Input fed by the host (touches, key presses), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // What the host sets between frames is seen by the next frame only (Time.frameCount advances as it starts).
    public static class Input
    {
        static Touch[] current = new Touch[0];
        static int touchFrame = -1, keyFrame = -1;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        static bool Live(int frame) => frame >= 0 && Time.frameCount <= frame + 1;

        public static int touchCount => Live(touchFrame) ? current.Length : 0;

        public static Touch[] touches => Live(touchFrame) ? (Touch[])current.Clone() : new Touch[0];

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => Live(keyFrame) && keys.Contains(key);

        /// <summary>
        /// Touches last one frame, so a held finger must be sent again each frame; in Unity a touch
        /// stays in the list, as Stationary, until it ends.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            current = touches ?? new Touch[0];
            touchFrame = Time.frameCount;
        }

        public static void PressKey(KeyCode key)
        {
            if (!Live(keyFrame)) keys.Clear();
            keys.Add(key);
            keyFrame = Time.frameCount;
        }

        internal static void Reset()
        {
            current = new Touch[0];
            keys.Clear();
            touchFrame = keyFrame = -1;
        }
    }
}
