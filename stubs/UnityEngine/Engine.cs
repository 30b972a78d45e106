// Engine stand-in: the host-facing Engine class, object registry, life cycle and frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Drives the stand-in engine: settings, scene building, the frame loop and input.</summary>
    public static class Engine
    {
        // ---- Settings ----

        /// <summary>Called with the scene name when a level loads, after the old scene is torn down.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Build index to scene name.</summary>
        public static List<string> BuildScenes = new List<string>();
        /// <summary>Gives the prefab GameObject for a Resources path (made with CreatePrefab).</summary>
        public static Func<string, GameObject> PrefabProvider;
        /// <summary>Folder that Resources.Load reads files from.</summary>
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Application.platform.</summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        /// <summary>Application.systemLanguage.</summary>
        public static SystemLanguage SystemLanguage = LanguageFromCulture(CultureInfo.CurrentUICulture);
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Messages of Debug.LogError and Debug.LogException (and exceptions thrown by scripts) since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        static string s_DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0
            ? d : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");

        /// <summary>Folder of PlayerPrefs and Application.persistentDataPath; setting it drops the PlayerPrefs cache.</summary>
        public static string DataFolder
        {
            get => s_DataFolder;
            set { s_DataFolder = value; PlayerPrefs.DropCache(); }
        }

        /// <summary>
        /// Only these eight language codes are mapped, and every other culture gives English, while
        /// Unity's SystemLanguage also names many other languages (Korean or Dutch, for example)
        /// that this stub never reports.
        /// </summary>
        static SystemLanguage LanguageFromCulture(CultureInfo culture)
        {
            switch (culture.TwoLetterISOLanguageName)
            {
                case "fr": return SystemLanguage.French;
                case "de": return SystemLanguage.German;
                case "es": return SystemLanguage.Spanish;
                case "ru": return SystemLanguage.Russian;
                case "it": return SystemLanguage.Italian;
                case "pt": return SystemLanguage.Portuguese;
                case "ja": return SystemLanguage.Japanese;
                case "zh": return SystemLanguage.Chinese;
                default: return SystemLanguage.English;
            }
        }

        // ---- Registry ----

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<GameObject> s_AllObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();

        /// <summary>Live scene root objects in order.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (GameObject go in s_Roots.ToArray())
                    if (!go.m_Destroyed) yield return go;
            }
        }

        /// <summary>Makes a prefab asset: not part of the scene, no life cycle. Parent children to it before adding their components.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        internal static void Register(GameObject go)
        {
            s_AllObjects.Add(go);
            if (!go.m_IsAsset) s_Roots.Add(go);
        }

        internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);
        internal static int RootIndex(GameObject go) => s_Roots.IndexOf(go);
        internal static void RegisterBehaviour(MonoBehaviour b) => s_Behaviours.Add(b);

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Subtree(root.transform))
                    if (!go.m_Destroyed && !go.m_IsAsset) yield return go;
        }

        static IEnumerable<GameObject> Subtree(Transform t)
        {
            yield return t.m_GameObject;
            foreach (Transform c in t.m_Children.ToArray())
                foreach (GameObject go in Subtree(c)) yield return go;
        }

        internal static IEnumerable<Object> FindSceneObjects(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in AllSceneObjects())
                    if (go.activeInHierarchy) yield return go;
                yield break;
            }
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }

        // ---- Messages by name ----

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds an instance method by name (any visibility, base classes too) with paramCount parameters (-1: any of 0 or 1).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (paramCount >= 0 ? n == paramCount : n <= 1)
                    {
                        if (found == null || n == 0) found = m;
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object arg = null)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Calls a parameterless message such as Awake or OnEnable if the object's type has it.</summary>
        internal static void CallMessage(Object target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message, 0);
            if (m == null) return;
            object r = Call(target, m);
            // Any message whose method returns an IEnumerator is started as a coroutine here,
            // Awake and OnEnable included, whereas Unity documents that Awake cannot act as a
            // coroutine.
            if (r is IEnumerator e && target is MonoBehaviour mb && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e);
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null && value != null) m = FindMethod(c.GetType(), methodName, 0);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                received = true;
                object r = Call(c, m, ps.Length == 1 ? value : null);
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            return received;
        }

        // ---- Life cycle ----

        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_IsAsset) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b) RefreshBehaviour(b);
            foreach (Transform child in go.transform.m_Children.ToArray())
                RefreshActivation(child.m_GameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject is null || b.m_GameObject.m_IsAsset) return;
            GameObject go = b.m_GameObject;
            if (!go.activeInHierarchy)
            {
                if (b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    CallMessage(b, "OnDisable");
                }
                StopCoroutines(b, null);
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                CallMessage(b, "Awake");
                if (b.m_Destroyed || !go.activeInHierarchy) return;
            }
            bool run = b.m_Enabled;
            if (run && !b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = true;
                CallMessage(b, "OnEnable");
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
            }
            else if (!run && b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                CallMessage(b, "OnDisable");
            }
        }

        static void RunPendingStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.m_StartQueued = false;
                    if (b.m_Destroyed || b.m_Started || !b.m_OnEnableCalled) continue;
                    b.m_Started = true;
                    CallMessage(b, "Start");
                }
            }
        }

        static void CallOnBehaviours(string message)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count && i < s_Behaviours.Count; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_Destroyed || !b.m_Started || !b.m_OnEnableCalled) continue;
                MethodInfo m = FindMethod(b.GetType(), message, 0);
                if (m != null) Call(b, m);
            }
        }

        // ---- Destroy ----

        struct PendingDestroy { public Object Target; public float Time; }
        static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj.m_DestroyQueued && delay <= 0f) return;
            if (delay <= 0f) obj.m_DestroyQueued = true;
            s_DestroyQueue.Add(new PendingDestroy { Target = obj, Time = Time.s_Time + delay });
        }

        static void ProcessDestroyQueue()
        {
            var due = new List<Object>();
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].Time <= Time.s_Time)
                {
                    due.Add(s_DestroyQueue[i].Target);
                    s_DestroyQueue.RemoveAt(i--);
                }
            }
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DisableSubtree(go);
                    DestroySubtree(go);
                    Transform t = go.transform;
                    if (t.m_Parent is null) s_Roots.Remove(go);
                    else t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                    break;
                // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
                // refuses to destroy a Transform component, logs an error and leaves the object in
                // place.
                case Transform _:
                    DestroyNow(((Component)obj).m_GameObject);
                    break;
                case Component c:
                    if (c is MonoBehaviour b) DestroyBehaviour(b);
                    c.m_Destroyed = true;
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    if (obj is ScriptableObject) CallMessage(obj, "OnDestroy");
                    break;
            }
        }

        static void DisableSubtree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour b && b.m_OnEnableCalled && !b.m_Destroyed)
                {
                    b.m_OnEnableCalled = false;
                    CallMessage(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DisableSubtree(child.m_GameObject);
        }

        static void DestroySubtree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour b) DestroyBehaviour(b);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_AllObjects.Remove(go);
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroySubtree(child.m_GameObject);
        }

        static void DestroyBehaviour(MonoBehaviour b)
        {
            if (b.m_Destroyed) return;
            if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                CallMessage(b, "OnDisable");
            }
            StopCoroutines(b, null);
            CancelInvoke(b, null);
            bool awoken = b.m_Awoken;
            b.m_Destroyed = true;
            if (awoken) CallMessage(b, "OnDestroy");
        }

        // ---- Invoke ----

        class PendingInvoke { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }
        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
        {
            s_Invokes.Add(new PendingInvoke { Target = b, Method = method, Time = Time.s_Time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour b, string method) => s_Invokes.RemoveAll(i => ReferenceEquals(i.Target, b) && (method == null || i.Method == method));

        static void RunInvokes()
        {
            foreach (PendingInvoke inv in s_Invokes.ToArray())
            {
                if (inv.Time > Time.s_Time || !s_Invokes.Contains(inv)) continue;
                if (inv.Target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (inv.Repeat > 0f) inv.Time += inv.Repeat;
                else s_Invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.Target.GetType(), inv.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Call(inv.Target, m);
            }
        }

        // ---- Coroutines ----

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_Routine = routine };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner) && (match == null || match(c))) Finish(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            if (c.m_Child != null && !c.m_Child.m_Done) Finish(c.m_Child);
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Wait = Coroutine.WaitKind.None;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_Done) return;
            if (!more)
            {
                Finish(c);
                foreach (Coroutine waiter in s_Coroutines.ToArray())
                    if (waiter.m_Wait == Coroutine.WaitKind.Other && ReferenceEquals(waiter.m_Child, c) && !waiter.m_Owner.m_Destroyed) Step(waiter);
                return;
            }
            object y = c.m_Routine.Current;
            switch (y)
            {
                case WaitForSeconds w:
                    c.m_Wait = Coroutine.WaitKind.Time;
                    c.m_ResumeTime = Time.s_Time + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.m_Wait = Coroutine.WaitKind.EndOfFrame;
                    break;
                case WaitForFixedUpdate _:
                    c.m_Wait = Coroutine.WaitKind.FixedUpdate;
                    break;
                case Coroutine other:
                    c.m_Wait = Coroutine.WaitKind.Other;
                    c.m_Child = other;
                    break;
                case IEnumerator nested:
                    c.m_Wait = Coroutine.WaitKind.Other;
                    c.m_Child = StartCoroutine(c.m_Owner, nested);
                    break;
                case AsyncOperation op:
                    c.m_Wait = Coroutine.WaitKind.Async;
                    c.m_Async = op;
                    break;
                default:
                    c.m_Wait = Coroutine.WaitKind.NextFrame;
                    break;
            }
            c.m_YieldFrame = Time.s_FrameCount;
            if (c.m_Wait == Coroutine.WaitKind.Other && c.m_Child.m_Done) Step(c);
        }

        static void RunCoroutines(Coroutine.WaitKind phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { Finish(c); continue; }
                bool resume;
                switch (c.m_Wait)
                {
                    case Coroutine.WaitKind.NextFrame: resume = phase == Coroutine.WaitKind.NextFrame && c.m_YieldFrame < Time.s_FrameCount; break;
                    case Coroutine.WaitKind.Time: resume = phase == Coroutine.WaitKind.NextFrame && c.m_ResumeTime <= Time.s_Time && c.m_YieldFrame < Time.s_FrameCount; break;
                    case Coroutine.WaitKind.Other: resume = phase == Coroutine.WaitKind.NextFrame && c.m_Child.m_Done; break;
                    case Coroutine.WaitKind.Async: resume = phase == Coroutine.WaitKind.NextFrame && c.m_Async.isDone; break;
                    default: resume = c.m_Wait == phase; break;
                }
                if (resume) Step(c);
            }
        }

        // ---- Frame loop ----

        static string s_PendingLevel;
        static AsyncOperation s_PendingLevelOp;
        static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();

        internal static void RequestLevel(string name, AsyncOperation op)
        {
            s_PendingLevel = name;
            s_PendingLevelOp = op;
        }

        internal static void AddAsyncOperation(AsyncOperation op) => s_AsyncOps.Add(op);

        /// <summary>Runs one whole frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            RunPendingStarts();

            // Fixed steps for the time that passed.
            int steps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1E-6f && steps < 50)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                CallOnBehaviours("FixedUpdate");
                Physics2D.Step();
                Time.s_InFixedStep = false;
                RunCoroutines(Coroutine.WaitKind.FixedUpdate);
                steps++;
            }
            if (steps == 50) Time.s_FixedTime = Time.s_Time;

            RunPendingStarts();
            CallOnBehaviours("Update");
            foreach (AsyncOperation op in s_AsyncOps.ToArray())
            {
                op.Tick();
                if (op.m_ReadyToActivate && s_PendingLevelOp == null && s_PendingLevel == null) RequestLevel(op.m_Level, op);
            }
            RunCoroutines(Coroutine.WaitKind.NextFrame);
            RunInvokes();
            CallOnBehaviours("LateUpdate");
            RunCoroutines(Coroutine.WaitKind.EndOfFrame);
            ProcessDestroyQueue();
            if (s_PendingLevel != null) LoadPendingLevel();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Runs frames of deltaTime until the given time has passed (unscaled, so a zero timeScale cannot stall it).</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.s_UnscaledTime + seconds - 1E-5f;
            do Frame(deltaTime);
            while (Time.s_UnscaledTime < end && !QuitRequested);
        }

        static void LoadPendingLevel()
        {
            string level = s_PendingLevel;
            AsyncOperation op = s_PendingLevelOp;
            s_PendingLevel = null;
            s_PendingLevelOp = null;
            if (op != null) s_AsyncOps.Remove(op);

            foreach (GameObject root in s_Roots.ToArray())
                if (!root.m_DontDestroyOnLoad) DestroyNow(root);

            Application.s_LoadedLevelName = level;
            SceneBuilder?.Invoke(level);
            if (op != null) op.Complete();
        }

        /// <summary>Ignored on iOS, as Unity does: there the OS closes the app.</summary>
        internal static void Quit()
        {
            if (Platform == RuntimePlatform.IPhonePlayer) return;
            QuitRequested = true;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken) CallMessage(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Awoken) continue;
                MethodInfo m = FindMethod(b.GetType(), "OnApplicationPause", 1);
                if (m != null) Call(b, m, paused);
            }
        }

        /// <summary>Destroys every object (prefabs and DontDestroyOnLoad ones too) and clears time, input, schedules, caches and errors. Settings stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_AllObjects.ToArray())
                if (go.transform.m_Parent is null) DestroyNow(go);
            s_AllObjects.Clear();
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_DestroyQueue.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            s_AsyncOps.Clear();
            s_PendingLevel = null;
            s_PendingLevelOp = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.DropCache();
            Physics2D.Reset();
            Application.s_LoadedLevelName = "";
            Errors.Clear();
            Social.Reset();
            Cloud.Analytics.UnityAnalytics.Events.Clear();
        }

        // ---- Input setters ----

        /// <summary>Key held during the next frame (GetKeyDown then), released the frame after (GetKeyUp then).</summary>
        public static void PressKey(KeyCode key) => Input.States(key).Press(Input.Id(key));
        /// <summary>Holds or releases a mouse button (0 left, 1 right, 2 middle) from the next frame on.</summary>
        public static void SetMouseButton(int button, bool down) => Input.s_Mouse.Set(button.ToString(), down);
        /// <summary>Sets a named axis value (e.g. "Horizontal", "Mouse ScrollWheel").</summary>
        public static void SetAxis(string axis, float value) => Input.s_Axes[axis] = value;
        /// <summary>Input.mousePosition in screen pixels.</summary>
        public static Vector3 MousePosition { get => Input.mousePosition; set => Input.mousePosition = value; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
