/*
 * Public handlers that change the enemy during its attack. They toggle whether the player can
 * block, set the stance defense multiplier, and run the shield hit test unless the enemy is in its
 * hit reaction.
 */
using UnityEngine;

public class KnightAnimationEvents : MonoBehaviour {
    public ShieldByRightMouse shield;

    Enemy _me;

    public Enemy Me {
        get {
            // Resolved on first use, so the handlers work even if called before Start.
            if (_me == null)
                _me = GetComponent<Enemy>();
            return _me;
        }
    }

    void Start() {

    }

    public void BeBlockable() {
        Me.playerBlockable = true;
    }

    public void BeUnBlockable() {
        Me.playerBlockable = false;
    }

    public void AdjustDefense(float defensePercent) {
        Me.StanceDefenseMultiplier = defensePercent;
    }

    public void DoHitTest() {
        if (Me.animator.Paralyzed)
            return;

        shield.DoHitTest(Me);
    }
}
