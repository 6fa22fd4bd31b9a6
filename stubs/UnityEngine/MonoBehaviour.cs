// Stand-in for the Unity engine (UnityEngine.dll): MonoBehaviour (coroutines), the yield
// instructions and Time. The messages (Awake, Start, Update, ...) are called by Engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Method(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (isAsset || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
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
            // Any non-negative value is kept here, even above 100; Unity accepts a time scale only
            // from 0 to 100.
            set { if (value >= 0f) scale = value; else Debug.LogError("Time.timeScale can't be negative."); }
        }
    }
}
