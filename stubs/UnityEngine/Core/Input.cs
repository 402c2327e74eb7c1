// Stand-in for UnityEngine.Input, Touch and Gyroscope: touches, keys and sensors are what the start sets (stub-only setters).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
    }

    public static class Input
    {
        class Finger { public Vector2 position, last; public bool began = true, ending; public TouchPhase phase; }

        static readonly SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
        static Touch[] touches = new Touch[0];
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Vector3 mouse;

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 acceleration => gyro.gravity;
        public static DeviceOrientation deviceOrientation => (DeviceOrientation)System.Enum.Parse(typeof(DeviceOrientation), StandIn.Settings.Get("DEVICE_ORIENTATION", "Portrait"));
        public static bool mousePresent => false;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // The mouse is simulated by the first touch, as on a phone.
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButtonDown(int button) => First(button, TouchPhase.Began);
        public static bool GetMouseButtonUp(int button) => First(button, TouchPhase.Ended);
        public static bool GetMouseButton(int button) => button == 0 && touches.Length > 0 && !First(0, TouchPhase.Ended);
        static bool First(int button, TouchPhase phase) => button == 0 && touches.Length > 0 && touches[0].phase == phase;

        // Stub-only: Began the next frame, then Moved when the position changed, else Stationary. A new finger is among
        // the touches at once, as the pointer-down it raises sees it in Unity.
        public static void SetTouch(int fingerId, Vector2 position)
        {
            if (!fingers.TryGetValue(fingerId, out Finger f))
            {
                fingers[fingerId] = f = new Finger { last = position };
                touches = new List<Touch>(touches) { new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began } }.ToArray();
            }
            f.position = position;
        }

        // Stub-only: Ended for one frame (after its Began frame), then gone.
        public static void EndTouch(int fingerId)
        {
            if (fingers.TryGetValue(fingerId, out Finger f)) f.ending = true;
        }

        // Stub-only: GetKeyDown is true during the next frame.
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            (down, pressed) = (pressed, down);
            pressed.Clear();
            var list = new List<Touch>();
            foreach (var kv in fingers)
            {
                Finger f = kv.Value;
                f.phase = f.began ? TouchPhase.Began : f.ending ? TouchPhase.Ended : f.position.Equals(f.last) ? TouchPhase.Stationary : TouchPhase.Moved;
                f.began = false;
                list.Add(new Touch { fingerId = kv.Key, position = f.position, deltaPosition = f.position - f.last, phase = f.phase });
                f.last = f.position;
            }
            touches = list.ToArray();
            if (touches.Length > 0) mouse = touches[0].position;
        }

        internal static void EndFrame()
        {
            foreach (Touch t in touches) if (t.phase == TouchPhase.Ended) fingers.Remove(t.fingerId);
        }
    }
}
