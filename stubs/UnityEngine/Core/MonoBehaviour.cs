// Engine stand-in for Unity, written from the game's callers: script components. The engine calls their
// Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnDisable/OnDestroy by name, and runs their coroutines
// and Invoke calls on the frame clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal readonly List<Invocation> m_invocations = new List<Invocation>();
        internal bool m_awoken, m_started, m_enabledCalled;

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Messages.Call(this, methodName, value);
            return Scheduler.Start(this, result as IEnumerator, methodName);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_methodName == methodName) c.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            m_invocations.Add(new Invocation(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_invocations.Add(new Invocation(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke() { m_invocations.Clear(); }

        public void CancelInvoke(string methodName) { m_invocations.RemoveAll(i => i.methodName == methodName); }

        public bool IsInvoking() { return m_invocations.Count > 0; }

        public bool IsInvoking(string methodName) { return m_invocations.Exists(i => i.methodName == methodName); }

        public static void print(object message) { Debug.Log(message); }

        internal sealed class Invocation
        {
            public readonly string methodName;
            public float time;
            public readonly float repeatRate;

            public Invocation(string methodName, float time, float repeatRate)
            {
                this.methodName = methodName;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }
    }
}
