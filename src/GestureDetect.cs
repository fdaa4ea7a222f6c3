/*
 * Turns a swipe of the first touch into LEFT or RIGTH. A touch that begins starts a timmer-second
 * countdown, and when it runs out or the touch is cancelled, the start and current positions are
 * compared. Gesture keeps the result until a reader resets it.
 */
using UnityEngine;

public class GestureDetect : MonoBehaviour {
	public float timmer;
	float _timmer;

	public float minDis=10;



	MyGestures gestoActual=MyGestures.NONE;

	bool calculate;

	Vector2 startTouchPos;
	Vector2 endTouchPos;

	Touch t;

	public MyGestures Gesture{ 

		get{ return gestoActual; }
		set{ gestoActual = value; }
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {


		if (Input.touches.Length != 0) {
			t = Input.touches [0];
		}

		if (calculate) {

			_timmer -= Time.deltaTime;
		
		}

		if (_timmer <= 0 || t.phase == TouchPhase.Canceled) {
			if (calculate) {

				endTouchPos = t.position;

				// minDis is a percent of screen height: height 1000 and minDis 10 need a swipe of
				// over 100 pixels.
				if (Vector2.Distance (startTouchPos, endTouchPos) > (Screen.height*0.01f)*minDis ) {

					if (startTouchPos.x < endTouchPos.x) {

						gestoActual = MyGestures.RIGTH;
					} else if (startTouchPos.x > endTouchPos.x) {
						gestoActual = MyGestures.LEFT;

					}
				}



				calculate = false;
				
			}



		}

		if (Input.touches.Length != 0) {
			if (calculate == false) {
				if (Input.touches [0].phase == TouchPhase.Began) {
					startTouchPos = Input.touches [0].position;
					calculate = true;
					_timmer = timmer;
				}
			}
		}
	}



}

public enum MyGestures { NONE, LEFT, RIGTH }
