/*
 * A lazily created singleton maps each event name to a list of callbacks. AddGUIEventListener
 * appends to that list, and NotifyGUIEvent calls each callback in registration order with the
 * event name and an optional payload.
 */
using System.Collections.Generic;

public delegate void GUIListenerDelegate<T>(string eventType, T data);
public delegate void ListenerDelegate<T>(int event_type, T data);

public class GUIManager
{
    private static GUIManager m_sInstance;

    private Dictionary<string, List<GUIListenerDelegate<object>>> listenersDelegate;

    public static GUIManager Instance
    {
        get
        {
            if (m_sInstance == null)
            {
                m_sInstance = new GUIManager();
                m_sInstance.Initialize();
            }
            return m_sInstance;
        }
    }

    private void Initialize()
    {
        listenersDelegate = new Dictionary<string, List<GUIListenerDelegate<object>>>();
    }

    public void AddGUIEventListener(string eventType, GUIListenerDelegate<object> listener)
    {
        // Duplicates are not filtered, so registering the same delegate twice makes it run twice
        // per notification.
        if (listenersDelegate.ContainsKey(eventType))
        {
            listenersDelegate[eventType].Add(listener);
        }
        else
        {
            List<GUIListenerDelegate<object>> listeners = new List<GUIListenerDelegate<object>>();
            listeners.Add(listener);
            listenersDelegate.Add(eventType, listeners);
        }
    }

    public void RemoveGUIEventListener(string eventType, GUIListenerDelegate<object> listener)
    {
        if (listenersDelegate.ContainsKey(eventType))
        {
            if (listenersDelegate[eventType].Contains(listener))
            {
                // List.Remove drops only the first matching entry. An emptied list stays in the
                // dictionary.
                listenersDelegate[eventType].Remove(listener);
            }
        }
    }

    public void RemoveAllGUIEventListener()
    {
        listenersDelegate.Clear();
    }

    public void NotifyGUIEvent(string eventType, object obj = null)
    {
        // Event names with no registered listeners are ignored.
        if (listenersDelegate.ContainsKey(eventType))
        {
            List<GUIListenerDelegate<object>> listeners = listenersDelegate[eventType];
            // Callbacks must not add or remove listeners for this same event while it is being
            // notified. Changing a List during foreach throws InvalidOperationException.
            foreach (GUIListenerDelegate<object> listener in listeners)
            {
                listener(eventType, obj);
            }
        }
    }

}
