// Stand-in for TextMeshPro's TMPro_EventManager and FastAction: the global "text changed" event that
// text components raise each time their text mesh is rebuilt.
using System;
using System.Collections.Generic;

namespace TMPro
{
    /// <summary>Stand-in for TMPro.FastAction: a list of handlers (each added once) called in order.</summary>
    public class FastAction<A>
    {
        readonly List<Action<A>> _handlers = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            if (!_handlers.Contains(rhs)) _handlers.Add(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            _handlers.Remove(rhs);
        }

        public void Call(A a)
        {
            foreach (Action<A> h in _handlers.ToArray()) h(a);
        }

        internal void Clear()
        {
            _handlers.Clear();
        }
    }

    /// <summary>Stand-in for TMPro.TMPro_EventManager (only the text-changed event is used).</summary>
    public static class TMPro_EventManager
    {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();

        static TMPro_EventManager()
        {
            UnityEngine.EngineLoop.OnReset += TEXT_CHANGED_EVENT.Clear;
        }

        public static void ON_TEXT_CHANGED(UnityEngine.Object obj)
        {
            TEXT_CHANGED_EVENT.Call(obj);
        }
    }
}
