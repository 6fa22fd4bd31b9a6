// Stand-in for the Unity engine (UnityEngine.dll): the frame driver, which Unity's player loop
// does in a real game. Engine is the stand-in's own class (not Unity API): the host and tests
// call it to run frames in simulated time, build prefabs and reset between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Simulated seconds per frame (unscaled).</summary>
        public static float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static List<Action> nextFrame = new List<Action>();
        internal static int assetDepth, suspend, frameCount;
        internal static double time, unscaledTime;
        internal static float deltaTime;
        static bool inFrame, inEndOfFrame;
        internal static string pendingScene;

        /// <summary>While the returned scope is open, every GameObject created (and its components)
        /// is an asset, as a prefab is: no lifecycle messages, not found, kept across scene loads.</summary>
        public static IDisposable AssetScope()
        {
            assetDepth++;
            return new Scope();
        }
        sealed class Scope : IDisposable
        {
            bool closed;
            public void Dispose() { if (!closed) { closed = true; assetDepth--; } }
        }

        /// <summary>Runs frames until <paramref name="seconds"/> of simulated unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            var end = unscaledTime + seconds - 1e-6;
            while (unscaledTime < end) Frame();
        }

        /// <summary>Runs one frame: pending scene load, Start, Update, coroutines, the services'
        /// answers, LateUpdate, end of frame (WaitForEndOfFrame, deferred Destroy).</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                frameCount++;
                deltaTime = FrameTime * Time.timeScale;
                unscaledTime += FrameTime;
                time += deltaTime;
                if (pendingScene != null) SceneManager.Load();
                var live = Behaviours();
                foreach (var b in live)
                    if (b.enabledState && !b.started)
                    {
                        b.started = true;
                        if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                    }
                foreach (var b in live) if (b.enabledState && b.started) Call(b, "Update");
                foreach (var c in coroutines.ToArray())
                    if (!c.done && !c.endOfFrame && frameCount >= c.frame && (c.child == null || c.child.done)
                        && time >= c.until) c.Step();
                var actions = nextFrame;
                nextFrame = new List<Action>();
                foreach (var action in actions) Guard(action);
                foreach (var b in live) if (b.enabledState && b.started) Call(b, "LateUpdate");
                inEndOfFrame = true;
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.endOfFrame && frameCount >= c.frame) c.Step();
                while (toDestroy.Count > 0)
                {
                    var o = toDestroy[0];
                    toDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
                coroutines.RemoveAll(c => c.done);
            }
            finally { inFrame = inEndOfFrame = false; }
        }

        /// <summary>Destroys every object (scene, DontDestroyOnLoad and assets), drops pending
        /// scene loads and coroutines, sets time back to 0 and clears sceneLoaded.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            foreach (var go in gameObjects.ToArray()) DestroyNow(go);
            gameObjects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            nextFrame.Clear();
            pendingScene = null;
            SceneManager.ResetState();
            Resources.cache.Clear();
            PlayerPrefs.loadedPath = null;
            assetDepth = suspend = frameCount = 0;
            time = unscaledTime = 0;
            deltaTime = 0;
            Time.timeScale = 1f;
            Purchasing.StandardPurchasingModule.paid.Clear();
            Advertisements.Advertisement.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        }

        static List<MonoBehaviour> Behaviours() =>
            gameObjects.Where(g => !g.destroyed && !g.isAsset).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        // ---- lifecycle ----

        internal static void SyncTree(GameObject go)
        {
            if (suspend > 0 || go.isAsset || go.destroyed) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) Sync(b);
            foreach (var child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        // Brings a behaviour's messages in line with its state: Awake the first time its
        // GameObject is active, OnEnable/OnDisable as it becomes active and enabled or stops being so.
        internal static void Sync(MonoBehaviour b)
        {
            if (suspend > 0 || b.isAsset || b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed) return;
                active = b.gameObject.activeInHierarchy;
            }
            bool on = active && b.enabledField;
            if (on && !b.enabledState) { b.enabledState = true; Call(b, "OnEnable"); }
            else if (!on && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
            if (!active) b.StopAllCoroutines();
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsAbstract);
            return messages[(type, name)] = m;
        }

        // Calls a message by name; an exception is logged and the frame goes on, as in Unity.
        internal static object Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            object result = null;
            if (m != null) Guard(() => result = m.Invoke(b, null));
            return result;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogError(e); }
        }

        // ---- destruction ----

        internal static void DestroyLater(Object o)
        {
            if (inFrame) { if (!toDestroy.Any(x => ReferenceEquals(x, o))) toDestroy.Add(o); }
            else DestroyNow(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Component>(true);
                var behaviours = tree.OfType<MonoBehaviour>().ToArray();
                foreach (var b in behaviours) if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                foreach (var b in behaviours) if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
                if (go.destroyed) return;
                go.transform.parentT?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
                foreach (var c in tree) Forget(c);
                foreach (var t in tree.OfType<Transform>()) t.gameObject.destroyed = true;
                gameObjects.RemoveAll(g => g.destroyed);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                    if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
                }
                c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
                Forget(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) b.StopAllCoroutines();
        }

        // ---- coroutines ----

        internal static void Wait(Coroutine c, object y)
        {
            c.frame = frameCount + 1;
            c.until = double.MinValue;
            c.child = null;
            c.endOfFrame = false;
            switch (y)
            {
                case WaitForSeconds w: c.until = time + w.seconds; break;
                case WaitForEndOfFrame _: c.endOfFrame = true; c.frame = inFrame && !inEndOfFrame ? frameCount : frameCount + 1; break;
                case Coroutine child: c.child = child; break;
                case IEnumerator routine: c.child = c.owner.StartCoroutine(routine); break;
            }
        }

        // Runs an action in the next frame, whatever the time scale (the outside services' answers).
        internal static void NextFrame(Action action) => nextFrame.Add(action);
    }
}
