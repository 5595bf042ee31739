// Stand-in for the rest of the engine the scripts touch (UnityEngine): logging, attributes,
// animator, audio, camera, lights, particles, renderers, cursor, screen and quality settings.
// Plain: each keeps the values it is given so the host can show them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every logged line, for whoever hosts the loop.</summary>
        public static event Action<string> logged;

        static void Write(string line)
        {
            Console.WriteLine(line);
            logged?.Invoke(line);
        }

        public static void Log(object message) => Write(message?.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        /// <summary>
        /// Draws nothing here, whereas Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view while gizmos are
        /// being rendered.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class AnimationClip : Object { }

    public class AudioClip : Object { }

    /// <summary>Records which clip it last played, at which pitch, and how often.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public AudioClip lastPlayedClip;
        public float lastPlayedPitch;
        public int playCount;

        public void Play()
        {
            lastPlayedClip = clip;
            lastPlayedPitch = pitch;
            playCount++;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.gameObjects)
                    if (!go.destroyed && go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height / 2f / Mathf.Max(1e-4f, (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2));
            float depth = Mathf.Max(1e-4f, local.z);
            return new Vector3(Screen.width / 2f + local.x / depth * focal, Screen.height / 2f + local.y / depth * focal, local.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
        /// <summary>
        /// Both arguments are ignored: no child systems are touched and stopping just clears the
        /// flag, whereas Unity also stops the children when withChildren is true.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size, unlike Unity, where width and height report the current window or display
        /// resolution.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class QualitySettings
    {
        internal static int level;

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }
}
