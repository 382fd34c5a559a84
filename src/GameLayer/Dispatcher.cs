/*
 * The game's older event bus: listeners subscribe to an EventId with a priority and get every
 * EventInfo sent with that id. Listeners with the lower priority number are called first; equal
 * priorities keep the order of subscription. Events sent to others go to the other clients of a
 * networked battle only, never to the listeners of this client.
 */
using System.Collections.Generic;

public static class Dispatcher
{
    public enum EventTargetType
    {
        Local,
        ToOthers
    }

    public delegate void EventSubscribeHandler(EventId id, EventInfo info);

    private class Listener
    {
        public EventSubscribeHandler handler;
        public int priority;
    }

    private static readonly Dictionary<EventId, List<Listener>> listeners = new Dictionary<EventId, List<Listener>>();

    public static void Subscribe(EventId id, EventSubscribeHandler handler, int priority = 0)
    {
        List<Listener> list;

        if (!listeners.TryGetValue(id, out list))
        {
            list = new List<Listener>();
            listeners.Add(id, list);
        }

        int index = list.Count;

        while (index > 0 && list[index - 1].priority > priority)
        {
            index--;
        }

        list.Insert(index, new Listener { handler = handler, priority = priority });
    }

    public static void Unsubscribe(EventId id, EventSubscribeHandler handler)
    {
        List<Listener> list;

        if (!listeners.TryGetValue(id, out list))
        {
            return;
        }

        list.RemoveAll(listener => listener.handler == handler);
    }

    /// <summary>
    /// Calls the listeners subscribed at the time of sending. The owner is the player the event
    /// concerns (0 when none); it only matters to the other clients.
    /// </summary>
    public static void Send(EventId id, EventInfo info = null, EventTargetType target = EventTargetType.Local, int owner = 0)
    {
        if (target != EventTargetType.Local)
        {
            return;
        }

        List<Listener> list;

        if (!listeners.TryGetValue(id, out list) || list.Count == 0)
        {
            return;
        }

        foreach (Listener listener in list.ToArray())
        {
            if (list.Contains(listener))
            {
                listener.handler(id, info);
            }
        }
    }
}
