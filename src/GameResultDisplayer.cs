/*
 * Shows the win or lose banner when the enemy or the player dies. On a win it sets
 * GameMain.WIN_FOR_ONE_TIME, so the next round rerolls the enemy. In both cases it reloads scene 0
 * three seconds later.
 */
using System.Collections;
using UnityEngine;

public class GameResultDisplayer : EasyMessengerMonoBehavior {

    public GameObject win, lose;

    void Start() {
        AddListener(Player.MSG_PLAYER_DIE, new Callback(OnPlayerDie));
        AddListener(Enemy.MSG_ENEMY_DIE, new Callback(OnEnemyDie));

        lose.active = win.active = false;
    }

    void OnPlayerDie(object data) {
        lose.active = true;

        StartCoroutine("DelayAndReturnToMain");
    }

    void OnEnemyDie(object data) {
        win.active = true;
        GameMain.WIN_FOR_ONE_TIME = true;

        StartCoroutine("DelayAndReturnToMain");
    }

    IEnumerator DelayAndReturnToMain() {
        yield return new WaitForSeconds(3);
        // Scene index 0 is loaded asynchronously; the static flag set on a win carries over the
        // reload.
        Application.LoadLevelAsync(0);
    }
}
