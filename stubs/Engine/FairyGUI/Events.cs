// Stand-in for FairyGUI's event types (EventListener, EventContext, EventCallback0/1): the UI library is not
// on these machines. A listener keeps its callbacks in order; Call runs them with a context naming the sender.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    public class EventContext
    {
        public object sender;
        public object data;
    }

    public class EventListener
    {
        readonly object _owner;
        readonly List<Delegate> _callbacks = new List<Delegate>();
        internal Action<EventContext> after; // runs after the callbacks (a list hears its items' clicks)

        public EventListener(object owner, string type) { _owner = owner; }

        // The EventCallback1 forms are extensions (EventListenerWithContext) so that `delegate { }`, which fits
        // both delegate types, picks this one instead of being ambiguous.
        public void Add(EventCallback0 callback) { AddCallback(callback); }
        // A callback already added is not added twice (it moves to the end), as in FairyGUI.
        internal void AddCallback(Delegate callback) { if (callback != null) { _callbacks.Remove(callback); _callbacks.Add(callback); } }
        public void Clear() { _callbacks.Clear(); }

        public void Call() { Call(null); }

        public void Call(object data)
        {
            var context = new EventContext { sender = _owner, data = data };
            foreach (Delegate d in _callbacks.ToArray())
            {
                if (d is EventCallback0 c0) c0();
                else ((EventCallback1)d)(context);
            }
            after?.Invoke(context);
        }
    }

    public static class EventListenerWithContext
    {
        public static void Set(this EventListener l, EventCallback1 callback) { l.Clear(); l.AddCallback(callback); }
    }
}
