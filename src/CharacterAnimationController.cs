/*
 * Drives the legacy Animation clips of an enemy and reports its attacks and hits as events. Start
 * puts the clips on layers and scales their speed by the Enemy's speed. Attack and Hit cross-fade
 * clips and dispatch an event named after the clip. AttackHeight and Paralyzed read back which
 * clip is playing, so other components can judge blocks and skip hit tests.
 */
using UnityEngine;

public class CharacterAnimationController : FLEventDispatcherMono {
    public const string IDLE = "idle";
    public const string DEFENSE = "defense";
    public const string STEP_FORWARD = "step forward";
    public const string STEP_BACKWARD = "step backward";
    public const string ATTACK_HIGH = "attack high";
    public const string ATTACK_MID = "attack mid";
    public const string ATTACK_LOW = "attack low";
    public const string HIT = "hit";
    public const string DIE = "die";

    /// <summary>
    /// Returns 1 while the high attack plays, -1 while the low attack plays, and 0 otherwise, which
    /// covers both the mid attack and no attack. These values match the stance codes Attack takes.
    /// </summary>
    public int AttackHeight {
        get {
            if (GetComponent<Animation>().IsPlaying(ATTACK_HIGH))
                return 1;
            if (GetComponent<Animation>().IsPlaying(ATTACK_LOW))
                return -1;
            return 0;
        }
    }

    /// <summary>
    /// True while the hit clip plays; Attack refuses to start during it.
    /// </summary>
    public bool Paralyzed {
        get {
            return GetComponent<Animation>().IsPlaying(HIT);
        }
    }

    void Start() {
        // Idle and defense share base layer 0. Attacks and hit sit on layer 2 so they override the
        // base clips, and die on layer 3 overrides everything.
        GetComponent<Animation>()[IDLE].layer = 0;
        GetComponent<Animation>()[DEFENSE].layer = 0;
        GetComponent<Animation>()[ATTACK_HIGH].layer = 2;
        GetComponent<Animation>()[ATTACK_MID].layer = 2;
        GetComponent<Animation>()[ATTACK_LOW].layer = 2;
        GetComponent<Animation>()[HIT].layer = 2;
        GetComponent<Animation>()[DIE].layer = 3;

        GetComponent<Animation>().Play(DEFENSE);

        // Reads the Enemy on this same GameObject, so both components must share it. High attacks
        // play at 80% speed and the hit clip at half speed; for example, speed 1.5 gives 1.2 and
        // 0.75.
        float normalSpeed = GetComponent<Enemy>().speed;
        GetComponent<Animation>()[IDLE].normalizedSpeed = normalSpeed;
        GetComponent<Animation>()[DEFENSE].normalizedSpeed = normalSpeed;
        GetComponent<Animation>()[ATTACK_HIGH].normalizedSpeed = normalSpeed * 0.8f;
        GetComponent<Animation>()[ATTACK_MID].normalizedSpeed = normalSpeed;
        GetComponent<Animation>()[ATTACK_LOW].normalizedSpeed = normalSpeed;
        GetComponent<Animation>()[HIT].normalizedSpeed = normalSpeed * 0.5f;
    }

    public void Attack(int stance) {
        if (Paralyzed)
            return;

        switch (stance) {
            case 1: {
                // Stopping the clip first rewinds it, so a repeated attack of the same height
                // restarts from the beginning instead of continuing.
                GetComponent<Animation>().Stop(ATTACK_HIGH);
                GetComponent<Animation>().CrossFade(ATTACK_HIGH, 0.2f);
                DispatchEvent(new FLEvent(ATTACK_HIGH));
                break;
            }
            case -1: {
                GetComponent<Animation>().Stop(ATTACK_LOW);
                GetComponent<Animation>().CrossFade(ATTACK_LOW, 0.2f);
                DispatchEvent(new FLEvent(ATTACK_LOW));
                break;
            }
            // Any stance other than 1 or -1 falls through to the mid attack.
            default: {
                GetComponent<Animation>().Stop(ATTACK_MID);
                GetComponent<Animation>().CrossFade(ATTACK_MID, 0.2f);
                DispatchEvent(new FLEvent(ATTACK_MID));
                break;
            }
        }
    }

    public void Hit() {
        GetComponent<Animation>().CrossFade(HIT, 0.2f);
        DispatchEvent(new FLEvent(HIT));
    }

    /// <summary>
    /// Unlike Attack and Hit, dispatches no event. It also stops the defense clip that Start played
    /// on layer 0.
    /// </summary>
    public void Die() {
        Debug.Log("DDDDD");
        GetComponent<Animation>().CrossFade(DIE, 0.2f);
        GetComponent<Animation>().Stop(DEFENSE);
    }
}
