// Small working replacement of the iTween tween library: only the members the game calls. A tween is
// a component on its object that runs over scaled time with its easing.
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tweens an object's position or rotation toward a target given in Hashtable arguments: a launch
/// stops the object's earlier tweens unless overwrite is false and adds a tween component that
/// captures the start. Each Update eases by scaled time, and at the end the tween removes itself
/// and sends oncomplete.
/// </summary>
public class iTween : MonoBehaviour {
    public enum EaseType { easeOutExpo, easeOutSine }

    Hashtable _args;
    bool _rotate, _local;
    Vector3 _fromPosition, _toPosition;
    Quaternion _fromRotation, _toRotation;
    float _elapsed;

    public static Hashtable Hash(params object[] args) {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, true);

    /// <summary>Stops the object's running tweens.</summary>
    public static void Stop(GameObject target) {
        foreach (iTween tween in target.components.OfType<iTween>().ToArray())
            Destroy(tween);
    }

    static void Launch(GameObject target, Hashtable args, bool rotate) {
        if (!(args["overwrite"] is false))
            Stop(target);
        iTween tween = target.AddComponent<iTween>();
        Transform t = target.transform;
        tween._args = args;
        tween._rotate = rotate;
        tween._local = args["islocal"] is true;
        tween._fromPosition = tween._local ? t.localPosition : t.position;
        tween._fromRotation = tween._local ? t.localRotation : t.rotation;
        if (rotate)
            tween._toRotation = Quaternion.Euler((Vector3)args["rotation"]);
        else
            tween._toPosition = (Vector3)args["position"];
    }

    void Update() {
        float time = _args["time"] is float f ? f : 1;
        _elapsed += Time.deltaTime;
        float done = Mathf.Clamp(_elapsed / time, 0, 1);
        float eased = _args["easetype"] is EaseType.easeOutSine
            ? System.MathF.Sin(done * System.MathF.PI / 2)
            : done >= 1 ? 1 : 1 - System.MathF.Pow(2, -10 * done);
        if (_rotate) {
            Quaternion r = Quaternion.Slerp(_fromRotation, _toRotation, eased);
            if (_local)
                transform.localRotation = r;
            else
                transform.rotation = r;
        }
        else {
            Vector3 p = Vector3.Lerp(_fromPosition, _toPosition, eased);
            if (_local)
                transform.localPosition = p;
            else
                transform.position = p;
        }
        if (done >= 1) {
            Destroy(this);
            if (_args["oncomplete"] is string message)
                gameObject.SendMessage(message);
        }
    }
}
