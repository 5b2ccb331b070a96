// Stand-in for Unity's built-in components and services that the scripts use: Time, Input,
// Application, Screen, PlayerPrefs (a file under persistentDataPath), Debug, Camera (orthographic
// projection), Animator (clips given by the scene), data holders with no output (Material, Mesh,
// MeshFilter, LineRenderer, TrailRenderer, ParticleSystem, Sprite, AudioClip, AudioSource) and
// GUI.Label, which records the frame's labels. No rendering, no sound. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float unscaledDeltaTime { get; internal set; } = Engine.FrameTime;
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub; Unity's Time.fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Only the left button (0) ever reports a press in this stub; Unity reports the other
        /// buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Application
    {
        static string _path;
        public static int targetFrameRate;

        /// <summary>Unity's Linux place unless the host sets another; created when read.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = _path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/LorraRel/HitGun");
                Directory.CreateDirectory(path);
                return path;
            }
            set { _path = value; }
        }
    }

    /// <summary>Kept in the file "prefs" under persistentDataPath, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> Load()
        {
            string file = Path.Combine(Application.persistentDataPath, "prefs");
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Each set rewrites the whole file at once and each get reads it again; Unity keeps
        /// preferences in memory and writes them on PlayerPrefs.Save or on quit.
        /// </summary>
        static void Set(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "prefs"), prefs.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
        }

        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Load().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// The camera's enabled flag is not checked in this stub, unlike Unity, whose Camera.main
        /// takes only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)Engine.components.Find(c => c is Camera && !c.destroyed && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy);

        /// <summary>
        /// Always an orthographic projection here, even with orthographic set to false; Unity uses
        /// a perspective projection then.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (local.y / orthographicSize + 1f) / 2f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    /// <summary>One clip of the scene's animator: started by a bool taking a value or by a trigger.</summary>
    [Serializable]
    public class AnimationClipInfo
    {
        public string parameter, state, animationEvent;
        public bool value, trigger;
        public float length;
    }

    public struct AnimatorStateInfo
    {
        readonly string _state;
        internal AnimatorStateInfo(string state) { _state = state; }
        public bool IsName(string name) => _state == name;
    }

    public class Animator : Behaviour
    {
        public List<AnimationClipInfo> clips = new List<AnimationClipInfo>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        AnimationClipInfo _playing;
        float _elapsed;

        public void AddClip(string parameter, bool value, string state, float length, string animationEvent = null, bool trigger = false) =>
            clips.Add(new AnimationClipInfo { parameter = parameter, value = value, state = state, length = length, animationEvent = animationEvent, trigger = trigger });

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            _bools[name] = value;
            if (old != value) Play(clips.Find(c => !c.trigger && c.parameter == name && c.value == value));
        }

        public void SetTrigger(string name) => Play(clips.Find(c => c.trigger && c.parameter == name));

        void Play(AnimationClipInfo clip)
        {
            if (clip == null) return;
            _playing = clip;
            _elapsed = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_playing?.state);

        internal void Tick(float deltaTime)
        {
            if (_playing == null || !enabled || destroyed || !gameObject.activeInHierarchy) return;
            _elapsed += deltaTime;
            if (_elapsed < _playing.length - 1e-5f) return;
            var ended = _playing;
            // After a clip ends no state is current, so IsName is false for every name; a Unity
            // animator is always in some state.
            _playing = null;
            if (ended.animationEvent != null) gameObject.SendMessage(ended.animationEvent);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => _colors[name] = value;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        /// <summary>Each vertex gets the normalized sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], n = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a);
                for (int k = 0; k < 3; k++) normals[triangles[i + k]] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh _mesh;
        /// <summary>As in Unity, reading it with no mesh set makes a new one.</summary>
        public Mesh mesh { get => _mesh ? _mesh : (_mesh = new Mesh()); set => _mesh = value; }
    }

    public class LineRenderer : Component
    {
        public Material material;
        public float startWidth, endWidth;
        public Color startColor, endColor;
        [SerializeField] Vector3[] _positions = new Vector3[0];

        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
    }

    public class TrailRenderer : Component
    {
        public float startWidth, endWidth;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float _duration = 1f;
        float _playedAt = float.NegativeInfinity;

        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public float duration { get => _system._duration; set => _system._duration = value; }
        }

        public MainModule main => new MainModule(this);
        /// <summary>
        /// Playing only from Play until duration has passed; a Unity system can start by itself on
        /// awake and stays playing while particles live, or until a looping one is stopped.
        /// </summary>
        public bool isPlaying => Time.time < _playedAt + _duration;
        public void Play() => _playedAt = Time.time;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played, in order; nothing is heard.</summary>
        public static readonly List<AudioClip> played = new List<AudioClip>();
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) => played.Add(clip);
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The labels drawn in this frame's OnGUI.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
