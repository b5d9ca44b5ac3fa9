using UnityEngine;

/// <summary>
/// Shows and hides its object.
/// </summary>
public class TransitionManager : MonoBehaviour {
    public void TransitionIn() {
        gameObject.active = true;
    }

    public void TransitionOut(bool immediately = false) {
        gameObject.active = false;
    }
}
