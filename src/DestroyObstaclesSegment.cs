/*
 * Destroys its object once the jet passes 200 units beyond it along z.
 */
using UnityEngine;

public class DestroyObstaclesSegment : MonoBehaviour {
	void LateUpdate () {

		if (!JetController.JetC) {
			return;
		}

		if (JetController.JetC.transform.position.z > transform.position.z + 200) {
			Destroy (gameObject);
		}

	}
}
