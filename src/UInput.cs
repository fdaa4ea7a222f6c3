/*
 * Touch input set as MyInput in Awake. Horizontal eases toward -1 or 1 by the screen half of the
 * first touch, and to 0 without touches; vertical returns -1, 1 or 0 at once.
 */
using UnityEngine;

public class UInput : MonoBehaviour {

	static UInput myIput;

	public static UInput MyInput { get{ return myIput; } set{ myIput = value; } }

	public GestureDetect gestureD;

	// Use this for initialization
	void Awake () {

		myIput = this;
	
	}


	float h;

	public float GetAxis(Axis _a){

		switch (_a) {
		case Axis.HORIZOTAL:

			if (Input.touches.Length != 0) {
				if (Input.touches [0].position.x < Screen.width / 2) {
					// h moves on every call, so each GetAxis read advances the easing.
					h = Mathf.Lerp (h, -1, Time.deltaTime * 2);
				} else {
					h = Mathf.Lerp (h, 1, Time.deltaTime * 2);
				}
			} else {
				h = Mathf.Lerp (h, 0, Time.deltaTime * 2);
			}



			return h;

		case Axis.VERTICAL:

			if (Input.touches.Length != 0) {
				if (Input.touches [0].position.y  < Screen.height / 2) {
					return -1;
				} else {
				return 1;
				}
			} else {
				return 0;
			}

		default:
			return 0;

		}
	
	}

}

public enum Axis { HORIZOTAL, VERTICAL }
