using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls the handlers added for an event's type when that event is dispatched.
/// </summary>
public class FLEventDispatcherMono : MonoBehaviour {
    Dictionary<string, Action<FLEventBase>> _handlers = new Dictionary<string, Action<FLEventBase>>();

    public void AddEventListener(string type, Action<FLEventBase> handler) {
        Action<FLEventBase> existing;
        _handlers.TryGetValue(type, out existing);
        _handlers[type] = existing + handler;
    }

    public void DispatchEvent(FLEventBase e) {
        Action<FLEventBase> handler;
        if (_handlers.TryGetValue(e.type, out handler) && handler != null)
            handler(e);
    }
}
