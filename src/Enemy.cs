/*
 * Holds an enemy's stats and life. CurrentLife is clamped to 0..maxLife, and the defense rate
 * follows the stance multiplier. ApplyDamage spawns a hit effect and subtracts damage. When life
 * reaches zero, it broadcasts the death message, plays the die clip and removes the
 * EnemyController so random attacks stop.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    public const string MSG_ENEMY_DIE = "msg enemy die";

    public int maxLife = 10;
    public float speed = 1f;
    public float powerAttackRate = 0.3f;
    public float maxDefenseRate = 1f;
    public float blockingRate = 0.3f;

    public CharacterAnimationController animator;

    int _currentLife;
    public int CurrentLife {
        get { return _currentLife; }
        // The clamp makes overkill land exactly on 0, which the death check relies on: 2 life
        // minus 3 damage gives 0.
        set { _currentLife = Mathf.Clamp(value, 0, maxLife); }
    }

    public bool playerBlockable;

    float _defenseRate = 1f;
    float _stanceDefenseMultiplier = 1f;

    public Transform vfxHit;

    public float DefenseRate {
        get { return _defenseRate; }
    }

    public float StanceDefenseMultiplier {
        get { return _stanceDefenseMultiplier; }
        set {
            _stanceDefenseMultiplier = value;
            // With maxDefenseRate 0.8 and a multiplier of 0.5, the defense rate becomes 0.4.
            _defenseRate = maxDefenseRate * value;
        }
    }

    void Start() {
        _currentLife = maxLife;
    }

    public void ApplyDamage(int damage, Transform hitWP) {
        // Hits after death are ignored, so the death message and die clip fire once per enemy.
        if (CurrentLife <= 0)
            return;

        Instantiate(vfxHit, hitWP.position, Random.rotation);

        CurrentLife -= damage;
        if (CurrentLife == 0) {
            Messenger.Broadcast(MSG_ENEMY_DIE);

            animator.Die();
            animator.enabled = false;

            Destroy(GetComponent<EnemyController>());
        }
    }
}
