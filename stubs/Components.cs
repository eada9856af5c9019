// Stand-in for the Unity engine: the built-in components, assets and services that the game's scripts use.
// There is no renderer and no sound device: drawing and playing do nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Prints the game time and the message on standard output.</summary>
        public static void Log(object message) => Engine.Print(message?.ToString());

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode { RightControl }

    /// <summary>Reads what the host set for this frame (Engine.SetAxis, Engine.Press).</summary>
    public static class Input
    {
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonDown(string buttonName) => Engine.buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    /// <summary>One fixed step of 0.02 s a frame.</summary>
    public static class Time
    {
        public static float time, fixedTime;
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Engine.SceneObjects()
            .Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>())
            .FirstOrDefault(camera => camera != null && camera.enabled);
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// <summary>The end-of-clip events of the controller's clips: the host's stand-in for the animation data.</summary>
        [SerializeField] private List<(int parameter, float length, string function)> clipEvents = new List<(int, float, string)>();

        public static int StringToHash(string name)
        {
            int hash = unchecked((int)2166136261);
            foreach (char c in name) hash = unchecked((hash ^ c) * 16777619);
            return hash;
        }

        /// <summary>
        /// When the bool turns true, its clip plays and, at the clip's end, the function is called on the
        /// scripts of the animator's object.
        /// </summary>
        public void AddClipEvent(int parameter, float length, string function) => clipEvents.Add((parameter, length, function));

        public void SetBool(int id, bool value)
        {
            bool was = GetBool(id);
            parameters[id] = value;
            if (value && !was)
            {
                foreach ((int parameter, float length, string function) in clipEvents.Where(e => e.parameter == id))
                {
                    Engine.Schedule(this, length, () => Engine.SendMessage(gameObject, function));
                }
            }
        }

        public bool GetBool(int id) => parameters.TryGetValue(id, out object value) && (bool)value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public bool GetTrigger(string name) => GetBool(StringToHash(name));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A blank picture: there is no art.</summary>
    public class Sprite : Object { }

    /// <summary>A silent clip: there is no sound.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;

        public MainModule main => new MainModule { duration = duration };

        public void Play() { }

        public struct MainModule
        {
            public float duration { get; internal set; }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace Anima2D
{
    /// <summary>Stand-in for the animation plug-in's mesh sprite: only its colour.</summary>
    public class SpriteMeshInstance : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
