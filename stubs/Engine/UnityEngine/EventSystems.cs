// Stand-in for UnityEngine.EventSystems (the engine is not on these machines): the current EventSystem,
// pointer event data and ExecuteEvents.Execute, which sends an event to the handlers on a GameObject.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : Behaviour
    {
        static EventSystem active;
        // The EventSystem component of the scene (the first one added), or null when there is none.
        public static EventSystem current
        {
            get { return active ? active : null; }
            set { active = value; }
        }
        public EventSystem() { if (!active) active = this; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, d) => h.OnPointerClick(d as PointerEventData); }
        }

        // Calls the event on every enabled component of an active target that handles it; true if any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.enabled) continue;
                handled = true;
                try { functor(handler, eventData); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            return handled;
        }
    }
}
