// Stand-in for the Unity engine (UnityEngine.dll): MonoBehaviour (coroutines, Invoke), the yield
// instructions and Time. The messages (Awake, Start, Update, ...) are called by Engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Method(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (isAsset || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, method = methodName };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) => Stop(c => ReferenceEquals(c.routine, routine));
        public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
        public void StopAllCoroutines() => Stop(c => true);
        void Stop(Predicate<Coroutine> match)
        {
            foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && match(c)) c.done = true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Engine.Method(GetType(), methodName) == null) Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called.");
            else Engine.AddTimer(this, () => Engine.Call(this, methodName), time, repeatRate, methodName);
        }
        public void CancelInvoke() => Engine.CancelTimers(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelTimers(this, methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done, endOfFrame;
        internal int frame;
        internal double until;
        internal Coroutine child;

        internal void Step()
        {
            bool more = false;
            Engine.Guard(() => more = routine.MoveNext());
            if (!more || done) done = true;
            else Engine.Wait(this, routine.Current);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        static float scale = 1f;
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float timeScale
        {
            get => scale;
            set { if (value >= 0f) scale = value; else Debug.LogError("Time.timeScale can't be negative."); }
        }
    }
}
