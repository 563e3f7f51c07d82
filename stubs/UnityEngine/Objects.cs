// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, RectTransform,
// Behaviour and MonoBehaviour. Lifecycle and scenes live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>Display path of a blank asset (the Resources path it was loaded from).</summary>
        internal string assetPath;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name;

        public static T FindObjectOfType<T>() where T : Object => Engine.FindAll<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Engine.Instantiate(original, parent, worldPositionStays);

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool placeholder;
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            // New objects get a RectTransform, where Unity gives a plain Transform.
            transform = new RectTransform();
            transform.go = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";

        public bool activeInHierarchy =>
            self && !isPrefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            // A placeholder adds and returns a missing concrete component, where Unity returns
            // null.
            if (placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                return (T)(object)AddComponent(typeof(T));
            return default(T);
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.self) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// Compares the name only, so a "/" path finds nothing, whereas Unity follows such paths
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag => go.tag;

        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField] private Vector3 local;
        [SerializeField] private Vector3 scale = Vector3.one;
        [SerializeField] private Quaternion rotation = Quaternion.identity;

        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        /// <summary>
        /// Stored apart from rotation, whereas Unity derives up from the rotation.
        /// </summary>
        public Vector3 up { get; set; } = new Vector3(0, 1, 0);

        public Vector3 position
        {
            // Adds the parents' local offsets only, whereas Unity also applies their rotation and
            // scale.
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent => parentTransform;
        public int childCount => children.Count;

        /// <summary>
        /// On a placeholder, an index past the end adds placeholder children named by their index
        /// until it exists, whereas Unity throws for an index out of range.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (go.placeholder && children.Count <= index) Engine.Placeholder(children.Count.ToString(), this);
            return children[index];
        }

        /// <summary>Finds a child by name or "a/b" path; a missing one becomes an active placeholder.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            // A missing part becomes a placeholder child, whereas Unity returns null.
            foreach (var part in path.Split('/'))
                current = current.children.FirstOrDefault(c => c.name == part) ?? Engine.Placeholder(part, current).transform;
            return current;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            bool was = go.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only position is kept, whereas Unity also keeps world rotation and scale.
            if (worldPositionStays) position = world;
            if (was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
        }

        /// <summary>
        /// Moves along world axes, whereas Unity's default moves along the object's rotated local
        /// axes.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 size;

        public Vector2 sizeDelta { get => size; set => size = value; }

        public Vector2 anchoredPosition
        {
            // Equals localPosition, ignoring the anchors and pivot that Unity measures from.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool isEnabled = true;

        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal Action update, lateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
    }
}
