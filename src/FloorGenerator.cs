/*
 * Streams the course ahead of the jet. FixedUpdate starts a floor or obstacle coroutine when the
 * jet comes within minJetDis plus one block of the last generated z, and a busy flag per kind
 * stops a second copy from starting. Each coroutine spreads instantiation over frames and parents
 * the pieces under a group. It then shifts the group half of floorResolution.x left of the jet's x
 * and attaches DestroyObstaclesSegment for cleanup. UpLevel runs alongside, growing the obstacle
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloorGenerator : MonoBehaviour {


	public int minObstacleDist = 10;
	public int maxObstacleDist = 30;
	public int minJetDis = 400;

	int lastZPos = 100;


	public Vector2 floorResolution;


	/// <summary>
	/// Starts as the LVL1 list itself, so later Adds also grow obstaclesPrefabsLVL1.
	/// </summary>
	List<GameObject> obstaclesPrefabs;

	public List<GameObject> obstaclesPrefabsLVL1;
	public List<GameObject> obstaclesPrefabsLVL2;
	public List<GameObject> obstaclesPrefabsLVL3;
	public List<GameObject> obstaclesPrefabsLVL4;

	public GameObject[] floorPrefabs;
	public int floorPrefabSize;


	public GameObject borderPrefab;


	int level = 0;

	int lastZPosFloor;

	// Use this for initialization
	void Start () {

		lastZPosFloor = floorPrefabSize;
		StartCoroutine (UpLevel ());


	}



	/// <summary>
	/// Level 0 installs the LVL1 pool; levels 1 to 3 append one prefab from their list every 5
	/// seconds. Each pass then waits 10 seconds and restarts with the next level; past level 3 it
	/// only waits.
	/// </summary>
	IEnumerator UpLevel(){


		switch (level) {
		case 0:

			obstaclesPrefabs = obstaclesPrefabsLVL1;

			break;
		case 1:
			for (int i = 0; i < obstaclesPrefabsLVL2.Count; i++) {
				obstaclesPrefabs.Add( obstaclesPrefabsLVL2 [i]);
				yield return new WaitForSeconds (5);
				
			}
			break;
		case 2:
			for (int i = 0; i < obstaclesPrefabsLVL3.Count; i++) {
				obstaclesPrefabs.Add( obstaclesPrefabsLVL3 [i]);

				yield return new WaitForSeconds (5);
				
			}
			break;
		case 3:
			for (int i = 0; i < obstaclesPrefabsLVL4.Count; i++) {
				obstaclesPrefabs.Add( obstaclesPrefabsLVL4 [i]);

				yield return new WaitForSeconds (5);
				

			}
			break;

		}



		level ++;





		yield return new WaitForSeconds (10);

		StartCoroutine (UpLevel ());

	}

	bool GeneratingFloor = false;


	IEnumerator GenerateFloor(){


		GameObject parent = new GameObject ("FloorGroup");
		parent.transform.position = new Vector3 (0, 0, lastZPosFloor);


		int iY = lastZPosFloor;





			// Tiles are placed floorPrefabSize apart across 1.5 times floorResolution.x; width 100
			// and size 20 gives x 0 to 140.
			for (int iX = 0; iX < floorResolution.x * 1.5f; iX += floorPrefabSize) {



				GameObject ins = (GameObject)Instantiate (floorPrefabs [Random.Range (0, floorPrefabs.Length)], new Vector3 (iX, 0, iY), Quaternion.identity);

				yield return new WaitForEndOfFrame ();

				ins.transform.parent = parent.transform;

				yield return new WaitForEndOfFrame ();

			}
		yield return new WaitForEndOfFrame ();

		GameObject BorderIns = (GameObject)Instantiate (borderPrefab, new Vector3 (floorResolution.x*1.25f, 0, parent.transform.position.z), borderPrefab.transform.rotation);

		BorderIns.transform.parent = parent.transform;




		BorderIns = (GameObject)Instantiate (borderPrefab, new Vector3 (-floorResolution.x*0f, 0, parent.transform.position.z), borderPrefab.transform.rotation);

		BorderIns.transform.parent = parent.transform;


		parent.transform.position = new Vector3 (jetPos.x - floorResolution.x / 2, 0, parent.transform.position.z);



		parent.AddComponent<DestroyObstaclesSegment> ();


		lastZPosFloor += floorPrefabSize;

		// FixedUpdate sets the flag after StartCoroutine returns, which works because the
		// coroutine always yields before this line.
		GeneratingFloor = false;
		yield return null;



	}


	Vector3 jetPos;
	Vector3 lastJetPos;


	void FixedUpdate(){

		if (!JetController.JetC) {
			return;
		}

		jetPos = JetController.JetC.transform.position;



		// For example, lastZPos 100, floorResolution.y 200 and minJetDis 400 trigger from z -500
		// on.
		if (jetPos.z >= lastZPos - (floorResolution.y+minJetDis) && !generatingObstacles) {

			StartCoroutine (GenerateObstacles ());
		}

		if (jetPos.z >= lastZPosFloor - (floorPrefabSize+minJetDis) && !GeneratingFloor) {

			StartCoroutine (GenerateFloor ());

			GeneratingFloor = true;
		}
	}


	bool generatingObstacles = false;


	IEnumerator GenerateObstacles () {

		// Set before the first yield, so it is already true when StartCoroutine returns.
		generatingObstacles = true;

		GameObject parent = new GameObject ("ObstacleGroup");
		parent.transform.position = new Vector3 (0, 0, lastZPos + floorResolution.y);


		// Integer Random.Range excludes the max, so default gaps run 10 to 29.
		int randomX = Random.Range (minObstacleDist, maxObstacleDist);
		int randomY = Random.Range (minObstacleDist, maxObstacleDist);

		// Fixes the loop bound while lastZPos advances inside the loop.
		int _lastPos = lastZPos;

		for (int iZ = lastZPos; iZ < floorResolution.y+_lastPos; iZ += randomY) {


			yield return new WaitForEndOfFrame ();

			for (int iX = 0; iX < floorResolution.x; iX += randomX) {

				int _id = Random.Range (0, obstaclesPrefabs.Count);
				// Keeps the prefab's height and rotation and jitters z by up to maxObstacleDist
				// either way.
				GameObject ins = (GameObject)Instantiate (obstaclesPrefabs [_id], new Vector3 (iX, obstaclesPrefabs [_id].transform.position.y, iZ+Random.Range(-maxObstacleDist,maxObstacleDist)), obstaclesPrefabs [_id].transform.rotation);
		
				yield return new WaitForEndOfFrame ();

				ins.transform.parent = parent.transform;

				randomX = Random.Range (minObstacleDist, maxObstacleDist);



				yield return new WaitForEndOfFrame ();
			}

			randomY = Random.Range (minObstacleDist, maxObstacleDist);





			yield return new WaitForEndOfFrame ();

			// Records the next row's z, so the next block starts past this one's last row.
			lastZPos = iZ + randomY;

		}


		parent.transform.position = new Vector3 (jetPos.x - floorResolution.x / 2, 0, parent.transform.position.z);


		parent.AddComponent<DestroyObstaclesSegment> ();



		generatingObstacles = false;




	}
}
