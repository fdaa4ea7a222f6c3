/*
 * Each frame, eases the camera's x position and tilt toward values scaled from the jet's steering
 * input.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public JetController pc;
	// Update is called once per frame
	public void Update () {
	

		// Steer 1 gives target x of -0.5.
		Vector3 pos = new Vector3 (pc.GetSteerInput()*-.5f, transform.position.y, transform.position.z);

		transform.position = Vector3.Lerp (transform.position, pos, Time.deltaTime * 2);

		transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (new Vector3 (0, pc.GetSteerInput () * 2,  pc.GetSteerInput()*-10)), Time.deltaTime * 2);

	}



}
