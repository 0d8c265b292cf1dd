// Engine stand-in for Unity: coroutines and what they wait on, resumed by the frame loop on the frame clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_done;
        public bool isDone { get { return m_done; } }
        public virtual float progress { get { return m_done ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() { m_done = true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Scheduler.Phase m_phase;
        internal int m_frame;
        internal float m_until;
        internal object m_waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            m_owner = owner;
            m_root = root;
            m_methodName = methodName;
            m_stack.Push(root);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }
    }

    internal static class Scheduler
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static void Clear() { s_running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine(owner, routine, methodName);
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (owner ? owner.name : "null") + "' is inactive!");
                c.m_done = true;
                return c;
            }
            owner.m_coroutines.Add(c);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done || !c.m_owner) { Finish(c); continue; }
                if (c.m_phase != phase || Engine.FrameCount < c.m_frame || Time.time < c.m_until) continue;
                if (c.m_waitOn != null && Waiting(c.m_waitOn)) continue;
                Advance(c);
            }
        }

        static bool Waiting(object on)
        {
            Coroutine inner = on as Coroutine;
            if (inner != null) return !inner.m_done;
            AsyncOperation op = on as AsyncOperation;
            if (op != null) return !op.isDone;
            WWW www = on as WWW;
            if (www != null) return !www.isDone;
            CustomYieldInstruction custom = on as CustomYieldInstruction;
            return custom != null && custom.keepWaiting;
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_running.Remove(c);
            c.m_owner.m_coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_owner);
                    Finish(c);
                    return;
                }
                if (c.m_done) { Finish(c); return; }
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object current = top.Current;
                c.m_phase = Phase.Update;
                c.m_frame = Engine.FrameCount + 1;
                c.m_until = 0f;
                c.m_waitOn = null;
                if (current is WaitForSeconds) c.m_until = Time.time + ((WaitForSeconds)current).m_Seconds;
                else if (current is WaitForEndOfFrame) { c.m_phase = Phase.EndOfFrame; c.m_frame = Engine.FrameCount; }
                else if (current is WaitForFixedUpdate) c.m_phase = Phase.FixedUpdate;
                else if (current is Coroutine || current is AsyncOperation || current is WWW || current is CustomYieldInstruction)
                {
                    c.m_waitOn = current;
                    c.m_frame = Engine.FrameCount;
                    if (!Waiting(current)) continue;
                }
                else if (current is IEnumerator)
                {
                    c.m_stack.Push((IEnumerator)current);
                    continue;
                }
                return;
            }
        }
    }
}
