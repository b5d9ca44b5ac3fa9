/*
 * Turns messenger broadcasts into camera feedback, using clips on this object's Animation. A
 * player hit plays a shake plus a red ambient-light flash, a shield block plays a small shake, and
 * a power-attack stun plays a large shake.
 */
using System.Collections;
using UnityEngine;

public class CameraVFXController : EasyMessengerMonoBehavior {

    Color _defaultAmbientLight;

    void Start() {
        // Captured before any flash can run, so RedLightEffect has a colour to fade back to.
        _defaultAmbientLight = RenderSettings.ambientLight;

        AddListener(Player.MSG_PLAYER_BE_HIT, new Callback(OnPlayerBeHit));
        AddListener(ShieldByRightMouse.SHIELD_BE_HIT, new Callback(OnShieldBeHit));
        AddListener(ShieldByRightMouse.STUNED_BY_POWER_ATTACK, new Callback(OnStuned));
    }

    void OnPlayerBeHit(object data) {
        GetComponent<Animation>().Play("shake");
        StartCoroutine("RedLightEffect");
    }

    void OnShieldBeHit(object data) {
        GetComponent<Animation>().Play("shake small");
    }

    void OnStuned(object data) {
        GetComponent<Animation>().Play("shake large");
    }

    IEnumerator RedLightEffect() {
        float duration = 0.5f;
        float timeElapsed = 0;
        Color tintColor = Color.red;
        RenderSettings.ambientLight = tintColor;
        // Fades from red back to the saved ambient colour over half a second, one step per frame.
        // The final assignment after the loop lands exactly on the default, because the loop can
        // stop before t reaches 1.
        while (timeElapsed < duration) {
            RenderSettings.ambientLight = Color.Lerp(tintColor, _defaultAmbientLight, timeElapsed / duration);
            yield return 1;
            timeElapsed += Time.deltaTime;
        }
        RenderSettings.ambientLight = _defaultAmbientLight;
    }

}
