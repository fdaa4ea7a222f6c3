/*
 * Flies the player's jet. Start registers it as JetC. Each FixedUpdate ramps speed toward the
 * speed field, picks a target velocity from steering or the evade mode set by StartEvade and
 * EndEvade, blends the Rigidbody toward it and banks the body. Swipes or Q/E fire evade animation
 * triggers. Hitting an Obstacle clears JetC, uploads the score and destroys the jet, which
 * GameGestor treats as game over.
 */
using UnityEngine;

public class JetController : MonoBehaviour {


	Rigidbody myRB;

	public GameObject explosionFX;

	public GameObject damageFX;

	static JetController jetC;

	public static JetController JetC { get{ return jetC; } set{ jetC = value; } }


	public Animator anim;


	public float speed = 100;
	public float acceleration = 20;

	Vector3 newVelocity;
	float _speed;

	public float Speed{ get{ return _speed; }set{ _speed = value; } }


	// Use this for initialization
	void Start () {
	
		jetC = this;

		myRB = GetComponent<Rigidbody> ();

		// Starts at half speed; at acceleration 20, going from 50 to 100 takes 2.5 seconds.
		Speed = speed*0.5f;

		Time.timeScale = 1;




	}

	public float minYPos;


	string evade = "null";

	void FixedUpdate () {

		if (Speed < speed) {

			Speed += Time.deltaTime * acceleration;

		}



		if (evade == "null") {

			// Sideways speed is a quarter of forward speed times steer: full steer at 100 gives
			// 25.
			newVelocity = new Vector3 (UInput.MyInput.GetAxis (Axis.HORIZOTAL) * Speed*0.25f, myRB.velocity.y, Speed);

		}else if (evade == "Left") {

			// Evades use three times full steer, 75 sideways at speed 100.
			newVelocity = new Vector3 (-3 * Speed*0.25f, myRB.velocity.y, Speed);


		
		}else if (evade == "Right") {
			newVelocity = new Vector3 (3 * Speed*0.25f, myRB.velocity.y, Speed);
		}

	

		if (transform.position.y <= minYPos) {
			// Pins the jet at minYPos with gravity off so it cannot sink below it.
			newVelocity.y = 0;
			myRB.useGravity = false;
			transform.position = new Vector3 (transform.position.x, minYPos, transform.position.z);


		} else {
			myRB.useGravity = true;
		}



		if (Input.GetKeyDown (KeyCode.Q) ||UInput.MyInput.gestureD.Gesture == MyGestures.LEFT) {

			UInput.MyInput.gestureD.Gesture = MyGestures.NONE;
			anim.SetTrigger ("EvadeLeft");
		}

		if (Input.GetKeyDown (KeyCode.E)||UInput.MyInput.gestureD.Gesture == MyGestures.RIGTH) {

			UInput.MyInput.gestureD.Gesture = MyGestures.NONE;
			anim.SetTrigger ("EvadeRight");

		}




		myRB.velocity = Vector3.Lerp (myRB.velocity, newVelocity,Time.deltaTime*5);

		// Only pitch spin from contact is kept; angVelX is zero after leaving a collision.
		myRB.angularVelocity = new Vector3 (angVelX,0, 0);



		if (evade == "null") {
			myRB.rotation = Quaternion.Lerp (myRB.rotation, Quaternion.Euler (new Vector3 (0, 4 * UInput.MyInput.GetAxis (Axis.HORIZOTAL), 45* -UInput.MyInput.GetAxis (Axis.HORIZOTAL))), Time.deltaTime * 10);
		} else {



			myRB.rotation = Quaternion.Lerp (myRB.rotation, Quaternion.Euler (new Vector3 (0,0, 0)), Time.deltaTime * 10);
		
		}

	}

	public void StartEvade(string _s){

		evade = _s;


	}

	public void EndEvade(){

		evade = "null";

	}

	public float GetSteerInput(){

		return UInput.MyInput.GetAxis (Axis.HORIZOTAL);
	}


	float angVelX;


	void OnCollisionStay(Collision c){

		angVelX = myRB.angularVelocity.x;
	}

	void OnCollisionExit(Collision c){

		angVelX = 0;

	}





	void OnCollisionEnter(Collision c){


		if (c.collider.tag == "Obstacle") {



				jetC = null;

				ScoreUploader.CreateScoreUploader (GameGestor.score);

				Instantiate (explosionFX, transform.position, Quaternion.identity);

				Destroy (gameObject);
				Destroy (this);

		}
	}
	void O3nTriggerEnter(Collider c){


		if (c.tag == "Obstacle") {

			Speed *= 0.5f;

		}
	}

}
