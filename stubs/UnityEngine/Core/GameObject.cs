// Stand-in for UnityEngine's GameObject (engine not available here): active state, tag, components,
// and the scene's list of objects. Every GameObject carries a RectTransform as its transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool activeField = true;
        private readonly RectTransform rectTransform;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            rectTransform = new RectTransform();
            rectTransform.owner = this;
            components.Add(rectTransform);
            if (!asset) sceneObjects.Add(this);
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeField; }
        }

        public bool activeInHierarchy
        {
            get { return activeField && !destroyed && (rectTransform.parent is null || rectTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Lifecycle.Refresh(this);
        }

        /// <summary>Calls the method of that name, public or not, on each script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                for (Type t = script.GetType(); t != null; t = t.BaseType)
                {
                    var m = t.GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                    if (m == null) continue;
                    m.Invoke(script, new[] { value });
                    break;
                }
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return rectTransform;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)attr;
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            Lifecycle.RefreshComponent(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in rectTransform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = rectTransform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            // Only whole names match here. Unity's Find also accepts a path with '/' separators
            // and walks down the hierarchy with it.
            return sceneObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag string is accepted here, and an unknown tag gives an empty array. Unity
            // throws for a tag that is not defined in its tag manager.
            return sceneObjects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
