/*
 * Moves its object to a randomly offset spot and later back to the position saved just before that
 * move.
 */
using UnityEngine;

public class RigidBone : MonoBehaviour
{
	Vector3 _posBefore = new Vector3();
	Vector3 _rotBefore = new Vector3();

	public void Physicalize ()
	{
		_posBefore = transform.position;
		_rotBefore = transform.eulerAngles;

		Vector3 vec = Random.insideUnitSphere * 1.2f;
		vec.z = 5f;
		
		iTween.MoveTo (gameObject, _posBefore + vec, 1);
	}

	public void UnPhysicalize ()
	{
		iTween.MoveTo (gameObject, _posBefore, 1);
	}
}
