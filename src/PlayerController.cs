/*
 * Turns each left click into an attack whose argument depends on which vertical third of the
 * screen was clicked.
 */
using UnityEngine;

/// <summary>
/// 玩家操控類
/// </summary>
public class PlayerController : MonoBehaviour
{
	private CharacterAnimationController _animationController;
	
	void Start ()
	{
		_animationController = GetComponent<CharacterAnimationController>();
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
		if (Input.GetMouseButtonDown(0)) {
			Vector3 point = Camera.main.ScreenToViewportPoint(
				Input.mousePosition);
			// Viewport y runs from 0 at the bottom to 1 at the top, so a click at y 0.5 gives
			// Attack(0).
			if (point.y > 0.667f) {
				_animationController.Attack(1);
			} else if (point.y > 0.333f) {
				_animationController.Attack(0);
			} else {
				_animationController.Attack(-1);
			}
		}
	}
}
