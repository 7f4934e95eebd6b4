// A stand-in for the Unity engine: objects, game objects, components and behaviours.
// A destroyed object compares equal to null; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID()
        {
            return _id;
        }

        public static void Destroy(Object obj)
        {
            PlayerLoop.DestroyAtEndOfFrame(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        private static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            // Gives only the name; Unity's ToString adds the type in parentheses, as in Cube
            // (UnityEngine.GameObject).
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool _active = true;

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            SetTransform(new Transform());
            PlayerLoop.Objects.Add(this);
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // scripts when this changes whether they are active.
            _active = value;
        }

        private void SetTransform(Transform t)
        {
            t.gameObject = this;
            transform = t;
            components.Insert(0, t);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            if (component is Transform t)
            {
                // A UI object's Transform becomes a RectTransform in place.
                t.CopyFrom(transform);
                components.Remove(transform);
                SetTransform(t);
                return component;
            }
            component.gameObject = this;
            components.Add(component);
            if (component is ParticleSystem)
            {
                AddComponent<ParticleSystemRenderer>();
            }
            PlayerLoop.Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null || !activeInHierarchy)
            {
                return own;
            }
            return transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>Finds an active object by name, or by a "Parent/Child" path.</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var root in PlayerLoop.Objects.Where(g => g.activeInHierarchy && g.name == names[0]))
            {
                var found = root.transform;
                for (int i = 1; i < names.Length && found != null; i++)
                {
                    found = found.children.FirstOrDefault(c => c.gameObject.activeSelf && c.gameObject.name == names[i]);
                }
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this calls nothing here; in Unity, turning a behaviour off or on calls its
        /// OnDisable or OnEnable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
