// Stand-in for Unity: the frame loop that the host drives, the lifecycle messages, coroutines, Invoke,
// Destroy, Instantiate, scene loading and plain trigger physics. Only what the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One frame: a fixed step of 1/60 s.</summary>
        public const float step = 1f / 60;
        /// <summary>Scene builders by name, filled by the host.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>What Resources.Load finds before the files (prefabs, textures), filled by the host.</summary>
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        /// <summary>The exceptions the scripts have thrown; they are printed and the game goes on, as in Unity.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quit;
        public static int frameCount;
        public static string loadedScene;

        internal static int assetMode;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> waiting = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;
        static string sceneToLoad;
        static AsyncOperation loading;

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        /// <summary>Builds a prefab: objects made here are assets that no frame touches until instantiated.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            assetMode++;
            try { return build(); }
            finally { assetMode--; }
        }

        public static GameObject[] Roots() { return roots.ToArray(); }

        /// <summary>Unloads the scene and builds the named one at once.</summary>
        public static void Load(string scene)
        {
            Action build;
            if (!scenes.TryGetValue(scene, out build))
            {
                Debug.LogError("Level '" + scene + "' couldn't be loaded");
                return;
            }
            foreach (var go in roots.ToArray())
                if (!go.kept) DestroyNow(go);
            loadedScene = scene;
            Building(build);
        }

        /// <summary>Runs one frame: starts, triggers, updates, coroutines, invokes, then destroys and a pending load.</summary>
        public static void Step()
        {
            frameCount++;
            // Time.deltaTime is always the fixed 1/60 s times Time.timeScale, so every run sees
            // the same clock, while Unity's deltaTime follows the real length of each frame.
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            StartPending();
            Triggers();
            // Each frame sends only Update; FixedUpdate and LateUpdate, which Unity also calls
            // every frame, are never called here.
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Call(mb, "Update", null);
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.time || !invokes.Remove(inv)) continue;
                if (!inv.owner.destroyed) Call(inv.owner, inv.method, null);
            }
            EndOfFrame();
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.FindAll(mb => !mb.started && mb.awoken && Live(mb));
                if (pending.Count == 0) return;
                foreach (var mb in pending)
                {
                    if (mb.started || !Live(mb)) continue;
                    mb.started = true;
                    object result;
                    if (Call(mb, "Start", null, out result) && result is IEnumerator)
                        StartCoroutine(mb, (IEnumerator)result);
                }
            }
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject) DestroyNow((GameObject)obj);
                else DestroyComponent((Component)obj);
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                var op = loading;
                sceneToLoad = null;
                loading = null;
                Load(scene);
                if (op != null) op.isDone = true;
            }
        }

        internal static void LoadLevel(string scene, AsyncOperation op)
        {
            sceneToLoad = scene;
            loading = op;
        }

        /// <summary>OnApplicationQuit on every live behaviour, then every object is destroyed.</summary>
        internal static void Quit()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationQuit", null);
            foreach (var go in roots.ToArray()) DestroyNow(go);
            quit = true;
        }

        // ---- lifecycle ----

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (building > 0) waiting.Add(mb);
            else if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (!mb.destroyed && !mb.onEnableCalled && mb.enabled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        static void Building(Action make)
        {
            building++;
            try { make(); }
            finally { building--; }
            if (building > 0) return;
            var woken = waiting.ToArray();
            waiting.Clear();
            foreach (var mb in woken)
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static List<MonoBehaviour> InTree(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in go.components) if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            foreach (Transform child in go.transform) list.AddRange(InTree(child.gameObject));
            return list;
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was || building > 0 || go.isAsset) return;
            foreach (var mb in InTree(go))
            {
                if (mb.destroyed) continue;
                if (now)
                {
                    if (mb.gameObject.activeInHierarchy) Wake(mb);
                }
                else
                {
                    coroutines.ForEach(co => { if (co.owner == mb) co.done = true; });
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable", null);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.destroyed || building > 0 || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
            else if (!mb.enabled && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null);
            }
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            lock (methods)
            {
                if (methods.TryGetValue(key, out found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                methods[key] = found;
                return found;
            }
        }

        internal static bool Has(MonoBehaviour mb, string method) { return Find(mb.GetType(), method) != null; }

        internal static bool Call(MonoBehaviour mb, string method, object arg)
        {
            object result;
            return Call(mb, method, arg, out result);
        }

        /// <summary>Calls a message by name, of any access; an exception is printed and the game goes on.</summary>
        static bool Call(MonoBehaviour mb, string method, object arg, out object result)
        {
            result = null;
            var m = Find(mb.GetType(), method);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Calls the method on every live behaviour that has it (as the Java side's UnitySendMessage reaches them).</summary>
        internal static void CallAll(string method, object arg)
        {
            // Every awake, live behaviour on an active object that has the method gets the call,
            // whichever object it sits on, while Unity's UnitySendMessage names one GameObject and
            // reaches only that one.
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, method, arg);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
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
                co.done = true;
                Debug.LogException(e);
                return;
            }
            co.wait = co.routine.Current;
            co.frame = frameCount;
            var w = co.wait as WaitForSeconds;
            if (w != null) co.until = Time.time + w.seconds;
        }

        static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForSeconds) return Time.time >= co.until;
            if (co.wait is AsyncOperation) return ((AsyncOperation)co.wait).isDone;
            if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
            return frameCount > co.frame;
        }

        // ---- destroy and instantiate ----

        internal static void Destroy(Object obj)
        {
            if (obj == null || toDestroy.Contains(obj)) return;
            toDestroy.Add(obj);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var mb in InTree(go))
            {
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable", null);
                }
                if (mb.awoken) Call(mb, "OnDestroy", null);
            }
            go.transform.SetParent(null);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            roots.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                var mb = c as MonoBehaviour;
                if (mb != null) Forget(mb);
            }
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
        }

        static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            coroutines.ForEach(co => { if (ReferenceEquals(co.owner, mb)) co.done = true; });
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.onEnableCalled) Call(mb, "OnDisable", null);
                if (mb.awoken) Call(mb, "OnDestroy", null);
                Forget(mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>Copies an object tree with its components' serialized fields; references into the tree point at the copies.</summary>
        internal static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Building(() =>
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.selfActive = source.selfActive;
            if (parent != null) go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                n.Attach(go);
                Added(n);
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string) return value;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value.GetType().IsClass && value.GetType().IsSerializable)
            {
                var copy = clone.Invoke(value, null);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        // ---- trigger physics ----

        /// <summary>Enabled colliders on active objects that begin to overlap send OnTriggerEnter to both objects.</summary>
        static void Triggers()
        {
            // Only OnTriggerEnter is ever sent, never OnTriggerStay or OnTriggerExit, which Unity
            // also sends. A pair of overlapping enabled colliders counts here without a Rigidbody
            // on either side, while Unity sends no trigger message unless one side has a
            // Rigidbody.
            var colliders = new List<Collider>();
            foreach (var go in AllLive())
                foreach (var c in go.components)
                    if (c is Collider && ((Collider)c).enabled && !c.destroyed) colliders.Add((Collider)c);
            var receivers = new Dictionary<GameObject, bool>();
            Func<GameObject, bool> receives = go =>
            {
                bool r;
                if (!receivers.TryGetValue(go, out r))
                    receivers[go] = r = go.components.Exists(c => c is MonoBehaviour && Has((MonoBehaviour)c, "OnTriggerEnter"));
                return r;
            };
            var now = new HashSet<long>();
            var enters = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(receives(a.gameObject) || receives(b.gameObject)) || !a.Overlaps(b)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var pair in enters)
            {
                pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value, SendMessageOptions.DontRequireReceiver);
                pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key, SendMessageOptions.DontRequireReceiver);
            }
        }

        static long PairKey(Collider a, Collider b)
        {
            long x = a.id, y = b.id;
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static IEnumerable<GameObject> AllLive()
        {
            var stack = new Stack<Transform>();
            foreach (var go in roots) if (go.selfActive) stack.Push(go.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                foreach (var child in t.children) if (child.gameObject.selfActive) stack.Push(child);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
