// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): objects, components, activation, destruction, Instantiate
// of a whole hierarchy, coroutines and Invoke; the frame loop that drives them is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity objects in managed memory, where a destroyed flag makes an object compare equal
    /// to null. A GameObject keeps an ordered component list whose first entry is its Transform.
    /// Every lifecycle change (registration, activation, enabling, destruction, cloning,
    /// coroutines, Invoke) is handed to EngineLoop, which queues and performs it. Transforms form
    /// the hierarchy through parent and child lists and compute world values recursively from local
    /// ones.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            // Any two objects that are not alive compare equal here, so two different destroyed
            // objects are ==; Unity compares them by instance ID, so they are equal only when they
            // are the same object.
            if (!Alive(a) || !Alive(b))
            {
                return !Alive(a) && !Alive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        /// <summary>
        /// Reference equality only, so a destroyed object's Equals(null) is false here; in Unity,
        /// Equals uses the same null-aware comparison as ==, where it is true.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public int GetInstanceID() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { EngineLoop.DestroyLater(obj, 0); }

        public static void Destroy(Object obj, float delay) { EngineLoop.DestroyLater(obj, delay); }

        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            // A child passed here gets its whole root hierarchy kept; Unity applies
            // DontDestroyOnLoad only to root objects or their components and logs a warning for
            // others.
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineLoop.Clone(original);
        }

        public static Object Instantiate(Object original)
        {
            return EngineLoop.Clone(original);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) found.Add(go as T);
                foreach (Component c in go.components)
                {
                    if (c is T) found.Add(c as T);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool keepOnLoad;
        bool active = true;
        Transform ownTransform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            ownTransform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            EngineLoop.Register(this);
            foreach (Type type in types)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
            }
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (!value) EngineLoop.OnActiveChanging(this, was, false);
            active = value;
            if (value) EngineLoop.OnActiveChanging(this, was, activeInHierarchy);
        }

        internal void SetActiveQuietly(bool value) { active = value; }

        public bool CompareTag(string value) { return tag == value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || (type.Namespace == "UnityEngine.UI" && !(ownTransform is RectTransform)))
            {
                UseRectTransform();
                if (type == typeof(RectTransform)) return ownTransform;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            EngineLoop.OnComponentAdded(component);
            return component;
        }

        void UseRectTransform()
        {
            if (ownTransform is RectTransform) return;
            var rect = new RectTransform();
            rect.owner = this;
            rect.CopyFrom(ownTransform);
            components[components.IndexOf(ownTransform)] = rect;
            ownTransform = rect;
        }

        internal void SetTransform(Transform t)
        {
            components[components.IndexOf(ownTransform)] = t;
            ownTransform = t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return ownTransform.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return ownTransform.GetComponentsInChildren<T>(includeInactive); }

        public static GameObject Find(string name)
        {
            return EngineLoop.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string value) { return owner.tag == value; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
            {
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            }
            foreach (Transform child in t.children) Collect(child, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null && !(c is Object && (Object)(object)c == null)) return c;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = EngineLoop.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
            return EngineLoop.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, methodName); }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            parentTransform = other.parentTransform;
            children.AddRange(other.children);
            foreach (Transform child in children) child.parentTransform = this;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public void SetAsLastSibling()
        {
            // A root transform is left unmoved by the sibling methods here, and GetSiblingIndex
            // gives it 0; in Unity these reorder and index a root among the scene's root objects.
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform) sizeDelta = ((RectTransform)other).sizeDelta;
        }

        /// <summary>The anchors are taken to sit at the parent's pivot, so this is the local position.</summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect is always centred on the local origin, as if the pivot were (0.5, 0.5), since
        /// no pivot is kept; in Unity x and y are minus pivot times width and height, so pivot
        /// (0,0) gives a rect starting at (0,0).
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
