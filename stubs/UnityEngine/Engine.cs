// Stand-in for the Unity engine's player loop (UnityEngine). Not Unity API: Engine is the handle through which the
// host (the example or a test) plays the engine's part: it steps frames, sets the mouse, makes prefabs, and reads
// what was drawn, logged and thrown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public sealed class DrawCall
    {
        public string kind;
        public Rect rect;
        public Rect screen;
        public Texture texture;
        public string text;
        public GUIStyle style;

        public override string ToString()
        {
            return kind + " " + (texture != null ? texture.name : "\"" + text + "\"") + " at " + screen;
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<long, BoxCollider[]> touching = new Dictionary<long, BoxCollider[]>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static readonly List<WWW> loading = new List<WWW>();

        public static readonly List<DrawCall> Drawn = new List<DrawCall>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();

        #region Host

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            touching.Clear();
            loading.Clear();
            Time.Reset();
            Screen.SetResolution(854, 480, true);
            Input.Set(Vector3.zero, false);
            Input.Advance();
            Input.Advance();
            GUI.matrix = Matrix4x4.identity;
            GUI.color = Color.white;
            GUI.depth = 0;
            PlayerPrefs.DeleteAll();
            Application.OpenedURLs.Clear();
            Application.LoadedLevels.Clear();
            Application.QuitCount = 0;
            AudioSource.Played.Clear();
            AndroidDevice.Device.Reset();
            Random.seed = 0;
            Drawn.Clear();
            Logs.Clear();
            Errors.Clear();
        }

        public static void Step(float dt = 0.02f)
        {
            Time.Advance(dt);
            Input.Advance();

            foreach (Component c in SceneComponents())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.started || !IsLive(mb)) continue;
                mb.started = true;
                IEnumerator routine = Call(mb, "Start") as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine);
            }

            // Trigger messages go to any two enabled, overlapping box colliders on different
            // objects here, whether or not either one is marked isTrigger and with no Rigidbody
            // needed. In Unity a pair needs a trigger collider and a Rigidbody between them.
            Triggers();
            // Only Update and LateUpdate are broadcast: this stub sends no FixedUpdate, which
            // Unity calls on its own fixed time step.
            Broadcast("Update");
            foreach (Component c in SceneComponents())
            {
                Animation a = c as Animation;
                if (a != null && IsLive(a)) a.Advance(Time.deltaTime);
            }
            ResumeCoroutines();
            Broadcast("LateUpdate");

            Drawn.Clear();
            // OnGUI runs once per frame here, unlike Unity, which calls it at least twice a frame
            // (once for layout and once for repaint) and again for each input event.
            foreach (Component c in SceneComponents())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.started || !IsLive(mb) || FindMessage(mb.GetType(), "OnGUI") == null) continue;
                GUI.matrix = Matrix4x4.identity;
                Call(mb, "OnGUI");
            }

            // Objects passed to Destroy during the frame go only here, after OnGUI, so a script
            // destroyed in Update still draws this frame. Unity destroys them after the Update
            // loop and before rendering, so before OnGUI.
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            int frames = (int)Math.Round(seconds / dt);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>
        /// Steps until done holds or maxFrames have run. While a WWW is in flight each frame also waits a
        /// millisecond of real time, up to ten seconds in all, so that replies can come.
        /// </summary>
        public static bool RunUntil(Func<bool> done, float dt = 0.02f, int maxFrames = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Step(dt);
                loading.RemoveAll(w => w.isDone);
                if (loading.Count > 0 && watch.ElapsedMilliseconds < 10000) Thread.Sleep(1);
            }
            return done();
        }

        public static void SetMouse(float x, float y, bool pressed) { Input.Set(new Vector3(x, y, 0), pressed); }

        /// <summary>A tap at a point of the GUI layout (y down; the mouse takes y up), then a frame for hiding.</summary>
        public static void Tap(float x, float y)
        {
            SetMouse(x, Screen.height - y, true);
            Step();
            SetMouse(x, Screen.height - y, false);
            Step();
            Step();
        }

        public static GameObject NewPrefab(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, false);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        #endregion

        #region Life cycle

        static List<Component> SceneComponents()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in objects.ToArray()) all.AddRange(go.components);
            return all;
        }

        static bool IsActive(Component c)
        {
            return !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy;
        }

        internal static bool IsLive(Component c)
        {
            Behaviour b = c as Behaviour;
            return c.awoken && IsActive(c) && (b == null || b.enabled);
        }

        /// <summary>The components under go that are awake or would wake now.</summary>
        internal static List<Component> LiveComponents(GameObject go)
        {
            List<Component> list = new List<Component>();
            if (!go.inScene || go.destroyed || !go.activeInHierarchy) return list;
            list.AddRange(go.components);
            foreach (Transform child in go.transform.children) list.AddRange(LiveComponents(child.gameObject));
            return list;
        }

        internal static void ActivationChanged(List<Component> before, List<Component> after)
        {
            foreach (Component c in before)
            {
                if (after.Contains(c)) continue;
                if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable");
                StopCoroutines(c);
            }
            foreach (Component c in after)
                if (!before.Contains(c)) Wake(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (IsActive(c)) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!IsActive(c)) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (IsLive(c)) Call(c, "OnEnable");
        }

        internal static void LivenessChanged(Behaviour b, bool wasLive)
        {
            bool live = IsLive(b);
            if (live && !wasLive) Call(b, "OnEnable");
            if (!live && wasLive) Call(b, "OnDisable");
        }

        internal static void MoveOutOfScene(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MoveOutOfScene(child.gameObject);
        }

        static void MoveIntoScene(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            foreach (Transform child in go.transform.children) MoveIntoScene(child.gameObject);
        }

        internal static void MarkDestroy(Object o)
        {
            if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                if (IsLive(c) && c is Behaviour) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                StopCoroutines(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyNow(c);
            go.destroyed = true;
            objects.Remove(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        internal static List<Object> FindComponents(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Component c in SceneComponents())
                if (type.IsInstanceOfType(c) && IsActive(c)) found.Add(c);
            return found;
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Copies the object's whole hierarchy out of the scene, copies the scripts' serialized fields (public or
        /// [SerializeField]) with references into the hierarchy pointed at the copies, places it, then brings it
        /// into the scene, where it wakes.
        /// </summary>
        internal static Object Clone(Object original, Action<GameObject> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from == null) continue;
                if (from.GetType().Assembly == typeof(Engine).Assembly)
                {
                    ((Component)pair.Value).CopyFrom(from);
                    continue;
                }
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
                            f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            }
            if (place != null) place(copy);
            List<Component> before = new List<Component>();
            MoveIntoScene(copy);
            ActivationChanged(before, LiveComponents(copy));
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyHierarchy(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.parent = parent.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, go, map);
            go.transform.CopyFrom(source.transform);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
            Object[] array = value as Object[];
            // Any other reference, such as a List<int>, a list of components or an instance of a
            // serializable class, is set to the same instance, so the original and the clone share
            // it. Unity's Instantiate gives the clone its own serialized copy, with object
            // references inside lists pointed at the copies.
            if (array == null) return value;
            Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
            return copy;
        }

        #endregion

        #region Messages

        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (messages.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            messages[key] = m;
            return m;
        }

        static object Call(Component c, string message, params object[] args)
        {
            MethodInfo m = c is MonoBehaviour ? FindMessage(c.GetType(), message) : null;
            if (m == null) return null;
            return Invoke(c, m, m.GetParameters().Length == 0 ? null : args);
        }

        /// <summary>As Unity does, an exception thrown by a script is logged and the frame goes on.</summary>
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
                return null;
            }
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        static void Broadcast(string message)
        {
            foreach (Component c in SceneComponents())
                if (c is MonoBehaviour && ((MonoBehaviour)c).started && IsLive(c)) Call(c, message);
        }

        static void Triggers()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (Component c in SceneComponents())
                if (c is BoxCollider && IsActive(c) && ((BoxCollider)c).enabled) boxes.Add((BoxCollider)c);
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    long key = Math.Min(a.GetInstanceID(), b.GetInstanceID()) * 1000000L + Math.Max(a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    string message = touching.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter";
                    touching[key] = new BoxCollider[] { a, b };
                    Tell(a, b, message);
                }
            foreach (long key in new List<long>(touching.Keys))
            {
                if (now.Contains(key)) continue;
                BoxCollider[] pair = touching[key];
                touching.Remove(key);
                if (boxes.Contains(pair[0]) && boxes.Contains(pair[1])) Tell(pair[0], pair[1], "OnTriggerExit");
            }
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.components.ToArray())
                if (!c.destroyed && c.awoken) Call(c, message, b);
            foreach (Component c in b.gameObject.components.ToArray())
                if (!c.destroyed && c.awoken) Call(c, message, a);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (IsReady(co)) Resume(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>Whatever was yielded, a coroutine resumes on a later frame than the one it yielded in.</summary>
        static bool IsReady(Coroutine co)
        {
            if (Time.frameCount <= co.yieldedFrame) return false;
            if (co.waitingFor is WaitForSeconds) return Time.time >= co.resumeAt;
            if (co.waitingFor is WWW) return ((WWW)co.waitingFor).isDone;
            if (co.waitingFor is Coroutine) return ((Coroutine)co.waitingFor).done;
            return true;
        }

        static void Resume(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Fail(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                co.waitingFor = top.Current;
                co.yieldedFrame = Time.frameCount;
                WaitForSeconds wait = top.Current as WaitForSeconds;
                if (wait != null) co.resumeAt = Time.time + wait.seconds;
                return;
            }
            co.done = true;
        }

        #endregion
    }
}
