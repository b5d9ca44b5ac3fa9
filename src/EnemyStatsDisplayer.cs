/*
 * Writes the enemy's current life and its defense, power-attack and speed values to text labels
 * every frame, each formatted as at least two digits.
 */
using UnityEngine;

public class EnemyStatsDisplayer : MonoBehaviour {
    public Enemy enemy;
    public GUIText life;
    public GUIText defense;
    public GUIText attack;
    public GUIText speed;

    void Start() {

    }

    void Update() {
        life.text = string.Format("{0:00}", enemy.CurrentLife);
        // Rates are scaled by 99 so that a rate of 1 shows as 99.
        defense.text = string.Format("{0:00}", enemy.maxDefenseRate * 99);
        attack.text = string.Format("{0:00}", enemy.powerAttackRate * 99);
        speed.text = string.Format("{0:00}", enemy.speed * 99);
    }
}
