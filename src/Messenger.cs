/*
 * Keeps one combined Callback per name in a static dictionary that outlives level loads; Broadcast
 * calls that chain with null data.
 */
using System.Collections.Generic;

/// <summary>
/// Global messages by name: listeners added under a name hear every Broadcast of it.
/// </summary>
public static class Messenger {
    static Dictionary<string, Callback> _listeners = new Dictionary<string, Callback>();

    public static void AddListener(string eventType, Callback handler) {
        Callback existing;
        _listeners.TryGetValue(eventType, out existing);
        // A missing name leaves existing null, so the handler stands alone; adding it twice makes
        // it run twice.
        _listeners[eventType] = existing + handler;
    }

    public static void RemoveListener(string eventType, Callback handler) {
        Callback existing;
        // Removing the last handler stores null, which Broadcast's check skips.
        if (_listeners.TryGetValue(eventType, out existing))
            _listeners[eventType] = existing - handler;
    }

    public static void Broadcast(string eventType) {
        Callback handler;
        if (_listeners.TryGetValue(eventType, out handler) && handler != null)
            handler(null);
    }
}
