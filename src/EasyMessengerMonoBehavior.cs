using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers its listeners with Messenger and removes them when destroyed, so a reloaded level
/// is not heard by the objects it destroyed.
/// </summary>
public class EasyMessengerMonoBehavior : MonoBehaviour {
    List<KeyValuePair<string, Callback>> _added = new List<KeyValuePair<string, Callback>>();

    protected void AddListener(string eventType, Callback handler) {
        Messenger.AddListener(eventType, handler);
        _added.Add(new KeyValuePair<string, Callback>(eventType, handler));
    }

    protected void OnDestroy() {
        foreach (KeyValuePair<string, Callback> pair in _added) {
            Messenger.RemoveListener(pair.Key, pair.Value);
        }
        _added.Clear();
    }
}
