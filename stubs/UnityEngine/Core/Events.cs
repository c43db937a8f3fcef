// Stand-in for the game engine (UnityEngine): UnityEngine.Events (UnityAction, UnityEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();

        internal UnityEventBase Copy(IDictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in calls)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                {
                    r = Delegate.Combine(r, x.Target is Object t && map.TryGetValue(t, out var n) ? Delegate.CreateDelegate(x.GetType(), n, x.Method) : x);
                }
                copy.calls.Add(r);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }
}
