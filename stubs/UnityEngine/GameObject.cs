// Stand-in for UnityEngine.GameObject: components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        bool _activeSelf = true;

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Activator.CreateInstance(transformType, true);
            transform.Attach(this);
            ComponentList.Add(transform);
            EngineHost.Register(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// The setter stores any string, including a tag that is not defined. Unity throws a
        /// UnityException when the tag is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Unity rejects a tag that is not defined by throwing a UnityException. This method never
        /// checks the tag: it compares the strings and returns false.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            EngineHost.ActivationChanged(this, was);
        }

        // Used when building a prefab or a clone: changes the flag without waking or sleeping anything.
        internal void SetActiveQuietly(bool value) { _activeSelf = value; }

        // A RectTransform replaces the plain Transform, keeping its place and children.
        internal void ReplaceTransform(Transform replacement)
        {
            replacement.TakeOver(transform);
            ComponentList[ComponentList.IndexOf(transform)] = replacement;
            transform._destroyed = true;
            transform = replacement;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform t)
            {
                t.Attach(this);
                ReplaceTransform(t);
                return t;
            }
            c.Attach(this);
            ComponentList.Add(c);
            if (activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return ComponentList.Where(c => !c._destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        // The object itself always; children only while active unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.Children)
                if (includeInactive || child.gameObject.activeInHierarchy) Collect(child.gameObject, found, includeInactive);
        }

        /// <summary>
        /// This method also searches inactive objects. In Unity, GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var c in ComponentList.ToArray())
                if (!c._destroyed) received |= EngineHost.InvokeMessage(c, methodName, null);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // A name, or a path "a/b" from a root ("/a/b"); active scene objects only.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            var first = fromRoot ? parts[1] : parts[0];
            var rest = string.Join("/", parts.Skip(fromRoot ? 2 : 1));
            foreach (var go in EngineHost.AllObjects)
            {
                if (go.name != first || !go.activeInHierarchy || (fromRoot && go.transform.parent != null)) continue;
                var hit = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                if (hit != null && hit.gameObject.activeInHierarchy) return hit.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// A tag that is not defined matches no object and gives an empty array. Unity throws a
        /// UnityException for a tag that does not exist.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.AllObjects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }
}
