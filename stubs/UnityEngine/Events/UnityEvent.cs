// Stand-in for UnityEngine.Events (Unity engine): UnityEvent with runtime listeners (AddListener) and the
// persistent ones a scene wires (kept across Instantiate, re-pointed to the clone; RemoveAllListeners keeps them).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, MethodInfo>> persistent = new List<KeyValuePair<Object, MethodInfo>>();
        internal readonly List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() { runtime.Clear(); }

        /// <summary>Host-facing (what a scene's inspector wiring holds): a handler on a scene object, kept by Instantiate.</summary>
        protected void AddPersistent(Delegate call)
        {
            Object target = call.Target as Object;
            if (target == null) throw new ArgumentException("A persistent listener must be a method of a scene object.");
            persistent.Add(new KeyValuePair<Object, MethodInfo>(target, call.Method));
        }

        protected void Raise(params object[] args)
        {
            foreach (KeyValuePair<Object, MethodInfo> listener in persistent.ToArray())
            {
                Call(() => listener.Value.Invoke(listener.Key, listener.Value.GetParameters().Length == 0 ? null : args));
            }
            foreach (Delegate call in runtime.ToArray())
            {
                Call(() => call.DynamicInvoke(args));
            }
        }

        private static void Call(Action call)
        {
            try { call(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>A copy for a cloned object: persistent listeners re-pointed through map, runtime ones dropped.</summary>
        internal UnityEventBase CloneWith(Func<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<Object, MethodInfo> listener in persistent)
            {
                copy.persistent.Add(new KeyValuePair<Object, MethodInfo>(map(listener.Key), listener.Value));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
        public void Invoke() { Raise(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call); }
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
        public void Invoke(T0 arg0) { Raise(arg0); }
    }
}
