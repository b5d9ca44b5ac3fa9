/*
 * Makes the enemy attack at random for as long as this component lives. Each wait lasts 0.8 to 2
 * seconds divided by the enemy's speed; at speed 2 that is 0.4 to 1 second.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : MonoBehaviour {
    public Enemy me;
    CharacterAnimationController _animationController;

    IEnumerator Start() {
        _animationController = GetComponent<CharacterAnimationController>();

        while (true) {
            yield return new WaitForSeconds(Random.Range(0.8f, 2) / me.speed);
            // The int overload of Random.Range excludes its upper bound, so the stance is -1, 0 or
            // 1.
            _animationController.Attack(Random.Range(-1, 2));
        }
    }

    void Update() {
    }
}
