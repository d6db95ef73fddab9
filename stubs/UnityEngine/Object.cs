// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform): only the members the game's scripts call,
// behaving as Unity does for them. It is not Unity; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // Unity's null rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        /// <summary>
        /// Position and rotation are ignored and the clone gets no parent, while Unity places the
        /// clone at them. Only a GameObject can be passed here, where Unity also takes a component,
        /// clones its object and returns the matching component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = GameObject.Clone((GameObject)original, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        /// <summary>Takes effect at the end of the current frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
            {
                World.pendingDestroy.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.objects)
            {
                if (go.activeInHierarchy)
                {
                    T found = go.components.OfType<T>().FirstOrDefault();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; Unity gives a new GameObject a plain
            // Transform.
            _transform = (Transform)AddComponent(typeof(RectTransform));
            World.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable, which Unity sends to the scripts whose active state
        /// changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive && !activeInHierarchy)
            {
                // Unity rebinds an Animator that is disabled: its parameters and pending events go.
                foreach (Animator animator in transform.Descendants(true).SelectMany(t => t.gameObject.components).OfType<Animator>())
                {
                    animator.ResetState();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // No Awake or OnEnable is sent to the new component, unlike Unity.
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject clone = new GameObject(source.name);
            clone._activeSelf = source._activeSelf;
            if (parent != null)
            {
                clone.transform.SetParent(parent);
            }
            clone.transform.CopyFrom(source.transform);
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                clone.AddComponent(component.GetType()).CopyFrom(component);
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                Clone(child.gameObject, clone.transform);
            }
            return clone;
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the scripts being destroyed, unlike Unity.
        /// </summary>
        internal void DestroyNow()
        {
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            transform.SetParent(null);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            World.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        /// <summary>Only objects active below this one, as Unity's default.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Descendants(false).SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>
        /// What Instantiate copies: public fields of value, enum and string type; stand-in
        /// components add their own state.
        /// </summary>
        internal virtual void CopyFrom(Component source)
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Reference fields are left at their defaults here, while Unity also copies
                // serialized references and points those within the copied hierarchy at their
                // copies.
                if (field.FieldType.IsValueType || field.FieldType == typeof(string))
                {
                    field.SetValue(this, field.GetValue(source));
                }
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            World.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } }

        public int childCount { get { return children.Count; } }

        /// <summary>The stand-in keeps no world rotation: it is the local one.</summary>
        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Local position, rotation and scale stay as they are, while Unity's SetParent keeps the
        /// world ones by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        /// <summary>Looks up a path of exact child names ("a/b"), inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetAsFirstSibling()
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
                _parent.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
                _parent.children.Add(this);
            }
        }

        internal IEnumerable<Transform> Descendants(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeSelf)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in children.ToList())
            {
                foreach (Transform t in child.Descendants(includeInactive))
                {
                    yield return t;
                }
            }
        }

        internal override void CopyFrom(Component source)
        {
            Transform t = (Transform)source;
            localPosition = t.localPosition;
            localScale = t.localScale;
            localEulerAngles = t.localEulerAngles;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            sizeDelta = ((RectTransform)source).sizeDelta;
        }
    }
}
