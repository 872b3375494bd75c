// Stand-in for the Unity engine's player loop: scene loading, messages by reflection (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, ...), coroutines, Invoke,
// deferred destruction and Instantiate. The host program drives it (LoadScene, Frame, Run, Quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal object waitingOn;
        internal int waitFrame;
        internal float waitUntil = -1;
        internal int endOfFrame = -1;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public static class EngineLoop
    {
        /// <summary>Raised once a frame after Update and the coroutines; DOTween runs its tweens here.</summary>
        public static event Action onUpdate;

        public static int exceptionCount;
        public static bool quitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static bool loading, inFrame, atEndOfFrame;
        static int quietWake;
        static string pendingScene;
        static float fixedTime;

        public static string loadedScene { get; private set; }

        public static int loadedSceneIndex { get { return sceneNames.IndexOf(loadedScene); } }

        public static IEnumerable<GameObject> sceneRoots
        {
            get { return objects.Where(go => go.transform.parent == null).ToList(); }
        }

        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Remove(name);
            sceneNames.Add(name);
            sceneBuilders[name] = build;
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        internal static void RequestScene(int index) { pendingScene = sceneNames[index]; }

        /// <summary>Destroys the scene's objects (but those kept on load), builds the named scene with
        /// its fields wired before any Awake runs, then wakes every active object.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in sceneRoots.Where(go => !go.keepOnLoad)) DestroyNow(root);
            loadedScene = name;
            loading = true;
            try
            {
                sceneBuilders[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy) Wake(go);
            }
        }

        /// <summary>Takes a built hierarchy out of the scene: a prefab template gets no messages and is
        /// not found, and Instantiate copies it.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject go in Subtree(prefab))
            {
                go.inScene = false;
                objects.Remove(go);
            }
        }

        /// <summary>Runs frames for the given seconds of game time, paced to the real clock; stops
        /// after Application.Quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            Stopwatch clock = Stopwatch.StartNew();
            for (int i = 0; i < frames && !quitRequested; i++)
            {
                Frame();
                int wait = (int)((i + 1) * 1000 / 60.0 - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
        }

        public static void Frame()
        {
            inFrame = true;
            Time.BeginFrame();
            Input.BeginFrame();

            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.started && mb.awoken && Running(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.SetDelta(Time.fixedDeltaTime);
                SendAll("FixedUpdate");
                Physics.Step();
                Time.SetDelta(1 / 60f);
            }

            SendAll("Update");
            ResumeCoroutines(false);
            RunInvokes();
            if (onUpdate != null) onUpdate();
            SendAll("LateUpdate");
            GUI.BeginPass();
            SendAll("OnGUI");
            GUI.EndPass();
            atEndOfFrame = true;
            ResumeCoroutines(true);
            atEndOfFrame = false;
            foreach (var pending in pendingDestroys.Where(p => p.Value <= Time.time).ToList())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
            Input.EndFrame();
            inFrame = false;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Ends the run as Unity does: OnApplicationQuit, then every object is destroyed, and
        /// PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.awoken) Send(mb, "OnApplicationQuit");
            }
            foreach (GameObject root in sceneRoots) DestroyNow(root);
            PlayerPrefs.Save();
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
                }
            }
            return list;
        }

        static bool Running(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started && Running(mb)) Send(mb, message);
            }
        }

        #region Messages
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!methodCache.TryGetValue(type, out methods)) methodCache[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (methods.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            methods[name] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message);
            if (method == null || method.GetParameters().Length != args.Length) return;
            object result = Call(mb, method, args);
            if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && Running(mb)) Send(mb, message, args);
            }
        }

        static object Call(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
        #endregion

        #region Objects
        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToArray()) list.AddRange(Subtree(child.gameObject));
            return list;
        }

        static bool Awake(GameObject go)
        {
            return go.inScene && !loading && quietWake == 0;
        }

        static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !go.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabled && !mb.enableSent && !mb.destroyed && go.activeInHierarchy)
                {
                    mb.enableSent = true;
                    Send(mb, "OnEnable");
                }
            }
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Send(mb, "OnDisable");
                }
                StopCoroutines(mb, null);
            }
        }

        internal static void OnActiveChanging(GameObject go, bool was, bool now)
        {
            if (was == now || !Awake(go)) return;
            foreach (GameObject child in Subtree(go))
            {
                if (!child.activeInHierarchy) continue;
                if (now) Wake(child);
                else Disable(child);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour && Awake(c.gameObject) && c.gameObject.activeInHierarchy) Wake(c.gameObject);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || !Awake(mb.gameObject) || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj != null) pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy && go.inScene) OnActiveChanging(go, true, false);
            foreach (GameObject child in Subtree(go))
            {
                foreach (Component c in child.components.ToArray()) DestroyComponent(c);
                child.destroyed = true;
                objects.Remove(child);
            }
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Send(mb, "OnDisable");
                }
                StopCoroutines(mb, null);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Copies the whole hierarchy of the original; references inside it point into the
        /// copy, references outside it stay.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            quietWake++;
            GameObject copy;
            try
            {
                copy = CopyTree(source.transform, null, map);
            }
            finally
            {
                quietWake--;
            }
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (!loading)
            {
                foreach (GameObject go in Subtree(copy))
                {
                    if (go.activeInHierarchy) Wake(go);
                }
            }
            return map[original];
        }

        static GameObject CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.layer = source.gameObject.layer;
            go.tag = source.gameObject.tag;
            go.SetActiveQuietly(source.gameObject.activeSelf);
            map[source.gameObject] = go;
            map[source] = go.transform;
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            if (source is RectTransform) ((RectTransform)go.transform).sizeDelta = ((RectTransform)source).sizeDelta;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.gameObject.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.owner = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.children) CopyTree(child, go.transform, map);
            return go;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Every field is copied, private unserialized ones included, and an array,
                    // list or other reference that holds no UnityEngine.Object is shared with the
                    // source, unlike Unity, which copies only serialized fields and gives the
                    // clone its own copies.
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
            if (source is Behaviour) ((Behaviour)target).enabled = ((Behaviour)source).enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object mapped;
            if (!ReferenceEquals(obj, null)) return map.TryGetValue(obj, out mapped) ? mapped : obj;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            co.waitUntil = -1;
            co.endOfFrame = -1;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            object current = co.routine.Current;
            co.waitFrame = Time.frameCount + 1;
            if (current is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)current).seconds;
            else if (current is WaitForEndOfFrame) co.endOfFrame = inFrame && !atEndOfFrame ? Time.frameCount : Time.frameCount + 1;
            else if (current is Coroutine || current is CustomYieldInstruction) co.waitingOn = current;
            else if (current is IEnumerator) co.waitingOn = StartCoroutine(co.owner, (IEnumerator)current, null);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (endOfFrame || co.endOfFrame >= 0) return endOfFrame && co.endOfFrame >= 0 && co.endOfFrame <= Time.frameCount;
            if (co.waitingOn is Coroutine) return ((Coroutine)co.waitingOn).done;
            if (co.waitingOn is CustomYieldInstruction) return !((CustomYieldInstruction)co.waitingOn).keepWaiting;
            if (co.waitUntil >= 0) return Time.time >= co.waitUntil - 1e-5f;
            return Time.frameCount >= co.waitFrame;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (Ready(co, endOfFrame)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (name == null || co.name == name)) co.done = true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(owner, new KeyValuePair<string, float>(method, Time.time + delay)));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.Key == owner && i.Value.Key == method);
        }

        static void RunInvokes()
        {
            foreach (var entry in invokes.Where(i => i.Value.Value <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(entry);
                if (entry.Key == null) continue;
                MethodInfo method = FindMethod(entry.Key.GetType(), entry.Value.Key);
                if (method != null) Call(entry.Key, method, new object[0]);
            }
        }
        #endregion
    }
}
