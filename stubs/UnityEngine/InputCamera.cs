// Stand-in for Unity's input, screen and camera (not the real engine): input holds what the host
// last set; cameras project orthographically; overlay UI maps screen pixels to canvas units.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static bool mouseHeld;

        /// <summary>The host sets these; scripts read them.</summary>
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { touchList = touches; }
        public static void SetMouseButton(bool held) { mouseHeld = held; }
        internal static void Clear() { axes.Clear(); touchList = new Touch[0]; mouseHeld = false; acceleration = Vector3.zero; mousePosition = Vector3.zero; }

        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// Returns the same stored value as GetAxis, so nothing is smoothed here. In Unity, GetAxis
        /// smooths keyboard and joystick input over time, and only GetAxisRaw gives the unsmoothed
        /// value.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// Only button 0 can report held in this stub. Unity also reports the right and middle
        /// buttons (1 and 2).
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    /// <summary>Orthographic projection along the camera's forward axis, inside its viewport rect.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get { return Engine.LiveObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
        }

        Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float aspect { get { Rect p = PixelRect; return p.width / p.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect p = PixelRect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(p.x + (local.x / halfW * 0.5f + 0.5f) * p.width, p.y + (local.y / halfH * 0.5f + 0.5f) * p.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = PixelRect;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 local = new Vector3(((position.x - p.x) / p.width - 0.5f) * 2 * halfW, ((position.y - p.y) / p.height - 0.5f) * 2 * halfH, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (overlay UI), screen pixels are canvas units.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            localPoint = rect.InverseTransformPoint(world);
            // Always returns true in this stub. Unity returns false when the screen point's ray
            // does not meet the rectangle's plane.
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    /// <summary>Nothing in it is called; the scripts only import the namespace.</summary>
    public class UnityEvent
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Nothing in it is called; the scripts only import the namespace.</summary>
    public static class SceneManager
    {
    }
}
