// Stand-in for the Unity engine's player loop: scene loading, the lifecycle messages in Unity's
// order, Invoke and coroutines, deferred destruction, and a domain reload for fresh launches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        /// <summary>A frame lasts this long in real time; game time is it times Time.timeScale.</summary>
        public const float FrameSeconds = 1f / 60f;

        /// <summary>Where PlayerPrefs and Application.persistentDataPath live.</summary>
        public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ballgame");

        /// <summary>Exceptions thrown by the game's callbacks since the start.</summary>
        public static int ExceptionCount;

        static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Component> components = new List<Component>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<(string name, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
        static List<Object> pendingDestroy = new List<Object>();
        static List<Invocation> invocations = new List<Invocation>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> loading;
        static long counter;

        class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float wake; public bool endOfFrame; public AsyncOperation op; public int frame; }

        /// <summary>Sets every static field of an assembly back as at program start. The runtime will
        /// not run a type initializer twice, so the values the initializers gave are taken on the
        /// first call (before the program ran) and given back on each later one: arrays as fresh
        /// copies, collections as new empty ones, delegates and events unset.</summary>
        public static void ReloadDomain(Assembly assembly)
        {
            if (!Initial.values.TryGetValue(assembly, out var fields))
            {
                fields = new List<(FieldInfo, object)>();
                foreach (Type t in assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.StartsWith("<") && t != typeof(Initial)))
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    // Readonly statics are passed over and keep their current values. A Unity
                    // domain reload runs every type initializer again.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            fields.Add((f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null)));
                }
                Initial.values[assembly] = fields;
            }
            foreach (var (f, v) in fields)
            {
                object fresh = v;
                // A collection comes back new and empty even if its initializer filled it. Any
                // other object comes back as the same instance, with whatever changes were made to
                // it. A Unity domain reload builds all of these again from their initializers.
                if (v is Array a) fresh = a.Clone();
                else if (v is System.Collections.ICollection || v is System.Random) fresh = Activator.CreateInstance(v.GetType());
                f.SetValue(null, fresh);
            }
        }

        static class Initial
        {
            internal static Dictionary<Assembly, List<(FieldInfo, object)>> values = new Dictionary<Assembly, List<(FieldInfo, object)>>();
        }

        /// <summary>A fresh engine: no objects, no scenes, time zero.</summary>
        public static void Reset() => ReloadDomain(typeof(Engine).Assembly);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Builds a scene at once: inspector values are set before any Awake, as when Unity loads one.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            loading = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                var built = loading;
                loading = null;
                foreach (MonoBehaviour m in built) Awake(m);
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            pendingLoads.Add((name, op));
            return op;
        }

        /// <summary>Takes an object built in a scene out of it, as a prefab: no messages, not found.</summary>
        public static GameObject KeepAsPrefab(GameObject g)
        {
            foreach (GameObject o in g.SelfAndDescendants(true))
            {
                o.inScene = false;
                objects.Remove(o);
                foreach (Component c in o.components) Unregister(c);
            }
            return g;
        }

        internal static void Register(GameObject g)
        {
            g.order = counter++;
            objects.Add(g);
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.pendingDestroy).ToList();

        internal static IEnumerable<Object> Find(Type type) =>
            components.Where(c => type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy).ToList();

        internal static Component AddComponent(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = g;
            c.order = counter++;
            g.components.Add(c);
            if (g.inScene) Track(c);
            return c;
        }

        static void Track(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                behaviours.Add(m);
                if (loading != null) loading.Add(m);
                else Awake(m);
            }
        }

        static void Unregister(Component c)
        {
            components.Remove(c);
            if (c is MonoBehaviour m) behaviours.Remove(m);
        }

        static void Awake(MonoBehaviour m)
        {
            if (m.awoken || m.destroyed || !m.gameObject.inScene || !m.gameObject.activeInHierarchy) return;
            m.awoken = true;
            Send(m, "Awake");
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (GameObject o in g.SelfAndDescendants(true).ToList())
                foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
                {
                    // No OnEnable message is ever sent, either on activation or after Awake. Unity
                    // sends OnEnable after Awake and whenever an enabled behaviour becomes active.
                    if (nowActive && o.activeInHierarchy) Awake(m);
                    else if (!nowActive && m.enabled && m.awoken) Send(m, "OnDisable");
                }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Sends a message; an exception is logged to stderr and counted, and the frame goes on.</summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            MethodInfo mi = Method(target.GetType(), message);
            if (mi == null) return;
            try { mi.Invoke(target, mi.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            ExceptionCount++;
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            invocations.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            r.frame = Time.frameCount;
            r.endOfFrame = false;
            r.op = null;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            object y = r.body.Current;
            // Only WaitForSeconds, WaitForEndOfFrame and AsyncOperation are told apart. Any other
            // yielded value, such as a Coroutine or a WaitUntil, resumes the next frame. Unity
            // would wait for that coroutine to end or that condition to hold.
            r.wake = y is WaitForSeconds w ? Time.time + w.seconds : 0;
            r.endOfFrame = y is WaitForEndOfFrame;
            r.op = y as AsyncOperation;
        }

        static bool Alive(MonoBehaviour m) => !m.destroyed && m.gameObject.activeInHierarchy;

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            GameObject copy = Copy(source, null, map, made);
            foreach (Component c in made) Remap(c, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (Component c in made) Track(c);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
        {
            var g = new GameObject(true) { name = source.name + "(Clone)", tag = source.tag, layer = source.layer };
            if (parent != null) g.name = source.name;
            if (!source.activeSelf) g.SetActive(false);
            map[source] = g;
            Register(g);
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                var k = (Component)c.CloneShallow();
                k.gameObject = g;
                k.order = counter++;
                if (k is MonoBehaviour m) { m.awoken = m.started = false; }
                if (k is Transform t) { t._parent = null; t.children = new List<Transform>(); g.transform = t; }
                g.components.Add(k);
                map[c] = k;
                made.Add(k);
            }
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, g.transform, map, made);
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
                    else if (v is Object[] array && array.Any(e => e is not null && map.ContainsKey(e)))
                    {
                        var a = (Object[])array.Clone();
                        for (int i = 0; i < a.Length; i++) if (a[i] is not null && map.TryGetValue(a[i], out Object n)) a[i] = n;
                        f.SetValue(c, a);
                    }
                }
        }

        internal static void Destroy(Object obj, bool now = false)
        {
            if (obj is null || obj.destroyed) return;
            if (!now) { obj.pendingDestroy = true; pendingDestroy.Add(obj); return; }
            if (obj is GameObject g)
            {
                foreach (GameObject o in g.SelfAndDescendants(true).Reverse().ToList())
                {
                    foreach (Component c in o.components.ToList()) DestroyComponent(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
                g.transform._parent?.children.Remove(g.transform);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m && m.awoken)
            {
                if (m.isActiveAndEnabled) Send(m, "OnDisable");
                Send(m, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            Unregister(c);
            invocations.RemoveAll(i => i.owner == c);
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Frame()
        {
            // Each frame moves time by the same fixed step. In Unity, deltaTime follows the
            // measured frame time.
            Time.Advance(FrameSeconds);

            // A load asked for with LoadSceneAsync is finished in the next frame, before any
            // Start. In Unity it can take several frames.
            foreach (var (name, op) in pendingLoads.ToList())
            {
                pendingLoads.RemoveAt(0);
                LoadScene(name);
                op.isDone = true;
            }

            List<MonoBehaviour> starting;
            while ((starting = behaviours.Where(m => m.awoken && !m.started && m.isActiveAndEnabled).ToList()).Count > 0)
                foreach (MonoBehaviour m in starting.Where(m => m.isActiveAndEnabled))
                {
                    m.started = true;
                    Send(m, "Start");
                }

            // No FixedUpdate message is sent, and physics moves once per frame by deltaTime. Unity
            // runs FixedUpdate and its physics step at a fixed timestep, zero or more times per
            // frame.
            Physics.Step(Time.deltaTime);

            foreach (MonoBehaviour m in behaviours.ToList())
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Send(m, "Update");

            foreach (Invocation i in invocations.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                if (!invocations.Contains(i)) continue;
                if (i.repeat >= 0) i.time += Math.Max(i.repeat, FrameSeconds); else invocations.Remove(i);
                MethodInfo mi = Method(i.owner.GetType(), i.method);
                if (mi == null) Debug.LogWarning("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Send(i.owner, i.method);
            }

            foreach (Routine r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (!Alive(r.owner)) { routines.Remove(r); continue; }
                if (r.endOfFrame || r.frame == Time.frameCount || (r.op != null && !r.op.isDone) || Time.time < r.wake) continue;
                Step(r);
            }

            foreach (MonoBehaviour m in behaviours.ToList())
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Send(m, "LateUpdate");

            AudioSource.Advance(FrameSeconds);

            foreach (Routine r in routines.Where(r => r.endOfFrame).ToList())
                if (Alive(r.owner)) Step(r); else routines.Remove(r);

            foreach (Object o in pendingDestroy.ToList()) Destroy(o, true);
            pendingDestroy.Clear();
            Input.EndFrame();
        }
    }
}
