/*
 * Updates the heart display when the player is hit. Every heart at an index at or past the
 * player's current HP is transitioned out, so with 3 HP, hearts 3 and up disappear. Null entries
 * are skipped.
 */
using UnityEngine;

public class PlayerLifeController : EasyMessengerMonoBehavior {
    public TransitionManager[] hearts;
    public Player player;

    void Start() {
        AddListener(Player.MSG_PLAYER_BE_HIT, new Callback(OnPlayerBeHit));
    }

    void OnPlayerBeHit(object data) {
        int currentLife = player.CurrentHP;
        for (int i = 0; i < hearts.Length; i++) {
            if (i >= currentLife && hearts[i] != null) {
                hearts[i].TransitionOut();
            }
        }
    }
}
