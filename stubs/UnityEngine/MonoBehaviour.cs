// Stand-in for UnityEngine's MonoBehaviour (Unity engine, not available here): the base of scripts.
// The engine finds the message methods (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationPause) by name, private ones too, and calls them in Unity's order from
// EngineHost. Coroutines and InvokeRepeating run on the host's frames.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledState;

        /// <summary>Runs the routine at once up to its first yield, then on the frames as its yields ask.
        /// Refused (logged, null) when the object is not active, as in Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        /// <summary>Starts the named method of this script (one without parameters returning IEnumerator).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError(string.Format("Coroutine '{0}' couldn't be started!", methodName));
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", name));
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            EngineHost.AddCoroutine(co);
            co.Resume();
            return co;
        }

        /// <summary>Stops the coroutines this script started by that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }

        /// <summary>Calls the named method after <paramref name="time"/> seconds, then every
        /// <paramref name="repeatRate"/> seconds of game time, until the script is destroyed.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f) throw new ArgumentException("Invoke repeat rate has to be larger than 0.00001F");
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError(string.Format("Trying to Invoke method: {0}.{1} couldn't be called.", GetType().Name, methodName));
                return;
            }
            EngineHost.AddInvoke(this, m, Time.now + time, repeatRate);
        }
    }
}
