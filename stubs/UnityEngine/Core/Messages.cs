// Engine stand-in for Unity: finds a script's method by name, as Unity's messages and lifecycle calls do, and
// logs an exception thrown in one without stopping the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (s_cache.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            found = list.ToArray();
            s_cache[key] = found;
            return found;
        }

        static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo best = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                if (ps.Length == 0 && best == null) best = m;
            }
            if (best == null && value == null)
                foreach (MethodInfo m in methods) return m;
            return best;
        }

        /// <summary>Calls the named method with or without the value; returns what it returned.</summary>
        internal static object Call(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(Find(target.GetType(), name), value);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which does not exist");
                return null;
            }
            return Invoke(target, m, value);
        }

        static object Invoke(Object target, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }

        /// <summary>A lifecycle call; an IEnumerator result runs as a coroutine, as Unity does for Start.</summary>
        internal static void Lifecycle(Object target, string name)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) return;
            IEnumerator routine = Invoke(target, methods[0], null) as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb) mb.StartCoroutine(routine);
        }

        /// <summary>A message to every script on the object; true if one of them has the method.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb && Send(mb, name, value)) received = true;
            }
            return received;
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Pick(Find(mb.GetType(), name), value);
            if (m == null) return false;
            IEnumerator routine = Invoke(mb, m, value) as IEnumerator;
            if (routine != null && mb) mb.StartCoroutine(routine);
            return true;
        }
    }
}
