// Stand-in for Unity's player loop (not Unity): a plain stand-in that runs the frame loop, the
// lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, deferred Destroy and the simple rigidbody motion. Host is stand-in-only: the example host
// and the tests drive the game through Host.Frame, Host.Send and Host.Reset. Time lives here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double realNow;
        internal static float delta;
        internal static int frames;

        public static float deltaTime => delta;
        public static float time => (float)now;
        /// <summary>
        /// This advances by the same delta as game time in Frame, so it tracks simulated time and
        /// not the wall clock, unlike Unity, where it is the real time since the player started.
        /// </summary>
        public static float realtimeSinceStartup => (float)realNow;
        /// <summary>
        /// This is fixed at 0.02 and read-only in this stub, unlike Unity, where 0.02 is only the
        /// default and the property can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    /// <summary>Stand-in-only entry points for the host program and the tests.</summary>
    public static class Host
    {
        enum Phase
        {
            None,
            Start,
            Update,
            Coroutines,
            Invokes,
            Tweens,
            Physics,
            LateUpdate,
            EndOfFrame,
            Destroy
        }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public long order;
        }

        sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        /// <summary>Small slack for comparing accumulated game time with a due time.</summary>
        const double TimeSlack = 1e-5;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static Phase phase = Phase.None;
        static long invocationOrder;

        /// <summary>Runs one frame of deltaTime seconds of game time.</summary>
        public static void Frame(float deltaTime)
        {
            Time.delta = deltaTime;
            Time.now += deltaTime;
            Time.realNow += deltaTime;
            Time.frames++;
            Input.BeginFrame();
            try
            {
                phase = Phase.Start;
                RunStarts();

                phase = Phase.Update;
                CallOnRunning("Update");

                phase = Phase.Coroutines;
                RunCoroutines(false);

                phase = Phase.Invokes;
                RunInvokes();

                phase = Phase.Tweens;
                try
                {
                    global::DG.Tweening.DOTween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    LogException(e);
                }

                // Physics runs once per frame, after Update, coroutines, invokes and tweens,
                // moving each body by the whole frame delta with no FixedUpdate message, unlike
                // Unity, which steps physics in fixed steps of fixedDeltaTime and calls
                // FixedUpdate before Update.
                phase = Phase.Physics;
                foreach (Component c in AllComponents())
                {
                    if (c is Rigidbody body && !body.destroyed && body.owner.activeInHierarchy)
                    {
                        body.Move(deltaTime);
                    }
                }

                phase = Phase.LateUpdate;
                CallOnRunning("LateUpdate");

                phase = Phase.EndOfFrame;
                RunCoroutines(true);

                phase = Phase.Destroy;
                RunDestroys();
            }
            finally
            {
                phase = Phase.None;
            }
        }

        /// <summary>
        /// Calls the named message method (public or private; one parameter taking the argument, else
        /// none) on every component of every live object that has it, e.g. Send("OnApplicationPause", true).
        /// </summary>
        /// <summary>Sends a per-frame message to every enabled component of an active object.</summary>
        static void CallOnRunning(string message)
        {
            foreach (Component c in AllComponents())
            {
                if (Runs(c))
                {
                    CallMessage(c, message);
                }
            }
        }

        public static void Send(string message, object argument)
        {
            foreach (Component c in AllComponents())
            {
                if (c.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(c.GetType(), message, 1);
                if (m != null)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    bool fits = argument == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(argument);
                    if (fits)
                    {
                        CallMethod(m, c, new object[] { argument });
                        continue;
                    }
                }
                m = FindMethod(c.GetType(), message, 0);
                if (m != null)
                {
                    CallMethod(m, c, null);
                }
            }
        }

        /// <summary>
        /// Forgets every object (they then compare equal to null), coroutines, invokes, pending
        /// destroys and tweens; resets time, input, in-memory PlayerPrefs (FilePath back to null),
        /// Screen, Application and Debug.unityLogger.logEnabled; the random generator is reseeded
        /// from the clock.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroys.Clear();
            phase = Phase.None;
            Time.now = 0;
            Time.realNow = 0;
            Time.delta = 0f;
            Time.frames = 0;
            Input.ResetState();
            try
            {
                global::DG.Tweening.DOTween.Clear();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            PlayerPrefs.ResetState();
            Screen.ResetState();
            Application.ResetState();
            Debug.unityLogger.logEnabled = true;
            Random.ResetUnseeded();
        }

        // ---- objects and lifecycle -------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        static List<Component> AllComponents()
        {
            List<Component> list = new List<Component>();
            GameObject[] snapshot = objects.ToArray();
            foreach (GameObject go in snapshot)
            {
                if (!go.destroyed)
                {
                    list.AddRange(go.components);
                }
            }
            return list;
        }

        static bool Runs(Component c) =>
            !c.destroyed && c.started && c.IsEnabledForMessages && c.owner.activeInHierarchy;

        internal static Component CreateComponent(Type type, GameObject go)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                throw new ArgumentException("Cannot add a component of type " + type.FullName);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            return c;
        }

        /// <summary>Awake the first time, then OnEnable if enabled, for an object active in the hierarchy.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.owner.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                CallMessage(c, "Awake");
            }
            if (!c.destroyed && !c.enableCalled && c.IsEnabledForMessages && c.owner.activeInHierarchy)
            {
                c.enableCalled = true;
                CallMessage(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                CallMessage(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
            }
        }

        /// <summary>go's activeInHierarchy changed: walk it and its children whose activeSelf is true.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.destroyed || go.activeInHierarchy != active)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeInHierarchy != active)
                {
                    return;
                }
                if (active)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.activeSelf)
                {
                    HierarchyActiveChanged(child.owner, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awoken || b.owner == null || !b.owner.activeInHierarchy)
            {
                return;
            }
            if (b.enabled && !b.enableCalled)
            {
                b.enableCalled = true;
                CallMessage(b, "OnEnable");
            }
            else if (!b.enabled && b.enableCalled)
            {
                b.enableCalled = false;
                CallMessage(b, "OnDisable");
            }
        }

        static void RunStarts()
        {
            foreach (Component c in AllComponents())
            {
                if (!c.destroyed && c.awoken && !c.started && c.IsEnabledForMessages && c.owner.activeInHierarchy)
                {
                    c.started = true;
                    object result = CallMessage(c, "Start");
                    if (result is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine, null);
                    }
                }
            }
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target == null)
            {
                return;
            }
            destroys.Add(new PendingDestroy { target = target, due = Time.now + Math.Max(0f, delay) });
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<PendingDestroy> due = destroys.FindAll(d => d.due <= Time.now + TimeSlack);
                if (due.Count == 0)
                {
                    break;
                }
                foreach (PendingDestroy d in due)
                {
                    destroys.Remove(d);
                    DestroyNow(d.target);
                }
            }
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(co => co.done);
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                Deactivate(c);
                if (c.awoken)
                {
                    CallMessage(c, "OnDestroy");
                }
                c.owner.components.Remove(c);
                c.destroyed = true;
                CancelInvokes(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                DeactivateTree(go);
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                    {
                        CallMessage(c, "OnDestroy");
                    }
                }
            }
            go.transform.AttachRaw(null);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, null);
                    }
                    c.destroyed = true;
                    CancelInvokes(c);
                }
                g.destroyed = true;
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Deactivate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.activeSelf)
                {
                    DeactivateTree(child.owner);
                }
            }
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.owner, into);
            }
        }

        // ---- coroutines ------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
        {
            MethodInfo m = null;
            if (hasValue)
            {
                m = FindMethod(owner.GetType(), methodName, 1);
            }
            if (m == null)
            {
                m = FindMethod(owner.GetType(), methodName, 0);
            }
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine = (IEnumerator)m.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, args, null);
            return StartCoroutine(owner, routine, methodName);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        /// <summary>Runs the coroutine up to its next yield and files it under what it waits for.</summary>
        static void Step(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            object current;
            try
            {
                if (!co.routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
                current = co.routine.Current;
            }
            catch (Exception e)
            {
                LogException(e);
                Finish(co);
                return;
            }
            if (co.done)
            {
                return;
            }
            if (current is WaitForSeconds wait)
            {
                co.wait = Coroutine.Wait.Seconds;
                co.resumeAt = Time.now + wait.seconds;
                co.readyFrame = Time.frames + 1;
            }
            else if (current is WaitForEndOfFrame)
            {
                co.wait = Coroutine.Wait.EndOfFrame;
                bool beforeEndOfThisFrame = phase != Phase.None && phase < Phase.EndOfFrame;
                co.readyFrame = beforeEndOfThisFrame ? Time.frames : Time.frames + 1;
            }
            else if (current is Coroutine child && !child.done)
            {
                co.wait = Coroutine.Wait.Other;
                child.waiters.Add(co);
            }
            else if (current is IEnumerator nested)
            {
                Coroutine inner = StartCoroutine(co.owner, nested, null);
                if (inner != null && !inner.done)
                {
                    co.wait = Coroutine.Wait.Other;
                    inner.waiters.Add(co);
                }
                else
                {
                    co.wait = Coroutine.Wait.Frame;
                    co.readyFrame = Time.frames + 1;
                }
            }
            else
            {
                co.wait = Coroutine.Wait.Frame;
                co.readyFrame = Time.frames + 1;
            }
        }

        /// <summary>Ends a coroutine and resumes at once the coroutines that waited for it.</summary>
        static void Finish(Coroutine co)
        {
            co.done = true;
            Coroutine[] waiters = co.waiters.ToArray();
            co.waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.done && !w.owner.destroyed && w.owner.owner.activeInHierarchy)
                {
                    Step(w);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || Time.frames < co.readyFrame)
                {
                    continue;
                }
                bool ready;
                if (endOfFrame)
                {
                    ready = co.wait == Coroutine.Wait.EndOfFrame;
                }
                else
                {
                    ready = co.wait == Coroutine.Wait.Frame
                        || (co.wait == Coroutine.Wait.Seconds && Time.now + TimeSlack >= co.resumeAt);
                }
                if (ready)
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- Invoke ----------------------------------------------------------------------------

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            invocations.Add(new Invocation { owner = owner, methodName = methodName, due = Time.now + delay, order = ++invocationOrder });
        }

        /// <summary>Cancels the component's pending invocations, or only those of methodName.</summary>
        internal static void CancelInvokes(Component c, string methodName = null)
        {
            invocations.RemoveAll(i => ReferenceEquals(i.owner, c) && (methodName == null || i.methodName == methodName));
        }

        static void RunInvokes()
        {
            List<Invocation> due = invocations.FindAll(i => i.due <= Time.now + TimeSlack);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
            foreach (Invocation i in due)
            {
                if (!invocations.Remove(i) || i.owner.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(i.owner.GetType(), i.methodName, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
                    continue;
                }
                CallMethod(m, i.owner, null);
            }
        }

        // ---- messages --------------------------------------------------------------------------

        /// <summary>The stand-in's own types (namespaces UnityEngine*, TMPro) declare no messages.</summary>
        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? string.Empty;
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal) || ns == "TMPro";
        }

        /// <summary>Finds an instance method by name and parameter count, public or private, in the
        /// type or its base classes (stopping at the stand-in's own classes).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methodCache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message if the component has it; exceptions are printed.</summary>
        static object CallMessage(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, 0);
            return m == null ? null : CallMethod(m, c, null);
        }

        static object CallMethod(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        /// <summary>Exceptions from game code are always printed to stderr, as Unity's console shows them.</summary>
        internal static void LogException(Exception e)
        {
            // The stand-in's own reflection frames are left out, as Unity's console shows only the game's.
            foreach (string line in e.ToString().Split('\n'))
            {
                string trimmed = line.TrimStart();
                if (trimmed.StartsWith("at System.Reflection.", StringComparison.Ordinal)
                    || trimmed.StartsWith("at UnityEngine.Host.", StringComparison.Ordinal))
                {
                    continue;
                }
                // Exceptions from game code are written straight to standard error here, without
                // passing through Debug, unlike Unity, where they reach the log as
                // Debug.LogException would.
                Console.Error.WriteLine(line.TrimEnd('\r'));
            }
        }
    }
}
