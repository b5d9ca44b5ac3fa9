/*
 * Shows the height of the enemy's current attack. It listens for the animator's attack and hit
 * events and brings the matching hint in. The hint goes out again when another hint replaces it,
 * when the enemy is hit, or one second after it appeared.
 */
using System.Collections;
using UnityEngine;

public class EnemyAttackHintController : MonoBehaviour {
    public TransitionManager hintHigh, hintLow, hintMid;

    TransitionManager _currentHint;
    public TransitionManager CurrentHint {
        get { return _currentHint; }
        set {
            // The old hint always goes out before the new one comes in, so at most one hint shows.
            // Assigning the same hint again plays it out and back in and restarts the timer.
            if (_currentHint != null) {
                _currentHint.TransitionOut();
            }

            _currentHint = value;
            if (_currentHint != null) {
                _currentHint.TransitionIn();
                // Restarting the coroutine by name gives each new hint a full second. A null
                // assignment leaves a running timer alone; that timer later assigns null once
                // more.
                StopCoroutine("DelayAndHideHint");
                StartCoroutine("DelayAndHideHint");
            }
        }
    }

    public CharacterAnimationController animator;

    void Start() {
        animator.AddEventListener(CharacterAnimationController.ATTACK_HIGH, OnAttackHigh);
        animator.AddEventListener(CharacterAnimationController.ATTACK_MID, OnAttackMid);
        animator.AddEventListener(CharacterAnimationController.ATTACK_LOW, OnAttackLow);
        animator.AddEventListener(CharacterAnimationController.HIT, OnHit);

        // Every hint starts transitioned out.
        hintHigh.TransitionOut(true);
        hintLow.TransitionOut(true);
        hintMid.TransitionOut(true);
    }

    void OnAttackHigh(FLEventBase e) {
        CurrentHint = hintHigh;
    }

    void OnAttackMid(FLEventBase e) {
        CurrentHint = hintMid;
    }

    void OnAttackLow(FLEventBase e) {
        CurrentHint = hintLow;
    }

    void OnHit(FLEventBase e) {
        CurrentHint = null;
    }

    IEnumerator DelayAndHideHint() {
        yield return new WaitForSeconds(1f);
        CurrentHint = null;
    }

    void Update() {
    }

}
