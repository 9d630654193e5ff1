// Stand-in for the Unity player loop: the world of objects, messages, coroutines, Invoke timers, Destroy,
// scene loading, and the few statics around them (Application, Time, Debug, WaitForSeconds).
// The host program (player/) drives it through Engine: it builds scenes, feeds input and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static bool building;
        static string pendingLevel;

        /// <summary>Where Debug.Log lines go.</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>The host's scene table: scene names in build order, and a builder for each.</summary>
        public static List<string> Scenes = new List<string>();
        public static Action<string> BuildScene;
        /// <summary>Called after a scene is loaded, with its index and name.</summary>
        public static Action<int, string> SceneLoaded;
        public static bool QuitRequested { get; private set; }

        /// <summary>Empties the world and every static of the engine (tests run one world each).</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
            pendingLevel = null; QuitRequested = false; building = false;
            Time.Reset(); Input.Reset(); GUI.Reset();
            Application.loadedLevel = -1; Application.loadedLevelName = string.Empty;
        }

        public static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.isAsset).ToList(); }

        /// <summary>Makes an object a prefab: out of the scene, never updated nor found, only instantiated.</summary>
        public static void MakeAsset(GameObject go) { foreach (GameObject g in Tree(go)) g.isAsset = true; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            foreach (Transform c in go.transform.children.ToList()) list.AddRange(Tree(c.gameObject));
            return list;
        }

        /// <summary>Loads a scene at once (the start of a run).</summary>
        public static void LoadLevel(string name)
        {
            pendingLevel = name;
            SwitchScene();
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke timers, OnGUI, then destroys and a scene switch.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    Message(mb, "Start", null, false);
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && Runs(mb)) Message(mb, "Update", null, false);
            foreach (Coroutine co in coroutines.ToList()) Resume(co);
            foreach (Invocation inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Message(inv.owner, inv.method, null, false);
            }
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && Runs(mb)) Message(mb, "OnGUI", null, false);
            GUI.EndFrame();
            Input.EndFrame();
            KillDoomed();
            if (pendingLevel != null) SwitchScene();
        }

        static void KillDoomed()
        {
            foreach (KeyValuePair<Object, float> d in doomed.ToList())
            {
                if (d.Value > Time.time) continue;
                doomed.Remove(d);
                Kill(d.Key);
            }
        }

        /// <summary>Sends a message to every behaviour of the active objects (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.gameObject.activeInHierarchy && !mb.destroyed) Message(mb, message, arg, arg != null);
        }

        internal static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.isAsset; }

        internal static void RequestLevel(string name) { pendingLevel = name; }

        static void SwitchScene()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) Kill(g);
            // A name missing from Scenes still builds here, with loadedLevel -1; Unity refuses to
            // load a scene that is not in the build list.
            Application.loadedLevel = Scenes.IndexOf(name);
            Application.loadedLevelName = name;
            if (SceneLoaded != null) SceneLoaded(Application.loadedLevel, name);
            int first = objects.Count;
            building = true;
            try { BuildScene(name); }
            finally { building = false; }
            // Scene objects get Awake and OnEnable once the whole scene stands, with their fields filled.
            foreach (GameObject g in objects.Skip(first).ToList())
                if (!g.isAsset && g.activeInHierarchy)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Activate(mb);
            // What the scene destroyed in its own Awake is gone before the first frame.
            KillDoomed();
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (building || mb.destroyed || mb.gameObject.isAsset) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Message(mb, "OnEnable", null, false);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void Kill(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour) ((MonoBehaviour)c).Deactivate();
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                behaviours.Remove(c as MonoBehaviour);
                return;
            }
            List<GameObject> tree = Tree(go);
            foreach (GameObject g in tree)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
                    if (g.activeInHierarchy) mb.Deactivate();
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    behaviours.Remove(c as MonoBehaviour);
                }
                objects.Remove(g);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        // Instantiate: copies the object's tree; references inside the tree point at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try { copy = CopyTree(src, null, map); }
            finally { building = wasBuilding; }
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                {
                    // Private fields are copied too, whereas Unity's Instantiate copies only
                    // serialized fields and leaves other private fields at their defaults.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(pair.Key);
                        if (v != null && map.ContainsKey(v)) f.SetValue(pair.Value, map[v]);
                        else if (v is IList && v.GetType().IsGenericType)
                        {
                            IList list = (IList)Activator.CreateInstance(v.GetType());
                            foreach (object item in (IList)v) list.Add(item != null && map.ContainsKey(item) ? map[item] : item);
                            f.SetValue(pair.Value, list);
                        }
                        else f.SetValue(pair.Value, v);
                    }
                }
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!building)
                foreach (GameObject g in Tree(copy))
                    if (g.activeInHierarchy)
                        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Activate(mb);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            // Each copy keeps the source's name, while Unity's Instantiate gives the root copy a
            // "(Clone)" suffix.
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.SetActive(src.activeSelf);
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (parent != null)
            {
                parent.children.Add(g.transform);
                typeof(Transform).GetField("mParent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g.transform, parent);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = g.AddComponent(c.GetType());
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        // Messages are found by name on the most derived class that declares them, private ones too.
        internal static bool Message(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                args[i] = i == 0 && hasArg ? arg : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + mb.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name).ToArray();
                    if (found.Length > 0) break;
                }
                methodCache[key] = found;
            }
            // With an argument, an overload taking one first; without, one taking nothing (or only defaults).
            if (hasArg)
                return found.FirstOrDefault(m => m.GetParameters().Length >= 1 && m.GetParameters().Skip(1).All(p => p.HasDefaultValue))
                    ?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
            return found.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? found.FirstOrDefault(m => m.GetParameters().All(p => p.HasDefaultValue));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Resume(Coroutine co)
        {
            if (co.done || !coroutines.Contains(co)) return;
            if (!co.owner || !co.owner.gameObject.activeInHierarchy) return;
            if (co.www != null && !co.www.isDone) return;
            if (co.waitFor != null && !co.waitFor.done) return;
            if (co.resumeAt > Time.time) return;
            Advance(co);
        }

        static void Advance(Coroutine co)
        {
            co.www = null; co.waitFor = null; co.resumeAt = 0;
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    Log(e.GetType().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType().Name + ")\n" + e.StackTrace);
                    more = false;
                    co.stack.Clear();
                    break;
                }
                if (!more) { co.stack.Pop(); continue; }
                object y = co.stack.Peek().Current;
                if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WWW) co.www = (WWW)y;
                else if (y is Coroutine) co.waitFor = (Coroutine)y;
                else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;

        internal static void Reset() { deltaTime = 0; time = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
        internal static void Advance(float dt) { deltaTime = dt * timeScale; time += deltaTime; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
    }

    public enum RuntimePlatform { OSXEditor, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// A settable field here, so the host can choose the platform; in Unity it is a read-only
        /// property.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        // The switch happens at the end of the frame, as in Unity.
        public static void LoadLevel(int index) { Engine.RequestLevel(Engine.Scenes[index]); }
        public static void LoadLevel(string name) { Engine.RequestLevel(name); }
        /// <summary>
        /// Quits whatever platform is set, while Unity ignores Application.Quit in the editor.
        /// </summary>
        public static void Quit() { Engine.Quit(); }
        // No browser here: the address is printed.
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
    }
}
