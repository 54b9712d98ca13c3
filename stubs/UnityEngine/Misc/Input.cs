// Stand-in for UnityEngine.Input (engine not available here): the touches the host's pointer (EventSystems.PointerInput)
// presses, moves and lifts; there is no keyboard on the device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public enum KeyCode { Alpha0 = 48 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        // The finger's last touch; it keeps its Ended phase after the finger lifts, until the next press.
        internal static readonly List<Touch> s_Touches = new List<Touch>();

        public static bool multiTouchEnabled { get; set; } = true;

        // The touches GetTouch can read.
        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static bool GetKeyDown(KeyCode key) { return false; }

        internal static void SetTouch(TouchPhase phase, Vector2 position)
        {
            s_Touches.Clear();
            s_Touches.Add(new Touch { phase = phase, position = position });
        }
    }
}
