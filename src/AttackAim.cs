/*
 * Marks a spot on an enemy that the sword can strike. Each frame it hides its renderer and
 * collider when something in the mask lies between the camera and the spot, or while a cooldown
 * runs. It also picks the slash or piercing texture from the spot's depth and fades its alpha as
 * the owning Enemy's defense rate rises. HitTest rolls against that defense rate and starts a
 * one-second cooldown on success, so the same spot cannot score again during that second.
 */
using System.Collections;
using UnityEngine;

public class AttackAim : MonoBehaviour {
    public Texture texPiercing, texSlash;
    public LayerMask mask;
    public float slashRange = 2;


    bool _coolingDown;
    bool _inSlashRange;
    public bool InSlashRange {
        get { return _inSlashRange; }
        set {
            if (value == _inSlashRange)
                return;

            _inSlashRange = value;
            GetComponent<Renderer>().material.mainTexture = _inSlashRange ? texSlash : texPiercing;
        }
    }

    Enemy _me;

    Vector3 _initialScale;

    void Start() {
        _initialScale = transform.localScale;

        // Walks up the parent chain and stops at the first ancestor that holds an Enemy. HitTest
        // and Update read _me with no null check, so such an ancestor must exist.
        for (Transform t = transform.parent; _me == null && t != null; t = t.parent) {
            _me = t.GetComponent<Enemy>();
        }
    }

    public bool HitTest() {
        if (_coolingDown)
            return false;

        float rnd = Random.value;
        // With DefenseRate 0.3, a roll of 0.5 hits and 0.2 misses. At DefenseRate 1 no roll can
        // hit, because Random.value never exceeds 1.
        bool hit = rnd > _me.DefenseRate;
        if (hit) {
            StartCoroutine("CoolDown");
        }

        return hit;
    }

    IEnumerator CoolDown() {
        _coolingDown = true;
        yield return new WaitForSeconds(1f);
        _coolingDown = false;
    }

    void Update() {
        Vector3 dir = transform.position - Camera.main.transform.position;
        Ray ray = new Ray(Camera.main.transform.position, dir);
        RaycastHit hit;

        float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
        // The spot is visible only when the camera ray reaches no masked collider before the
        // spot's own distance.
        bool visible = !Physics.Raycast(ray, out hit, dist, mask.value);

        if (_coolingDown) {
            visible = false;
        }

        GetComponent<Renderer>().enabled = visible;
        GetComponent<Collider>().enabled = visible;
        if (visible) {
            // Uses the world z of the camera-to-spot offset, not the full distance. With
            // slashRange 2, a spot 1.5 units ahead in z shows the slash texture.
            InSlashRange = dir.z <= slashRange;
            Color c = GetComponent<Renderer>().material.color;
            // Lerp(0, 1, t) clamps t to 0..1 and returns it, so alpha is 1 - DefenseRate; for
            // example 0.7 at 0.3 defense.
            c.a = Mathf.Lerp(0, 1, 1 - _me.DefenseRate);
            GetComponent<Renderer>().material.color = c;
        }
    }
}
