/*
 * Tracks hit points, which Start fills to maxHP, and broadcasts hit and death messages as damage
 * lands.
 */
using UnityEngine;

public class Player : EasyMessengerMonoBehavior
{
	public const string MSG_PLAYER_DIE = "player die";
	public const string MSG_PLAYER_BE_HIT = "player be hit";
	public const string MSG_PLAYER_BE_PARALYZED = "player be p";
	
	private int _currentHP;
	public int maxHP = 3;
	
	public int CurrentHP {
		get {
			return _currentHP;
		}
	}
	
	void Start () {
		_currentHP = maxHP;
	}
	
	public void ApplyDamage (int damage)
	{
		// Once HP reaches zero, any further damage is ignored, so the death message goes out only
		// once.
		if (_currentHP <= 0)
			return;
		
		_currentHP -= damage;
		Messenger.Broadcast(MSG_PLAYER_BE_HIT);
		
		// Clamps any overshoot: with 3 HP, damage of 5 leaves -2, which is stored as 0 after the
		// hit broadcast.
		if (_currentHP <= 0) {
			_currentHP = 0;
			Messenger.Broadcast(MSG_PLAYER_DIE);
		}
	}
}
