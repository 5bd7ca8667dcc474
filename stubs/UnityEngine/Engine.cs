// Stand-in for Unity's player loop (plain .NET replacement; no Unity here): lifecycle messages by
// name, coroutines, Invoke, deferred Destroy, scene loading and the frame step the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int deferDepth;
        internal static event Action FixedStep;
        internal static event Action FrameEnd;

        class PendingInvoke { public MonoBehaviour owner; public string name; public float due; }

        internal static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            deferDepth = 0;
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static bool IsLive(GameObject go)
        {
            if (deferDepth > 0 || go == null || !go.activeInHierarchy) return false;
            GameObject root = go.transform.root.gameObject;
            return !root.isAsset && roots.Contains(root);
        }

        // Brings every behaviour under go in line with its activation: Awake, OnEnable, OnDisable.
        internal static void SyncTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) SyncBehaviour(mb);
                else if (c is Animator animator && !animator.destroyed) animator.Sync(IsLive(go));
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        static void SyncBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool live = IsLive(mb.gameObject);
            if (live)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    mb.onUpdate = Action(mb, "Update");
                    mb.onLateUpdate = Action(mb, "LateUpdate");
                    mb.onFixedUpdate = Action(mb, "FixedUpdate");
                    Send(mb, "Awake");
                    if (mb.destroyed || !IsLive(mb.gameObject)) return;
                }
                if (mb.enabled && !mb.enableSent)
                {
                    mb.enableSent = true;
                    if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb);
                    Send(mb, "OnEnable");
                }
                else if (!mb.enabled && mb.enableSent)
                {
                    mb.enableSent = false;
                    Send(mb, "OnDisable");
                }
            }
            else
            {
                if (mb.awoken && !mb.gameObject.activeInHierarchy) StopCoroutines(mb);
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Send(mb, "OnDisable");
                }
            }
        }

        static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        static Action Action(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            return m == null ? null : (Action)m.CreateDelegate(typeof(Action), mb);
        }

        internal static bool HasMethod(MonoBehaviour mb, string name, int argc) { return Find(mb.GetType(), name, argc) != null; }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // A message to every behaviour on an active object, enabled or not (OnApplicationPause).
        internal static void SendToAll(string name, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && IsLive(mb.gameObject)) Send(mb, name, args);
        }

        static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.isAsset)
                    foreach (T found in root.GetComponentsInChildren<T>(false)) yield return found;
        }

        // ---- the frame ----

        internal static void Frame()
        {
            float dt = EngineHost.FrameTime;
            Time.frameCount++;
            Time.time += dt;
            Time.deltaTime = dt;
            Input.BeginFrame();
            RunStarts();
            Time.fixedAccumulator += dt;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Ready()) if (mb.onFixedUpdate != null && Ready(mb)) Call(mb.onFixedUpdate);
                Physics.Step();
                FixedStep?.Invoke();
                Time.deltaTime = dt;
            }
            RunStarts();
            foreach (MonoBehaviour mb in Ready()) if (mb.onUpdate != null && Ready(mb)) Call(mb.onUpdate);
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in Ready()) if (mb.onLateUpdate != null && Ready(mb)) Call(mb.onLateUpdate);
            RunDestroys();
            SceneManager.ProcessPending();
            FrameEnd?.Invoke();
            Input.EndFrame();
        }

        static MonoBehaviour[] Ready() { return behaviours.ToArray(); }

        static bool Ready(MonoBehaviour mb)
        {
            return mb.started && mb.enableSent && !mb.destroyed && mb.enabled && IsLive(mb.gameObject);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour mb = startQueue[0];
                startQueue.RemoveAt(0);
                if (mb.started || mb.destroyed || !mb.enableSent) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(new PendingInvoke { owner = owner, name = name, due = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.due <= Time.time + 1e-5f);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (PendingInvoke i in due)
            {
                if (!invokes.Remove(i)) continue;
                if (!i.owner.destroyed) Send(i.owner, i.name);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.FindAll(c => c.owner == (object)owner)) co.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = current;
                co.yieldFrame = Time.frameCount;
                co.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
        }

        static bool CanResume(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _: return Time.time + 1e-5f >= co.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return Time.frameCount > co.yieldFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (CanResume(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float at)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time + 1e-5f) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                roots.Remove(go);
                Teardown(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb) Unload(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Teardown(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Teardown(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Unload(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        static void Unload(MonoBehaviour mb)
        {
            if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
            if (mb.awoken) Send(mb, "OnDestroy");
            StopCoroutines(mb);
            CancelInvoke(mb, null);
            mb.destroyed = true;
            behaviours.Remove(mb);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeAt;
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

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        internal static float fixedAccumulator;
    }

    // What the host's part (and the tests) use to play Unity's role: build scenes and prefabs, step
    // frames, feed input. Not part of Unity's API.
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;
        public static readonly List<string> Log = new List<string>();
        public static bool EchoLog;
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) { SceneManager.builders[name] = build; }

        // Builds objects with lifecycle messages held back until the end of the build.
        public static void Build(Action build)
        {
            Engine.deferDepth++;
            try { build(); }
            finally
            {
                Engine.deferDepth--;
                if (Engine.deferDepth == 0)
                    foreach (GameObject root in Engine.roots.ToArray()) Engine.SyncTree(root);
            }
        }

        // Takes a built object out of the scene as a prefab asset: it gets no messages and is not found.
        public static GameObject MakePrefab(GameObject go)
        {
            go.isAsset = true;
            Engine.RemoveRoot(go);
            return go;
        }

        public static void Step() { Engine.Frame(); }

        public static void Step(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Engine.Frame(); }

        public static void RunFor(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end && !QuitRequested) Engine.Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end || QuitRequested) return false;
                Engine.Frame();
            }
            return true;
        }

        // Runs frames until Application.Quit, or for at most maxFrames.
        public static void Run(int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++) Engine.Frame();
        }

        // Clears the world, time, input, logs and the quit flag (PlayerPrefs are reloaded from disk).
        public static void Reset()
        {
            Engine.Reset();
            Time.time = 0f;
            Time.frameCount = 0;
            Time.fixedAccumulator = 0f;
            QuitRequested = false;
            Log.Clear();
            Input.Clear();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Physics.Reset();
            ResetHooks?.Invoke();
        }

        internal static event Action ResetHooks;

        // The app goes to the background (true) or comes back (false), as on a phone.
        public static void ApplicationPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
        public static void SetMousePosition(Vector3 position) { Input.mousePositionValue = position; }
    }
}
