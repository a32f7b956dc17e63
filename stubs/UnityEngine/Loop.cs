// Stand-in for part of the Unity engine: the player loop (driven by the host one frame at a time), Time,
// Input, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // The host's handle on the engine: it advances frames and delivers application events.
    public static class PlayerLoop
    {
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> updaters = new List<Action>();
        static readonly List<Action> posted = new List<Action>();
        static double fixedTime;

        // One frame of `seconds` real time: posted actions, Start, FixedUpdate, triggers, Update,
        // coroutines, updaters (DOTween), then the objects destroyed during the frame.
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Action[] actions;
            lock (posted)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (Action a in actions) Run(a);
            for (int pass = 0; pass < 10; pass++)
            {
                Behaviour[] pending = Scripts().Where(b => b.enabledState && !b.started).ToArray();
                if (pending.Length == 0) break;
                foreach (Behaviour b in pending)
                {
                    if (!b.enabledState || b.started) continue;
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
            fixedTime += Time.deltaTime;
            Time.inFixed = true;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Call("FixedUpdate");
            }
            Time.inFixed = false;
            // No simulated time passes while paused (timeScale 0), so no trigger contacts either.
            if (Time.deltaTime > 0) Collider.TriggerPass();
            Call("Update");
            Coroutines.Tick();
            foreach (Action a in updaters.ToArray()) Run(a);
            FlushDestroyed();
        }

        internal static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) Object.DestroyNow(o);
            }
        }

        // Every script on a live object, objects in creation order.
        internal static Behaviour[] Scripts() { return Object.Live.SelectMany(g => g.comps).OfType<Behaviour>().ToArray(); }

        static void Call(string message)
        {
            foreach (Behaviour b in Scripts()) if (b.enabledState && b.started && !b.destroyed) Messages.Send(b, message);
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in Scripts()) if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Messages.Send(b, message, args);
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void AddUpdater(Action update) { updaters.Add(update); }
        // Runs at the start of the next frame (for callbacks from other threads or from native stand-ins).
        internal static void Post(Action action) { lock (posted) posted.Add(action); }

        public static void SendFocus(bool hasFocus) { Broadcast("OnApplicationFocus", hasFocus); }
        public static void SendPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void Quit() { Broadcast("OnApplicationQuit"); }

        // Destroys every live object (OnDisable/OnDestroy) and clears frame state, for a fresh scene in
        // the same process. Updaters stay registered: DOTween registers once and drops tweens whose targets are gone.
        public static void Reset()
        {
            Coroutines.Clear();
            foreach (GameObject g in GetRootObjects()) Object.DestroyNow(g);
            FlushDestroyed();
            lock (posted) posted.Clear();
            fixedTime = 0;
            Time.Reset();
            Input.ClearTouches();
            Input.mousePosition = Vector3.zero;
        }

        public static GameObject[] GetRootObjects() { return Object.Live.Where(g => g.transform.parentT == null).ToArray(); }
    }

    public static class Time
    {
        static float delta;
        internal static bool inFixed;
        internal static double now;

        // Inside FixedUpdate this is the fixed step, as in Unity.
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)now; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            delta = seconds * timeScale;
            now += delta;
        }

        internal static void Reset()
        {
            delta = unscaledDeltaTime = 0;
            now = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    // What the host's finger does; the host sets it before each frame.
    public static class Input
    {
        static Touch touch;
        public static int touchCount { get; private set; }
        public static Vector3 mousePosition { get; set; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return touch;
        }

        // One finger from now on, in this phase at this screen point (also the mouse position).
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touch = new Touch { phase = phase };
            touchCount = 1;
            mousePosition = position;
        }

        public static void ClearTouches() { touchCount = 0; }
    }

    public class YieldInstruction { }

    // Waits in scaled game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Something that finishes later (resources, web requests); a coroutine yielding it resumes once isDone.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        // Runs the routine up to its first yield now, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; c.done = true; }
                if (c.done) break;
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
                return;
            }
            c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.resumeAt - 1e-5;
                case AsyncOperation a: return a.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void Tick()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
                else if (Ready(c)) Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopAll(MonoBehaviour owner) { foreach (Coroutine c in running) if (ReferenceEquals(c.owner, owner)) c.done = true; }
        internal static void Clear() { foreach (Coroutine c in running) c.done = true; running.Clear(); }
    }
}
