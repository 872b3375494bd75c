// Stand-in for the rest of the Unity engine API the game calls: Time, Screen, Camera, Input, Physics
// and colliders, Resources, PlayerPrefs, Debug, Application, renderers, audio, animation, particles,
// IMGUI and attributes. Devices (audio, animation, particles) keep state but play nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    #region Attributes
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
    #endregion

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame advances time by a fixed 1/60 s whatever real time has passed, unlike
            // Unity, whose deltaTime measures the actual frame.
            deltaTime = 1 / 60f;
            time += deltaTime;
        }

        internal static void SetDelta(float delta) { deltaTime = delta; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 640 by 1136, unlike Unity, which reports the real display or
        /// window.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        /// <summary>One screen pixel is one world unit and the screen centre is the camera's x, y.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - Screen.width / 2f + c.x, p.y - Screen.height / 2f + c.y, p.z + c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            // The ray always points along +z from the mapped point, ignoring the camera's rotation
            // and projection, unlike Unity.
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
        }
    }

    #region Input
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One pointer (mouse button 0, or one finger) and key presses, fed by the host between
    /// frames; each frame takes at most one press or release, so quick taps span frames as a
    /// finger's would.</summary>
    public static class Input
    {
        static readonly Queue<KeyValuePair<int, Vector2>> pointerEvents = new Queue<KeyValuePair<int, Vector2>>();
        static readonly Queue<KeyCode> keyEvents = new Queue<KeyCode>();
        static bool held, down, up;
        static KeyCode keyDown = KeyCode.None;
        static Vector3 position;

        public static void HostPointerDown(Vector2 p) { pointerEvents.Enqueue(new KeyValuePair<int, Vector2>(1, p)); }

        public static void HostPointerMove(Vector2 p) { pointerEvents.Enqueue(new KeyValuePair<int, Vector2>(0, p)); }

        public static void HostPointerUp() { pointerEvents.Enqueue(new KeyValuePair<int, Vector2>(-1, position)); }

        public static void HostKey(KeyCode key) { keyEvents.Enqueue(key); }

        internal static void BeginFrame()
        {
            bool changed = false;
            while (pointerEvents.Count > 0)
            {
                var e = pointerEvents.Peek();
                if (e.Key != 0 && changed) break;
                pointerEvents.Dequeue();
                if (e.Key != -1) position = e.Value;
                if (e.Key == 1 && !held) { held = down = changed = true; }
                if (e.Key == -1 && held) { held = false; up = changed = true; }
            }
            // Only one queued key is taken per frame, so keys sent together register on successive
            // frames, unlike Unity, where several keys can go down in one frame.
            if (keyEvents.Count > 0) keyDown = keyEvents.Dequeue();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keyDown = KeyCode.None;
        }

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetKeyDown(KeyCode key) { return keyDown == key && key != KeyCode.None; }

        public static int touchCount { get { return held || up ? 1 : 0; } }

        public static Touch[] touches
        {
            get
            {
                if (touchCount == 0) return new Touch[0];
                TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Moved;
                return new[] { new Touch { fingerId = 0, position = position, phase = phase } };
            }
        }
    }
    #endregion

    #region Physics
    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "TouchBoard" };

        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Bounds(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            // Only BoxCollider reports bounds, so any other collider is never hit by a raycast or
            // overlapped by a trigger here, unlike Unity.
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            // The box stays axis-aligned in world space: rotation moves its centre but does not
            // turn its extent, unlike Unity, whose box turns with the object.
            Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            min = c - s;
            max = c + s;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// These flags are only stored and nothing moves or drops the body, unlike Unity, which
        /// simulates a non-kinematic Rigidbody.
        /// </summary>
        public bool useGravity;
    }

    public static class Physics
    {
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>Nearest enabled collider of an active object in the layer mask along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Vector3 min, max;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Bounds(out min, out max)) continue;
                float near = 0, far = float.MaxValue;
                if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    || !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    || !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)) continue;
                if (near <= best)
                {
                    best = near;
                    found = true;
                    hit = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
                }
            }
            return found;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-9f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>Sends OnTriggerEnter to both objects when a collider first overlaps an enabled
        /// trigger and one of the two carries a Rigidbody.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                Vector3 tMin, tMax;
                if (!trigger.Bounds(out tMin, out tMax)) continue;
                foreach (Collider other in colliders)
                {
                    Vector3 oMin, oMax;
                    if (other == trigger || !other.Bounds(out oMin, out oMax)) continue;
                    if (trigger.GetComponentInParent<Rigidbody>() == null && other.GetComponentInParent<Rigidbody>() == null) continue;
                    if (oMin.x > tMax.x || oMax.x < tMin.x || oMin.y > tMax.y || oMax.y < tMin.y || oMin.z > tMax.z || oMax.z < tMin.z) continue;
                    var pair = new KeyValuePair<Collider, Collider>(trigger, other);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    // Only OnTriggerEnter is sent, with no OnTriggerStay, OnTriggerExit or
                    // collision message, unlike Unity.
                    EngineLoop.SendToObject(trigger.gameObject, "OnTriggerEnter", other);
                    EngineLoop.SendToObject(other.gameObject, "OnTriggerEnter", trigger);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
    #endregion

    #region Assets
    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    /// <summary>Text files under Resources/ load as TextAsset; a JSON file whose m_Script names a class
    /// loads as that ScriptableObject (fields by their C# names, enums by name); art is not shipped,
    /// so a sprite or clip loads as a blank placeholder named by its path.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            // A sprite or clip comes back for any path, even one with no asset, unlike Unity,
            // which returns null when nothing is found.
            if (type == typeof(Sprite)) return new Sprite { name = path };
            if (type == typeof(AudioClip)) return new AudioClip { name = path };
            string full = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string text = File.ReadAllText(file);
            if (type == typeof(TextAsset)) return new TextAsset(text) { name = path };
            JObject json;
            try
            {
                json = JObject.Parse(text);
            }
            catch (JsonException)
            {
                return new TextAsset(text) { name = path };
            }
            string script = (string)json["m_Script"];
            Type assetType = script == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null);
            if (assetType == null) return new TextAsset(text) { name = path };
            ScriptableObject asset = ScriptableObject.CreateInstance(assetType);
            asset.name = Path.GetFileName(path);
            JsonConvert.PopulateObject(text, asset, new JsonSerializerSettings { Converters = { new StringEnumConverter() } });
            return asset;
        }
    }

    /// <summary>Kept in a JSON file that outlives the run: the PLAYERPREFS environment variable names
    /// it, else playerprefs.json in the working folder. Written on Save and when the game quits.</summary>
    public static class PlayerPrefs
    {
        static JObject data;
        static string loadedPath;

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json"; } }

        static JObject Data
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    data = File.Exists(loadedPath) ? JObject.Parse(File.ReadAllText(loadedPath)) : new JObject();
                }
                return data;
            }
        }

        public static bool HasKey(string key) { return Data[key] != null; }

        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? (int)Data[key] : defaultValue; }

        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? (float)Data[key] : defaultValue; }

        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? (string)Data[key] : defaultValue; }

        public static void SetInt(string key, int value) { Data[key] = value; }

        public static void SetFloat(string key, float value) { Data[key] = value; }

        public static void SetString(string key, string value) { Data[key] = value; }

        public static void DeleteKey(string key) { Data.Remove(key); }

        public static void DeleteAll() { Data.RemoveAll(); }

        public static void Save() { File.WriteAllText(FilePath, Data.ToString()); }
    }
    #endregion

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            EngineLoop.exceptionCount++;
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// Always English, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static int loadedLevel { get { return EngineLoop.loadedSceneIndex; } }

        public static string loadedLevelName { get { return EngineLoop.loadedScene; } }

        /// <summary>The host stops after the current frame.</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            EngineLoop.quitRequested = true;
        }

        /// <summary>
        /// Only prints the address and opens no browser, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// <summary>The scene is reloaded at the end of the frame, as in Unity.</summary>
        public static void LoadLevel(int index) { EngineLoop.RequestScene(index); }

        public static void LoadLevel(string name) { EngineLoop.RequestScene(name); }
    }

    public class WWW
    {
        /// <summary>URL-encodes as a form does: a space becomes '+', other unsafe bytes %xx.</summary>
        public static string EscapeURL(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (char.IsLetterOrDigit(c) && b < 128 || "-_.".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    #region Renderers and devices
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool mute;
        public bool loop;

        public bool isPlaying { get; private set; }

        public AudioClip lastOneShot { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, since nothing plays or ends the clip, unlike Unity,
        /// where a non-looping clip stops on its own; PlayOneShot only records the clip.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip shot) { lastOneShot = shot; }
    }

    public class Animation : Behaviour
    {
        public string playing { get; private set; }

        public bool isPlaying { get { return playing != null; } }

        /// <summary>
        /// Always returns true and never finishes, unlike Unity, which returns false when there is
        /// nothing to play and stops a non-looping clip at its end.
        /// </summary>
        public bool Play() { playing = ""; return true; }

        public bool Play(string clipName) { playing = clipName; return true; }

        public void Stop() { playing = null; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }
    #endregion

    #region IMGUI
    public class GUILayoutOption
    {
    }

    /// <summary>Immediate-mode controls answer the host: `gui LABEL` clicks the button with that label
    /// (or with that line in its label) and `field N TEXT` makes the N-th text field return TEXT, in the
    /// next OnGUI pass. lastPass lists the controls drawn in the last pass.</summary>
    public static class GUI
    {
        static string pendingClick;
        static readonly Dictionary<int, string> pendingFields = new Dictionary<int, string>();
        static List<string> pass = new List<string>();
        static int fieldIndex;

        public static List<string> lastPass = new List<string>();

        public static void HostClick(string label) { pendingClick = label; }

        public static void HostField(int index, string text) { pendingFields[index] = text; }

        internal static void BeginPass()
        {
            pass = new List<string>();
            fieldIndex = 0;
        }

        internal static void EndPass()
        {
            lastPass = pass;
            pendingClick = null;
            pendingFields.Clear();
        }

        public static bool Button(Rect position, string text)
        {
            pass.Add("[button] " + text.Replace("\n", " | "));
            bool clicked = pendingClick != null && (text.Replace("\n", " ") == pendingClick || text.Split('\n').Contains(pendingClick));
            if (clicked) pendingClick = null;
            return clicked;
        }

        public static string TextField(Rect position, string text)
        {
            int index = fieldIndex++;
            string value;
            if (pendingFields.TryGetValue(index, out value))
            {
                pendingFields.Remove(index);
                text = value;
            }
            pass.Add("[field " + index + "] " + text);
            return text;
        }
    }

    public static class GUILayout
    {
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(new Rect(), text); }
    }
    #endregion
}
