using System;
using System.Collections.Generic;

/// <summary>
/// Named events with one object argument.
/// </summary>
public static class EventManager
{
    private static readonly Dictionary<string, List<Action<object>>> dicEvent = new Dictionary<string, List<Action<object>>>();

    public static void Add(string eventName, Action<object> handler)
    {
        List<Action<object>> list;
        if (!dicEvent.TryGetValue(eventName, out list))
        {
            list = new List<Action<object>>();
            dicEvent[eventName] = list;
        }
        // A handler is kept once, so a second Add does not make it run twice.
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public static void Remove(string eventName, Action<object> handler)
    {
        List<Action<object>> list;
        if (dicEvent.TryGetValue(eventName, out list))
        {
            list.Remove(handler);
        }
    }

    public static void Call(string eventName, object value = null)
    {
        List<Action<object>> list;
        if (!dicEvent.TryGetValue(eventName, out list))
        {
            return;
        }
        // Runs over a copy: handlers added during the call wait for the next one, and handlers
        // removed during the call are skipped.
        Action<object>[] handlers = list.ToArray();
        for (int i = 0; i < handlers.Length; i++)
        {
            if (list.Contains(handlers[i]))
            {
                handlers[i](value);
            }
        }
    }
}
