/*
 * Left-mouse sword. A quick tap, short in both time and movement, becomes a thrust: the sword
 * tweens to a point piercingRange along the cursor ray and deals 1 to 3 damage on arrival. A
 * longer or moving press becomes a slash, where the sword follows the cursor ray at swingRange and
 * tests each frame for a hit worth 1. A coroutine keeps a target rotation facing away from the
 * attack centre. Hits are found by raycasting from the camera through the sword to an AttackAim,
 * which decides whether they land.
 */
using System.Collections;
using UnityEngine;

public class SwingByTouchDown : MonoBehaviour {
    public Enemy enemy;

    public float swingRange = 1.6f;
    public float piercingRange = 3f;
    public float followFactor = 0.5f;

    /// <summary>
    /// A press counts as a tap only if it is released within piercingMaxTouchTime seconds and after
    /// at most piercingMaxTouchMove pixels of summed movement.
    /// </summary>
    public float piercingMaxTouchTime = 0.5f;
    public float piercingMaxTouchMove = 10;

    public float swingMinMouseDelta = 3;

    public AudioClip sfxPiercing;
    public AudioClip sfxSlash;

    public Vector3 attackRangeCenter;
    public float attackRange;

    public LayerMask hitTestMask;

    Vector3 _swordIdlePos;
    Vector3 _swordIdleEulerRot;

    Quaternion _targetRot;
    Vector3 _oldPos;

    Vector3 _mousePosLastFrame;

    /// <summary>
    /// Per-axis sum of absolute mouse motion since the press, so moving back and forth still adds
    /// up: 6 pixels right then 6 left gives 12, not 0.
    /// </summary>
    Vector3 _touchMoveDistance;
    float _touchDownTime;

    Vector3 _attackMousePos;
    Vector3 _attackMouseSpeed;

    bool _doingPiercing;

    // attackRangeCenter is in the parent's space, as the gizmo draws it.
    Vector3 AttackRangeCenterWorld {
        get { return transform.parent ? transform.parent.TransformPoint(attackRangeCenter) : attackRangeCenter; }
    }

    void Start() {
        _swordIdlePos = transform.localPosition;
        _swordIdleEulerRot = transform.localEulerAngles;
        _targetRot = transform.localRotation;
        _oldPos = transform.position;

        StartCoroutine("UpdateDir");

        // Added here because PerformPiercing plays its sound through this object's AudioSource.
        gameObject.AddComponent<AudioSource>();
    }

    void Update() {
        if (Input.GetMouseButtonUp(0)) {
            // The release decides the tap case. If both limits are met, it starts a thrust unless
            // one is already running; otherwise the sword eases back to its idle pose.
            if (_touchMoveDistance.magnitude <= piercingMaxTouchMove && Time.time - _touchDownTime <= piercingMaxTouchTime) {
                if (!_doingPiercing)
                    PerformPiercing();
            }
            else {
                RestoreDefensePose();
            }
        }
        else if (Input.GetMouseButtonDown(0)) {
            // A press resets the movement sum and the timer. As an else-if, this never runs in the
            // same frame as a release.
            _touchMoveDistance = Vector3.zero;
            _touchDownTime = Time.time;
            _mousePosLastFrame = Input.mousePosition;
        }

        if (Input.GetMouseButton(0) && !_doingPiercing) {
            Vector3 mousePos = Input.mousePosition;
            Vector3 mouseMoved = mousePos - _mousePosLastFrame;
            _touchMoveDistance.x += Mathf.Abs(mouseMoved.x);
            _touchMoveDistance.y += Mathf.Abs(mouseMoved.y);
            _touchMoveDistance.z += Mathf.Abs(mouseMoved.z);

            // Once either tap limit is passed, every later frame of the hold is a slash; holding
            // still for longer than piercingMaxTouchTime starts slashing with no movement at all.
            if (_touchMoveDistance.magnitude > piercingMaxTouchMove ||
                Time.time - _touchDownTime > piercingMaxTouchTime) {
                LeaveDefensePose();

                _attackMousePos = mousePos;
                _attackMouseSpeed = mouseMoved;

                Ray ray = Camera.main.ScreenPointToRay(_attackMousePos);
                // Each frame the sword moves a followFactor share of the way toward the point
                // swingRange units along the cursor's camera ray.
                Vector3 natureAttackPos = ray.GetPoint(swingRange);

                transform.position = Vector3.Lerp(transform.position, natureAttackPos, followFactor);

                // The slash hit test runs every frame. AttackAim's one-second cooldown after a hit
                // keeps one spot from scoring every frame.
                Transform victim = HitTest(true);
                if (victim != null) {
                    enemy.ApplyDamage(1, victim);
                }
            }
            // Updated after the checks, so the next frame measures only its own motion.
            _mousePosLastFrame = Input.mousePosition;
        }

        if (Input.GetMouseButton(0) || _doingPiercing) {
            // Eases toward _targetRot, which UpdateDir refreshes during presses and thrusts.
            transform.rotation = Quaternion.Slerp(transform.rotation, _targetRot, followFactor);
        }
    }

    IEnumerator UpdateDir() {
        while (true) {
            // Runs only during a press or a thrust, and only when the sword has moved, so the up
            // vector below is never zero.
            if (Input.GetMouseButton(0) || _doingPiercing) {
                Vector3 curPos = transform.position;
                if (curPos != _oldPos) {
                    Vector3 curUp = curPos - _oldPos;
                    // Forward points from the attack centre to the sword, and up follows the
                    // latest movement direction.
                    _targetRot = Quaternion.LookRotation(curPos - AttackRangeCenterWorld, curUp);
                    _oldPos = curPos;
                }
            }
            // Yielding a plain value waits one frame, so this loop runs every frame.
            yield return 5;
        }
    }

    void PerformPiercing() {
        GetComponent<AudioSource>().PlayOneShot(sfxPiercing);

        // Stops any idle-pose tween so it cannot pull against the thrust.
        LeaveDefensePose();
        iTween.Stop(gameObject);

        Vector3 mousePos = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mousePos);
        Vector3 pt = ray.GetPoint(piercingRange);

        // Set before the tween starts, so Update skips held-button handling until
        // OnPiercingComplete clears it.
        _doingPiercing = true;
        transform.rotation = Quaternion.LookRotation(pt - AttackRangeCenterWorld);
        // iTween calls OnPiercingComplete on this object when the 0.1-second move ends.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", pt,
            "time", 0.1f,
            "oncomplete", "OnPiercingComplete",
            "easetype", iTween.EaseType.easeOutSine
            ));
    }

    void OnPiercingComplete() {
        Transform victim = HitTest(false);
        if (victim != null) {
            // The int overload of Random.Range excludes 4, so a thrust deals 1, 2 or 3 damage.
            enemy.ApplyDamage(Random.Range(1, 4), victim);
        }

        _doingPiercing = false;
        RestoreDefensePose();
    }

    Transform HitTest(bool slash) {
        // Casts from the camera through the sword's screen position, so the hit is the first
        // masked collider behind the sword on screen within 10 units along the ray.
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10f, hitTestMask)) {
            Debug.Log("hit:" + hit.transform.gameObject.name);
            AttackAim attackAim = hit.transform.GetComponent<AttackAim>();
            if (attackAim != null) {
                if (attackAim.HitTest()) {
                    // A slash scores only on spots in slash range, while a thrust scores on any
                    // spot. AttackAim.HitTest has already run at this point, so a rejected slash
                    // still starts that spot's cooldown.
                    if (!attackAim.InSlashRange && slash)
                        return null;

                    return attackAim.transform;
                }
            }
        }

        return null;
    }

    void LeaveDefensePose() {
        // Stopping the tweens leaves the sword where it is, so cursor following or the thrust can
        // take over.
        iTween.Stop(gameObject);
    }

    void RestoreDefensePose() {
        // Tweens back to the idle pose saved in Start over 0.6 seconds.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", _swordIdlePos,
            "islocal", true,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        iTween.RotateTo(gameObject, iTween.Hash(
          "rotation", _swordIdleEulerRot,
          "islocal", true,
          "time", 0.6f,
          "overwrite", false,
          "easetype", iTween.EaseType.easeOutExpo
          ));
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        if (transform.parent) {
            // Shows attackRange around the attack centre in the parent's space, matching
            // AttackRangeCenterWorld.
            Gizmos.DrawWireSphere(transform.parent.TransformPoint(attackRangeCenter), attackRange);
        }
        else {
            Gizmos.DrawWireSphere(attackRangeCenter, attackRange);
        }
    }
}
