// Stand-in for Unity: objects, components, behaviours and the transform hierarchy. Only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            // The root of the object's tree is marked kept, even when the target is a child, while
            // Unity keeps only root objects and logs a warning for a child.
            go.transform.root.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isAsset;
        internal bool kept;
        readonly Transform trans;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.assetMode > 0;
            trans = new Transform();
            trans.Attach(this);
            if (!isAsset) Engine.roots.Add(this);
        }

        public Transform transform { get { return trans; } }
        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get { return selfActive && !isAsset && !destroyed && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Engine.Added(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() where T : Component
        {
            return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var list = new List<T>();
            Collect(trans, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
        {
            if (!includeInactive && !t.gameObject.selfActive) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t) Collect(child, includeInactive, list);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call((MonoBehaviour)c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in Engine.roots.ToArray())
            {
                var found = Find(root.transform, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Find(Transform t, string name)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            if (t.gameObject.name == name) return t.gameObject;
            foreach (Transform child in t)
            {
                var found = Find(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        GameObject owner;

        internal virtual void Attach(GameObject go)
        {
            owner = go;
            go.components.Add(this);
        }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public Collider collider { get { return owner.collider; } }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) base.name = value; else owner.name = value; }
        }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        /// <summary>
        /// If the name matches no method, the due call is later skipped without any message, while
        /// Unity logs an error for such an Invoke.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Time.time + time }); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    /// <summary>Local position, rotation (about z) and scale, and the world values through the parents.</summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPos = position, worldScale = lossyScale;
                float worldAngle = WorldAngle();
                bool was = gameObject.activeInHierarchy;
                SetParent(value);
                position = worldPos;
                float parentAngle = value == null ? 0 : value.WorldAngle();
                // Only the z angle is carried over, so any x and y local rotation is dropped,
                // while Unity's parent setter keeps the full world rotation.
                localRot = Quaternion.Euler(0, 0, worldAngle - parentAngle);
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                Engine.ActiveChanged(gameObject, was);
            }
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        /// <summary>
        /// Unity's public SetParent keeps world values by default, but this one only relinks the
        /// parent, the child list and the root list. The local position, rotation and scale stay as
        /// they were, so the world values can change.
        /// </summary>
        internal void SetParent(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            else if (!gameObject.isAsset && !gameObject.destroyed) Engine.roots.Add(gameObject);
        }

        float WorldAngle() { return localRot.euler.z + (parentTransform == null ? 0 : parentTransform.WorldAngle()); }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(localScl.x * p.x, localScl.y * p.y, localScl.z * p.z);
            }
        }

        /// <summary>Maps a local point of this transform to world space.</summary>
        Vector3 ToWorld(Vector3 p)
        {
            // Only the z angle turns the point and z is not scaled, while Unity also applies the x
            // and y rotation and the z scale when it maps a local point to world space.
            float a = localRot.euler.z * Mathf.Deg2Rad;
            float x = p.x * localScl.x, y = p.y * localScl.y;
            var local = new Vector3(x * Mathf.Cos(a) - y * Mathf.Sin(a) + localPos.x, x * Mathf.Sin(a) + y * Mathf.Cos(a) + localPos.y, p.z + localPos.z);
            return parentTransform == null ? local : parentTransform.ToWorld(local);
        }

        Vector3 FromWorld(Vector3 w)
        {
            if (parentTransform != null) w = parentTransform.FromWorld(w);
            float a = -localRot.euler.z * Mathf.Deg2Rad;
            float x = w.x - localPos.x, y = w.y - localPos.y;
            return new Vector3(Div(x * Mathf.Cos(a) - y * Mathf.Sin(a), localScl.x), Div(x * Mathf.Sin(a) + y * Mathf.Cos(a), localScl.y), w.z - localPos.z);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.ToWorld(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.FromWorld(value); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
