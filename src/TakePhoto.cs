using UnityEngine;

public class TakePhoto : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	

		if (Input.GetKeyDown (KeyCode.Return)) {


			// Time.time in the name keeps each capture from overwriting the last.
			Application.CaptureScreenshot ("cap " + Time.time);


		}
	}
}
