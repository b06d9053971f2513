// Stand-in for the Unity engine's player loop: the world of live objects, the lifecycle messages in the
// engine's order, coroutines, Invoke, tweens and end-of-frame destroys, and scene loading. Host is the side
// the editor and the player would take: it builds scenes and prefabs and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Something that animates on the frames (a tween); Step returns false once it is over.</summary>
    internal interface IAnimation
    {
        bool Step(float deltaTime);
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<IAnimation> animations = new List<IAnimation>();
        internal static int building;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool NeedsRectTransform(Type t) =>
            typeof(UI.Graphic).IsAssignableFrom(t) || typeof(UI.Selectable).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || t == typeof(RectTransform);

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a message by name, whatever its access; an exception is logged, as the engine does.</summary>
        internal static bool Call(MonoBehaviour b, string name, object value = null)
        {
            MethodInfo m = (value != null ? Find(b.GetType(), name, 1) : null) ?? Find(b.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                // A message that returns IEnumerator, such as a coroutine Start, is only invoked,
                // so its body never runs; Unity runs such a message as a coroutine.
                m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        /// <summary>The object and its children; with activeOnly, not the children that are themselves inactive.</summary>
        static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                if (!activeOnly || child.gameObject.activeSelf)
                    foreach (GameObject g in Tree(child.gameObject, activeOnly)) yield return g;
        }

        /// <summary>Awake once, then OnEnable, for a behaviour of an active object.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Call(b, "OnDisable");
        }

        /// <summary>OnDisable, and its coroutines stop: what leaving the active world does to a behaviour.</summary>
        static void Halt(MonoBehaviour b)
        {
            Sleep(b);
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)b).ToList()) Stop(c);
        }

        static void HaltTree(GameObject go)
        {
            foreach (GameObject g in Tree(go, true))
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Halt(b);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (building > 0 || wasActive == go.activeInHierarchy) return;
            if (wasActive)
            {
                HaltTree(go);
                return;
            }
            foreach (GameObject g in Tree(go, true))
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy) Wake(b);
        }

        internal static void MarkAsset(GameObject go)
        {
            foreach (GameObject g in Tree(go, false))
            {
                g.isAsset = true;
                objects.Remove(g);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                // Only OnDisable is sent on the way out; Unity also sends OnDestroy to each
                // destroyed behaviour, which this stub never calls.
                if (go.activeInHierarchy) HaltTree(go);
                go.transform._parent?.children.Remove(go.transform);
                foreach (GameObject g in Tree(go, false))
                {
                    objects.Remove(g);
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) Halt(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        // Coroutines: null waits a frame, WaitForSeconds waits on scaled time, a Coroutine waits for its end.
        internal static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                foreach (Coroutine waiter in c.waiters) if (!waiter.done) Step(waiter);
                return;
            }
            c.resumeFrame = int.MaxValue;
            c.resumeTime = float.MaxValue;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.resumeTime = Time.time + w.seconds; break;
                case Coroutine child when !child.done: child.waiters.Add(c); break;
                // Any other yielded value resumes on the next frame. Unity resumes
                // WaitForEndOfFrame at the end of the same frame.
                default: c.resumeFrame = Time.frameCount + 1; break;
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        // Instantiate: the whole hierarchy with its components, serialized fields copied, inner references remapped.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            building++;
            GameObject CloneTree(GameObject src, Transform parent)
            {
                var go = new GameObject(src.name);
                if (src.transform is RectTransform) go.transform.ReplaceWith(new RectTransform());
                map[src] = go;
                map[src.transform] = go.transform;
                pairs.Add((src.transform, go.transform));
                if (!src.activeSelf) go.SetActive(false);
                if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
                foreach (Component c in src.components.Skip(1))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = go;
                    go.components.Add(copy);
                    map[c] = copy;
                    pairs.Add((c, copy));
                }
                foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform);
                return go;
            }
            GameObject root = CloneTree(original, null);
            building--;
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            ActiveChanged(root, false);
            return root;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object value = CopyValue(f.GetValue(from), map, out bool copied);
                if (copied) f.SetValue(to, value);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, out bool copied)
        {
            copied = true;
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return v;
                case Events.UnityEvent e: return e.Copy();
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, out _), i);
                    return array;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map, out copied));
                    return list;
            }
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == typeof(object).Assembly)) return v;
            // Any struct is copied field by field, while Unity's serializer copies a custom struct
            // only when it is marked Serializable.
            if (type.IsValueType || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly))
            {
                object copy = type.IsValueType ? v : Activator.CreateInstance(type, true);
                CopyFields(v, copy, map);
                return copy;
            }
            copied = false;
            return null;
        }

        /// <summary>What the engine's serializer never leaves null: strings, arrays, lists, events.</summary>
        internal static void FillSerializedDefaults(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                // Private fields marked SerializeField are left null here, whereas Unity's
                // serializer fills those as well.
                if (!f.IsPublic || f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || typeof(Events.UnityEvent).IsAssignableFrom(t))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        internal static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Rewired.ReInput.NextFrame();
            // Only Start and Update are sent each frame. Unity also sends FixedUpdate, LateUpdate
            // and other loop messages, which never reach the game's code here.
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                    Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && (Time.frameCount >= c.resumeFrame || Time.time >= c.resumeTime))
                    Step(c);
            foreach (var i in invokes.ToList())
                if (Time.time >= i.time && invokes.Remove(i) && !i.owner.destroyed)
                    Call(i.owner, i.method);
            foreach (IAnimation a in animations.ToList())
                if (!a.Step(Time.deltaTime)) animations.Remove(a);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (SceneManagement.SceneManager.pending != null)
            {
                var (index, operation) = SceneManagement.SceneManager.pending.Value;
                SceneManagement.SceneManager.pending = null;
                // The scene swaps at the end of the frame that asked for it, and isDone is set at
                // once; Unity spreads an async load over later frames.
                Host.LoadScene(index);
                operation.isDone = true;
            }
        }
    }

    /// <summary>
    /// The host's side, for the example and the tests: what Unity's editor and player do around the game's
    /// code. Build scenes and prefabs inside Build (their objects wake when it ends, as a loaded scene does),
    /// register them, and run the frames.
    /// </summary>
    public static class Host
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Errors the engine logged: exceptions thrown by messages and coroutines among them.</summary>
        public static readonly List<string> errors = new List<string>();
        public static int scene { get; private set; } = -1;
        public static float frameLength = 1 / 60f;

        public static void Build(Action build)
        {
            Engine.building++;
            try { build(); }
            finally { Engine.building--; }
            if (Engine.building == 0)
                foreach (GameObject root in Engine.objects.Where(g => g.transform.parent == null).ToList())
                    Engine.ActiveChanged(root, false);
        }

        /// <summary>An asset under a Resources path. A GameObject becomes a prefab: outside the scene, no messages.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Engine.MarkAsset(go);
            assets[path] = asset;
        }

        public static void AddScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Loads a scene at once: every object not kept by DontDestroyOnLoad goes, then the scene is built.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject root in Engine.objects.Where(g => g.transform.parent == null && !g.persistent).ToList())
                Engine.DestroyNow(root);
            scene = buildIndex;
            Build(scenes[buildIndex]);
        }

        public static void Frame() => Engine.Frame(frameLength);

        /// <summary>Runs frames until the given (unscaled) seconds have passed.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - frameLength / 2; t += frameLength) Frame();
        }

        /// <summary>What the editor does for its scene view: OnDrawGizmos on every live behaviour.</summary>
        public static void DrawGizmos()
        {
            foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) Engine.Call(b, "OnDrawGizmos");
        }

        /// <summary>Clears the world, the assets, the scenes and the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Engine.objects.Where(g => g.transform.parent == null).ToList())
                Engine.DestroyNow(root);
            Engine.objects.Clear();
            Engine.destroyQueue.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.animations.Clear();
            SceneManagement.SceneManager.pending = null;
            scenes.Clear();
            assets.Clear();
            errors.Clear();
            Gizmos.drawn.Clear();
            scene = -1;
            Time.time = 0;
            Time.timeScale = 1;
            Rewired.ReInput.Reset();
        }
    }
}
