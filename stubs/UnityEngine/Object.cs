// Stand-in for Unity's object model, part of the plain Unity engine stand-in in stubs/: objects,
// game objects, components and transforms, with only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; a destroyed object compares equal to null and tests false.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            Engine.destroyQueue.Add(o);
        }

        /// <summary>
        /// The cast means a Component argument throws here, while Unity also accepts a component
        /// and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).transform.root.gameObject.kept = true;
        }

        /// <summary>
        /// Clones a game object with its children and components into the scene, pointing references
        /// inside the copied tree at the copies, then wakes the clone.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject original works here. Unity also clones from a component and then
            // returns the copied component.
            GameObject clone = Clone((GameObject)original, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object value = f.GetValue(from);
                            if (value is Object o && map.TryGetValue(o, out Object copy))
                                value = copy;
                            f.SetValue(pair.Value, value);
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.SetPositionAndRotation(position, rotation);
            Engine.AwakeTree(clone);
            return clone;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                    map[c] = copy.Attach(c.GetType());
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.all.FindAll(c => c is T && c && c.gameObject.activeInHierarchy).ConvertAll(c => c as T).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept, asset;

        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.buildingAsset;
            transform = (Transform)Attach(typeof(Transform));
        }

        /// <summary>
        /// Wakes what had not woken when the object comes active; ends its coroutines when it goes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
                Engine.AwakeTree(this);
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour)
                Engine.Serialize(c);
            if (!asset)
                Engine.all.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(typeof(T));
            if (!Engine.holdAwake && !asset && activeInHierarchy)
                Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && c)
                    return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                foreach (Component c in components)
                {
                    if (c is T t && c)
                        found.Add(t);
                }
                foreach (Transform child in transform.children)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the named IEnumerator method to its first yield now; the engine resumes it after
        /// Update.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            Engine.StartRoutine(this, methodName, value);
        }

        /// <summary>
        /// Ends every coroutine of that name on this behaviour, a calling one at its next yield.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            Engine.routines.ForEach(r => r.stopped |= r.owner == this && r.name == methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    /// <summary>
    /// A parent/child tree with local position, rotation and scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting it keeps the world pose.
        /// </summary>
        public Transform parent
        {
            get => m_Parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParent(Transform value)
        {
            m_Parent?.children.Remove(this);
            m_Parent = value;
            value?.children.Add(this);
        }

        internal Transform root => m_Parent == null ? this : m_Parent.root;
        Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        /// <summary>
        /// A direct child of that name.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
