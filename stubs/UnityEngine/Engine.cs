// Stand-in for the Unity engine's player loop: scene loading, the messages it sends to scripts by name
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnApplicationPause, OnApplicationQuit),
// coroutines and the physics step. EngineHost is the host-facing part (not Unity API) that the start and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host-facing calls (not Unity API): what Unity's player does around the game's scripts.</summary>
    public static class EngineHost
    {
        /// <summary>Builds a scene: scripts added inside build get Awake/OnEnable only when it returns, as after a scene load.</summary>
        public static void LoadScene(Action build)
        {
            Engine.loading = true;
            try { build(); }
            finally { Engine.loading = false; }
            foreach (GameObject go in new List<GameObject>(Engine.objects))
            {
                if (go.transform.parent == null && go.InScene && go.activeSelf) Engine.Awaken(go);
            }
        }

        /// <summary>Keeps a tree aside as a prefab: it gets no messages and no physics; Instantiate clones it into the scene.</summary>
        public static void MakePrefab(GameObject root) { root.isPrefab = true; }

        /// <summary>Runs one frame of deltaTime seconds: Start, FixedUpdate with the physics steps, Update, coroutines, LateUpdate.</summary>
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime, null); }

        /// <summary>
        /// The same, with the host's UI events (a button's click) run first in the frame, as Unity's
        /// event system does; what they switch on gets its first Update in the next frame.
        /// </summary>
        public static void Frame(float deltaTime, Action events) { Engine.Frame(deltaTime, events); }

        public static void ApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
        public static void ApplicationQuit() { Engine.Broadcast("OnApplicationQuit"); }

        /// <summary>Forgets every object, script, body and input state, for a fresh scene.</summary>
        public static void Reset() { Engine.Reset(); }
    }

    internal static class Engine
    {
        internal static bool loading;
        private static bool inEvents;
        internal static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<SpringJoint2D> joints = new List<SpringJoint2D>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static float fixedTime;

        internal static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            joints.Clear();
            frameCount = 0;
            fixedTime = 0f;
            loading = false;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
        }

        internal static void Register(Component component)
        {
            if (component is Transform && !objects.Contains(component.gameObject)) objects.Add(component.gameObject);
            if (component is Collider2D) colliders.Add((Collider2D)component);
            if (component is Rigidbody2D) bodies.Add((Rigidbody2D)component);
            if (component is SpringJoint2D) joints.Add((SpringJoint2D)component);
        }

        internal static void OnComponentAdded(Component component)
        {
            Register(component);
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null && !loading && component.gameObject.InScene && component.gameObject.activeInHierarchy) Awaken(mb);
        }

        /// <summary>A tree made by Instantiate: its scripts wake once all of its fields are in place.</summary>
        internal static void OnTreeCreated(GameObject root)
        {
            foreach (Component component in root.GetComponentsInChildren<Component>(true)) Register(component);
            if (!loading && root.InScene && root.activeInHierarchy) Awaken(root);
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component component in new List<Component>(go.components))
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null) Awaken(mb);
            }
            foreach (Transform child in new List<Transform>(go.transform.children)) Awaken(child.gameObject);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Send(mb, "Awake");
            }
            if (!mb.enabledNotified && mb.isActiveAndEnabled)
            {
                mb.enabledNotified = true;
                if (inEvents) mb.enabledFrame = frameCount;
                Send(mb, "OnEnable");
            }
        }

        private static void Sleep(GameObject go)
        {
            foreach (Component component in new List<Component>(go.components))
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb == null) continue;
                mb.coroutines.Clear();
                if (mb.enabledNotified)
                {
                    mb.enabledNotified = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in new List<Transform>(go.transform.children))
            {
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
            }
        }

        internal static void OnActiveChanged(GameObject go, bool becameActive)
        {
            if (loading || !go.InScene) return;
            if (becameActive) Awaken(go);
            else Sleep(go);
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || loading || !mb.awoken || !mb.gameObject.activeInHierarchy || !mb.gameObject.InScene) return;
            if (mb.enabled && !mb.enabledNotified)
            {
                mb.enabledNotified = true;
                if (inEvents) mb.enabledFrame = frameCount;
                Send(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enabledNotified)
            {
                mb.enabledNotified = false;
                Send(mb, "OnDisable");
            }
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return mb.isActiveAndEnabled && mb.gameObject.InScene;
        }

        internal static void Frame(float deltaTime, Action events)
        {
            frameCount++;
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            if (events != null)
            {
                inEvents = true;
                try { events(); }
                finally { inEvents = false; }
            }

            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !IsLive(mb) || mb.enabledFrame == frameCount) continue;
                    mb.started = true;
                    startedAny = true;
                    Send(mb, "Start");
                }
            }

            fixedTime += Time.deltaTime;
            // At most five fixed steps run in one frame, unlike Unity, which limits catch-up
            // through Time.maximumDeltaTime rather than a step count.
            for (int step = 0; fixedTime >= Time.fixedDeltaTime && step < 5; step++)
            {
                fixedTime -= Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            // Any backlog larger than one fixed step is dropped here. Unity keeps the remainder of
            // its capped time for later frames.
            if (fixedTime > Time.fixedDeltaTime) fixedTime = 0f;

            Each("Update");
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.coroutines.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (Coroutine coroutine in mb.coroutines.ToArray())
                {
                    if (frameCount < coroutine.resumeFrame || Time.time < coroutine.resumeAt) continue;
                    if (!Step(mb, coroutine)) mb.coroutines.Remove(coroutine);
                }
            }
            Each("LateUpdate");
            Input.EndFrame();
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && IsLive(mb) && mb.enabledFrame != frameCount) Send(mb, message);
            }
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        internal static bool Step(MonoBehaviour mb, Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            // Only WaitForSeconds delays a coroutine in this stub. Any other yielded value, such
            // as a nested coroutine, WaitForFixedUpdate or WaitForEndOfFrame, resumes it on the
            // next frame after Update. Unity instead waits for the nested coroutine to end or for
            // the named point in the frame.
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeFrame = frameCount + 1;
            coroutine.resumeAt = wait != null ? Time.time + wait.seconds : 0f;
            return true;
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.gameObject.InScene) Send(mb, message, args);
            }
        }

        /// <summary>Calls a script's message method by name, private ones too; an exception is logged, as Unity does.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            string key = type.FullName + ":" + message + ":" + argCount;
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length == argCount) { found = method; break; }
                }
                if (found != null) break;
            }
            messages[key] = found;
            return found;
        }
    }
}
