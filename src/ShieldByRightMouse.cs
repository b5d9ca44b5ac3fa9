/*
 * Right-mouse shield. While the button is held, the shield follows the cursor around
 * defenseCenter. A press during the enemy's blockable window, with the cursor at the attack's
 * height, interrupts the enemy and broadcasts a block. Releasing the button eases the shield back.
 * DoHitTest resolves an enemy attack against the shield: a hold at the right height blocks,
 * sometimes as a power-attack stun, and anything else costs the player one HP.
 */
using UnityEngine;

public class ShieldByRightMouse : MonoBehaviour {
    public const string SHIELD_BE_HIT = "shield be hit";
    public const string STUNED_BY_POWER_ATTACK = "stuned";

    public Enemy enemy;
    public Player player;

    /// <summary>
    /// Fraction of the remaining gap closed each frame; 0.5 halves the distance to the target every
    /// frame.
    /// </summary>
    public float followFactor = 0.5f;

    public Vector3 defenseCenter;
    public float defenseRange = 0.6f;
    public Transform blockVfxPrefab;
    public Transform blockVfxWP;

    Vector3 _initialPos;
    Vector3 _initialRot;

    void Start() {
        _initialPos = transform.localPosition;
        _initialRot = transform.localEulerAngles;
    }

    void Update() {
        if (Input.GetMouseButtonDown(1)) {
            // Stops any return tween so it does not fight the cursor following below.
            iTween.Stop(gameObject);

            // A press counts as a parry only while the enemy is marked blockable. The hit reaction
            // it triggers also makes Paralyzed true, which skips the enemy's hit test and blocks
            // new attacks.
            if (enemy.playerBlockable && TestDefense()) {
                enemy.animator.Hit();

                Instantiate(blockVfxPrefab, blockVfxWP.position, blockVfxWP.rotation);

                Messenger.Broadcast(SHIELD_BE_HIT);
            }
        }

        if (Input.GetMouseButtonUp(1)) {
            RestoreInitialState();
        }

        if (Input.GetMouseButton(1)) {
            Vector3 mousePos = Input.mousePosition;
            Vector3 mouseNormalPos = Camera.main.ScreenToViewportPoint(mousePos);
            // Centres the viewport coordinates so the middle of the screen maps to defenseCenter.
            // With defenseRange 0.6, the shield moves up to 0.3 units from it in each direction.
            mouseNormalPos.x -= 0.5f;
            mouseNormalPos.y -= 0.5f;
            Vector3 targetPos = defenseCenter + mouseNormalPos * defenseRange;

            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, followFactor);
            // Aims the shield along the line from a point 5 units along +z of defenseCenter to the
            // target, so the shield tilts as the cursor leaves the centre.
            transform.rotation = Quaternion.LookRotation(targetPos - (defenseCenter - Vector3.back * 5));

            transform.localEulerAngles += new Vector3(0, -90, 0); //修正盾牌图标方向
        }
    }

    public void DoHitTest(Enemy from) {
        if (TestDefense()) {
            Debug.Log("Defensed!");

            // With powerAttackRate 0.3, about three blocks in ten become stuns.
            bool powerAttack = Random.value < from.powerAttackRate;
            if (powerAttack) {
                Messenger.Broadcast(STUNED_BY_POWER_ATTACK);
            }
            else {
                Messenger.Broadcast(SHIELD_BE_HIT);
            }
        }
        else {
            // Any failed defense costs one HP, including not holding the button at all.
            player.ApplyDamage(1);
        }
    }

    bool TestDefense() {
        // Blocking needs the right button held at this moment, whatever the timing of the press.
        if (!Input.GetMouseButton(1))
            return false;

        Vector3 mousePos = Input.mousePosition;
        Vector3 mouseNormalPos = Camera.main.ScreenToViewportPoint(mousePos);
        int stance = enemy.animator.AttackHeight;
        // Viewport y runs from 0 at the bottom to 1 at the top. High attacks need the cursor in
        // the top third, mid attacks the middle third, and low attacks the bottom third. A cursor
        // exactly at 0.67 blocks neither high nor mid.
        if (stance == 1) {
            return mouseNormalPos.y > 0.67f;
        }
        else if (stance == 0) {
            return mouseNormalPos.y > 0.33f && mouseNormalPos.y < 0.67f;
        }
        else {
            return mouseNormalPos.y < 0.33f;
        }
    }

    void RestoreInitialState() {
        // Eases position and rotation back to the values saved in Start over one second.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", _initialPos,
            "islocal", true,
            "time", 1f,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        iTween.RotateTo(gameObject, iTween.Hash(
          "rotation", _initialRot,
          "islocal", true,
          "time", 1f,
          "overwrite", false,
          "easetype", iTween.EaseType.easeOutExpo
          ));
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        if (transform.parent) {
            // Draws the block area in the parent's space, defenseRange wide and tall.
            Gizmos.DrawCube(transform.parent.TransformPoint(defenseCenter), new Vector3(defenseRange, defenseRange, 0));
        }
    }
}
