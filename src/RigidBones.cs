/*
 * Adds RigidBone to every object tagged "Rigid Bone" and collects those under this object. On
 * Space it toggles between scattering them with animation off and restoring them.
 */
using UnityEngine;
using System.Collections;

public class RigidBones : MonoBehaviour
{
	RigidBone[] bones;

	void Start ()
	{
		GameObject[] rbGOs = GameObject.FindGameObjectsWithTag ("Rigid Bone");
		foreach (GameObject rbGO in rbGOs) {
			rbGO.AddComponent<RigidBone> ();
		}

		bones = GetComponentsInChildren<RigidBone> ();
	}

	public void Physicalize ()
	{
		// Cancels any pending re-enable so that animation cannot switch back on in the middle of a
		// scatter.
		StopCoroutine ("EnableAnimation");

		GetComponent<Animation>().enabled = false;

		foreach (RigidBone bone in bones) {
			bone.Physicalize ();
		}
	}

	public void UnPhysicalize ()
	{
		StopCoroutine ("EnableAnimation");

		foreach (RigidBone bone in bones) {
			bone.UnPhysicalize ();
			StartCoroutine ("EnableAnimation");
		}
	}
	
	IEnumerator EnableAnimation () {
		// The one-second wait matches the iTween move time, so animation resumes once the bones
		// have returned.
		yield return new WaitForSeconds(1);
		GetComponent<Animation>().enabled = true;
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			if (GetComponent<Animation>().enabled) {
				Physicalize ();
			} else {
				UnPhysicalize ();
			}
		}
	}
}
