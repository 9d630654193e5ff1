// Stand-in for the Unity engine's input and screen: mouse, touches, keys and named joystick buttons,
// all set by the host frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>(), buttonsDown = new HashSet<string>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 is ever set, so buttons 1 and 2 always read false.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// EndFrame clears held names, so this is true only in the frame of PressButton, unlike
        /// Unity, where it stays true while the button is held.
        /// </summary>
        public static bool GetButton(string name) { return buttonsHeld.Contains(name); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }

        // The host's side: what happens in the coming frame.
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            mouseDown[0] = held && !mouseHeld[0];
            mouseUp[0] = !held && mouseHeld[0];
            mouseHeld[0] = held;
        }
        public static void AddTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            touches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
            // As in the player's default, the first finger also drives the mouse.
            if (fingerId == 0) SetMouse(position, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
        }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void PressButton(string name) { buttonsDown.Add(name); buttonsHeld.Add(name); }

        internal static void EndFrame()
        {
            mouseDown[0] = false; mouseUp[0] = false;
            touches.Clear(); keysDown.Clear(); buttonsDown.Clear(); buttonsHeld.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld[0] = false;
            mousePosition = Vector3.zero;
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { LowerLeft, MiddleCenter }
}
