/*
 * Passes UI and network events from the code that raises them to the handlers registered for
 * them. A handler is kept with the object that registered it (a window, a manager, or none), and
 * UnRegistEvent drops every handler of one owner, which a window does when it closes. Handlers run
 * in the order they were registered, over a copy of the list, so a handler may register or
 * unregister others while an event is being delivered.
 */
using System.Collections.Generic;

public class EventManager : Singleton<EventManager>
{
    public delegate void VoidHandle(params object[] args);

    private class Entry
    {
        public object owner;
        public VoidHandle handler;
    }

    private Dictionary<UIEventType, List<Entry>> m_uiEvents = new Dictionary<UIEventType, List<Entry>>();
    private Dictionary<NetEventType, List<Entry>> m_netEvents = new Dictionary<NetEventType, List<Entry>>();

    public void RegistEvent(UIEventType type, object owner, VoidHandle handler)
    {
        Add(m_uiEvents, type, owner, handler);
    }

    public void RegistEvent(NetEventType type, VoidHandle handler)
    {
        Add(m_netEvents, type, null, handler);
    }

    public void RegistEvent(NetEventType type, object owner, VoidHandle handler)
    {
        Add(m_netEvents, type, owner, handler);
    }

    /// <summary>
    /// Drops every UI and network handler that owner registered.
    /// </summary>
    public void UnRegistEvent(object owner)
    {
        foreach (var list in m_uiEvents.Values)
        {
            list.RemoveAll(e => e.owner == owner);
        }
        foreach (var list in m_netEvents.Values)
        {
            list.RemoveAll(e => e.owner == owner);
        }
    }

    public void NotifyUIEvent(UIEventType type, params object[] args)
    {
        Notify(m_uiEvents, type, args);
    }

    public void NotifyEvent(NetEventType type, params object[] args)
    {
        Notify(m_netEvents, type, args);
    }

    private static void Add<TKey>(Dictionary<TKey, List<Entry>> events, TKey type, object owner, VoidHandle handler)
    {
        List<Entry> list;
        if (!events.TryGetValue(type, out list))
        {
            list = new List<Entry>();
            events.Add(type, list);
        }
        // The same handler of the same owner registered again (a manager set up twice) is kept once.
        if (list.Exists(e => e.owner == owner && e.handler == handler))
        {
            return;
        }
        list.Add(new Entry { owner = owner, handler = handler });
    }

    private static void Notify<TKey>(Dictionary<TKey, List<Entry>> events, TKey type, object[] args)
    {
        List<Entry> list;
        if (!events.TryGetValue(type, out list))
        {
            return;
        }
        foreach (var entry in list.ToArray())
        {
            if (list.Contains(entry))
            {
                entry.handler(args);
            }
        }
    }
}
